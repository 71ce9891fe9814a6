/*
 * Sets up the WPF application: the private constructor registers crash handlers, loads the user
 * configuration from its file or creates a new one, fills an empty VA setting from defaults, and
 * initializes translations for the configured language. The configuration and language settings
 * live in static fields shared across the application. Both crash handlers log the exception, show
 * it in a message box and then shut the application down.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using aldenor.Language;
using obmeno.Util;

namespace GalvoNix
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Statisches Objekt CL_UserConfig.
        /// </summary>
        public static CL_UserConfig m_clUserConfig = new CL_UserConfig();
        /// <summary>
        /// Holds the result of the latest SetLanguage call and is replaced on each call.
        /// </summary>
        public static CL_aldenorLanguageSettings m_cl_gltcLanguageSettings;
        public static ImageSource m_IMG_Flagge;

        private App()
        {
            // Handlers are registered before any config loading, so exceptions raised later in
            // this constructor reach them.
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Logger.writeToLogFile("App start");
            // User-Config laden
            if (File.Exists(CL_UserConfig.FullFileName))
                m_clUserConfig = Cl_XmlSerDeser<CL_UserConfig>.DeserializeXMLFile(CL_UserConfig.FullFileName);
            else
                m_clUserConfig = new CL_UserConfig(CL_UserConfig.FullFileName);

            Logger.writeToLogFile("UserConfig Loaded");

            // Runs only after m_clUserConfig has been assigned, because it reads and may save that
            // instance.
            CheckUserConfig();
            OBMENO_Sprache.FRM_Sprache clSprache = new OBMENO_Sprache.FRM_Sprache();
            clSprache.Code = m_clUserConfig.Settings.Language;
            SetLanguage(clSprache.aktuellesLand.AldenorLanguage);

            Logger.writeToLogFile("Sprache: " + m_clUserConfig.Settings.Language);
        }

        internal static void SetLanguage(eAldenorLanguage eLanguage)
        {
            // Initializes the "Pilot" translation set from the embedded resource for the chosen
            // language.
            m_cl_gltcLanguageSettings = Translation.Instance.Init("Pilot", GalvoNix.Properties.Resources.aldenorOBMENO_Resources_Pilot, eLanguage);
        }

        private void CheckUserConfig()
        {
            // A fresh default config supplies the fallback VA. Only an empty VA triggers the copy,
            // which is saved to file immediately.
            CL_UserConfig cLDefUserConfig = new CL_UserConfig();
            if (m_clUserConfig.Settings.VA == string.Empty)
            {
                m_clUserConfig.Settings.VA = cLDefUserConfig.Settings.VA;
                m_clUserConfig.SerializeXML();
            }
        }

        /// <summary>
        /// Handle a single crash - log the full exception stacktrace and inform the user
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.writeToLogFile("Schwerer Fehler" + e.Exception?.ToString());
            LogExceptionDetails(e.Exception);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Capture CLR crashes. We cannot resume after those but we can close down gracefully
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogExceptionDetails(e.ExceptionObject as Exception);
            Application.Current.Shutdown();
        }

        private static void LogExceptionDetails(Exception ex)
        {
            // Uses the inner exception's message when it exists and is non-empty, otherwise an
            // empty string.
            string help = ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ex.InnerException.Message : "";
            // The log entry includes the stack trace, while the message box below omits it.
            Logger.writeToLogFile("Exception caught: " + ex.Message + "\n" + help + "\n" + ex.TargetSite.ToString() + ex.StackTrace);
            MessageBox.Show("Exception caught: " + ex.Message + "\n" + help + "\n" + ex.TargetSite.ToString());
        }
    }
}
