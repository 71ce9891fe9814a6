/*
 * Sets up the main navigation window. The constructor logs, loads the XAML, sets a minimum size
 * and merges a shared style dictionary. It ends the process if LaunchMe.CanRun fails, or if the
 * license-server setting is on and the license check fails; only then does it call CheckAutoRun.
 * On Loaded the main page is created once and navigated to, and a start point near the window's
 * lower left is recorded. Refresh navigations are cancelled, and unloading the window ends the
 * whole process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;

using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using System.Diagnostics;

using obmeno.Util;


using obmeno.VersionControl;

using System.Security.Cryptography;
using System.Security.Principal;
using System.Management;

using System.IO.Compression;
using System.IO;

namespace GalvoNix  {
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>

    public partial class MainWindow : System.Windows.Navigation.NavigationWindow {

        #region Pages
        internal Page m_Pilot_Main = null;
        internal Page m_Pilot_Tools = null;
        #endregion

        internal Uri m_Pilot_Konfig = new Uri("OBMENO-Pilot-Main.xaml", UriKind.RelativeOrAbsolute);


        /// <summary>
        /// Field initializers run before the constructor body, so CheckDownload executes before the
        /// first log line and before InitializeComponent.
        /// </summary>
        internal obmeno.VersionControl.VersionControl_XML m_clVersionControl = obmeno.VersionControl.CL_Check.CheckDownload();

        internal System.Drawing.Point m_StartPoint = new System.Drawing.Point(0, 0);

        internal bool m_bIsMinimized = false;

        #region MainWindow
        public MainWindow() {
            Logger.writeToLogFile("MainWindow start");
            InitializeComponent();
            // The minimum size is one pixel under the primary screen size, e.g. 1920×1080 gives
            // MinWidth 1919 and MinHeight 1079.
            Size();

            _Style();

            if(!obmeno.Util.LaunchMe.CanRun()) System.Environment.Exit(0);

            if (App.m_clUserConfig.Settings.LizenzServer) {
                // Passes the entry assembly's version and the active language; a false result logs
                // and exits with code 0.
                if (!obmeno.LizenzServer.Model.LizenzServer_Model.Instance.Check_Lizenz(obmeno.LizenzServer.Model.eProgram.GalvoNix, Assembly.GetEntryAssembly().GetName().Version, App.m_cl_gltcLanguageSettings.AktLanguage, obmeno.LizenzServer.Model.eParentAssembly.Executing)) {
                    Logger.writeToLogFile("LizenzServer: Keine Lizenz");
                    System.Environment.Exit(0);
                }
            }
            CheckAutoRun();
        }

        private void Size() {
            this.MinWidth = SystemParameters.PrimaryScreenWidth - 1;
            this.MinHeight = SystemParameters.PrimaryScreenHeight - 1;
        }

        public void _Style() {
            // Any failure while loading the dictionary is swallowed and the window keeps its
            // current resources; the log line is written only on success.
            try {
                Uri uri = new Uri("pack://application:,,,/OBMENO-WPF;component/Resources/Template_OBMENO-Pilot-PAD.xaml", UriKind.RelativeOrAbsolute);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = uri });
                Logger.writeToLogFile("Load Style");
            }
            catch { }
        }
        #endregion

        #region User Events
        #region Window
        private void NavigationWindow_Unloaded(object sender, RoutedEventArgs e) {
            System.Environment.Exit(0);
        }

        private void OnNavigating(object sender, NavigatingCancelEventArgs e) {
            if (e.NavigationMode == NavigationMode.Refresh)
                e.Cancel = true;
        }

        private void NavigationWindow_Loaded(object sender, RoutedEventArgs e) {
            // The page is built once with this window as its argument; later Loaded events
            // navigate to the same instance.
            if (m_Pilot_Main == null)
                m_Pilot_Main = new GalvoNix_Main(this);
            this.NavigationService.Navigate(m_Pilot_Main);

            this.BringIntoView();
            this.Topmost = false;
            SplashScreenClientLib.SplashScreenClient.Init();

            // Placed 50 px from the left and 250 px above the bottom of the rendered height, e.g.
            // ActualHeight 1000 gives (50, 750).
            m_StartPoint = new System.Drawing.Point(50, (int)this.ActualHeight - 250);
        }
        #endregion


        #endregion

        #region Sub
        private void CheckAutoRun() {
            // Runs only for these two Windows accounts and only while OBMENO-Pilot1.xml is
            // absent. The copy in InstallDaten is preferred over the one next to the executable.
            if (System.Environment.UserName == "OBMENO-Pilot" || System.Environment.UserName == "support") {
                string m_Pfad = "C:\\obmeno-pilot-data\\OBMENO-Pilot\\";
                if (!System.IO.File.Exists(System.IO.Path.Combine(m_Pfad, "OBMENO-Pilot1.xml"))) {
                    System.Diagnostics.Process m_Start = new System.Diagnostics.Process();
                    string m_Programm = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallDaten", "OBMENO-Pilot_Autostart.exe");
                    // The fallback path is used without an existence check; if it is missing too,
                    // Process.Start throws, and nothing here catches it.
                    if (!System.IO.File.Exists(m_Programm))
                        m_Programm = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OBMENO-Pilot_Autostart.exe");

                    m_Start.StartInfo.FileName = m_Programm;
                    m_Start.Start();
                }
            }
        }
        #endregion

        private void NavigationWindow_StateChanged(object sender, EventArgs e) {
            // Leaving the minimized state clears m_bIsMinimized; entering it leaves the flag
            // unchanged.
            if (this.WindowState != WindowState.Minimized)
                m_bIsMinimized = false;
        }
    }
}
