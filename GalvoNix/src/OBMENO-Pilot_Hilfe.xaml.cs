using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;

using obmeno.WPF.OBMENO_Button;

using OBMENO_ChangeLog;
using obmeno.Pilot.Manager;
using obmeno.Pilot.Manager.Types;
using Enumerations = obmeno.Pilot.Manager.Enumerations;

namespace GalvoNix
{
    /// <summary>
    /// Interaktionslogik für GalvoNix_Hilfe.xaml
    /// </summary>
    public partial class GalvoNix_Hilfe : Window
    {
        #region events
        /// <summary>TextboxFocus OnEvent</summary>
        public EventHandler Hilfe_on;

        /// <summary>TextboxFocus OffEvent</summary>
        public EventHandler Hilfe_off;
        #endregion

        #region windows members
        /// <summary>die Hauptklasse der Applikation</summary>
        private GalvoNix_Main m_clParentPage = null;
        #endregion

        #region constructors
        /// <summary>Aufruf intern </summary>
        /// <param name="clParentPage">die GalvoNix</param>
        public GalvoNix_Hilfe(GalvoNix_Main clParentPage)
        {
            // Translate writes to named controls, which only exist after InitializeComponent.
            InitializeComponent();
            Translate(null, EventArgs.Empty);
            GalvoNix_Main.LanguageIsChanged += Translate;
            m_clParentPage = clParentPage;
        }
        #endregion

        #region internal methods       
        /// <summary>setzt den Hilfetext zum gewählten Button</summary>
        /// <param name="ButtonName">Button der gewählt wurde</param>
        internal void SetActualTheme(Button ButtonName)
        {
            string csHelpText = string.Empty;

            ///der gewählte Button bestimmt folgenen Hilfetext
            switch (ButtonName.Tag.ToString())
            {
                // When Version is null, the concatenation adds an empty string and only the
                // translated prefix is shown.
                case "Hilfe":   csHelpText = App.m_cl_gltcLanguageSettings.Translate("txt_Version", "Fehler")+
                                             (System.Reflection.Assembly.GetEntryAssembly().GetName().Version?.ToString());
                                // Both rows are recomputed on every call, because the account, the
                                // stored run mode and the licence setting can change between
                                // calls.
                                ShowAutoStart();
                                ShowLizenzServer();
                                break;

                default:        csHelpText = "Keine Hilfe verfügbar.";
                                // For any other tag the method returns here, so the shown text and
                                // the button rows stay as they were.
                                return;                                
            }

            this.textBlock_Hilfe_Beschreibung.Text = csHelpText;

            if (Visibility == Visibility.Visible) this.BringIntoView();
        }
        #endregion

        #region private events
        /// <summary>Hilfe ausblenden</summary>
        /// <param name="sender">Objekt des Event der Rückmeldung</param>
        /// <param name="e">Beschreibung des Routed-Event: Forwärtsereignisse, Aufwärtsereignisse, Direkte Ereignisse</param>
        /// <returns>void</returns>
        private void btn_hilfe_ausblenden_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }        

        /// <summary>OBMENO-Hilfe schliessen</summary>        
        /// <param name="sender">Objekt des Event der Rückmeldung</param>
        /// <param name="e">Mausklickbehandlung, links & runter</param>
        private void picOBMENO_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The parent is told before hiding. The window is hidden, not closed, because a closed
            // WPF window cannot be shown again.
            m_clParentPage.HilfeClose();
            this.Hide();
        }

        /// <summary>OBMENO-Hilfe verschieben</summary>        
        /// <param name="sender">Objekt des Event der Rückmeldung</param>
        /// <param name="e">Mausklickbehandlung, links & runter</param>
        private void lbl_Kopf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            // WindowStyle None gives no title bar, so dragging goes through the header label.
            // DragMove only works while the left button is down, which holds in this handler.
            this.DragMove();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            this.m_clParentPage.HilfeClose();
            // Only the button is hidden and its row keeps its height. ShowAutoStart sets both
            // again the next time help is shown.
            this.btn_AutoStart.Visibility = Visibility.Hidden;
            this.Hide();
        }
        #endregion

        #region private methods

        /// <summary>prüfe ob AutoStart angezeigt werden soll</summary>
        private void ShowAutoStart()
        {
            // The comparison is ordinal and case-sensitive, so only this exact account name shows
            // the button.
            if (Environment.UserName == "OBMENO-Pilot")
            {
                btn_AutoStart.Visibility = Visibility.Visible;
                this.Row_Autostart.Height = new GridLength(50);
                ConfigProperties clConfigProperties = obmeno.Pilot.Manager.clConfig.Deserial_configProperties();
                // The button state is read fresh from the stored config each time, not cached in
                // this window.
                if (clConfigProperties.AppRunningMode == Enumerations.AppRunningMode.Default)
                    obmenoButtonExtension.SetIsSelected(this.btn_AutoStart, true);
                else
                    obmenoButtonExtension.SetIsSelected(this.btn_AutoStart, false);

            }
            else
            {
                btn_AutoStart.Visibility = Visibility.Hidden;
                // Hidden still reserves layout space, so the row height is set to 0 to close the
                // gap.
                this.Row_Autostart.Height = new GridLength(0);
            }
        }

        /// <summary>prüfe ob Lizenr-Info-Button angezeigt werden soll</summary>
        private void ShowLizenzServer()
        {
            if (App.m_clUserConfig.Settings.LizenzServer)
            {
                this.btn_LizenzInfo.Visibility = Visibility.Visible;
                this.Row_LizenzInfo.Height = new GridLength(50);
            }
            else
            {
                btn_LizenzInfo.Visibility = Visibility.Hidden;
                this.Row_LizenzInfo.Height = new GridLength(0);
            }
        }

        private void btn_Auto_Click(object sender, RoutedEventArgs e)
        {
            // The toggle starts from the stored value, flips it and writes it back. ShowAutoStart
            // then reads it again, so the button shows what was saved.
            ConfigProperties clConfigProperties = obmeno.Pilot.Manager.clConfig.Deserial_configProperties();

            if (clConfigProperties.AppRunningMode == Enumerations.AppRunningMode.Default)
                clConfigProperties.AppRunningMode = Enumerations.AppRunningMode.None;
            else
                clConfigProperties.AppRunningMode = Enumerations.AppRunningMode.Default;

            obmeno.Pilot.Manager.clConfig.Serial_ConfigProperties(clConfigProperties);

            ShowAutoStart();
        }

        /// <summary>setze alle angezeigten Texte im gewählten Language-Mode</summary>
        /// <param name="sender">Objekt das den Event auslöst</param>
        /// <param name="e">beschreibt das aufgetreten Ereignis</param>
        private void Translate(object sender, EventArgs e)
        {
            this.btn_AutoStart.Content = App.m_cl_gltcLanguageSettings.Translate("btn_Hilfe_AutoStart", "Fehler");
            this.btn_ChangeLog.Content = App.m_cl_gltcLanguageSettings.Translate("btn_Hilfe_ChangeLog", "Fehler");
            this.lbl_Kopf.Content = App.m_cl_gltcLanguageSettings.Translate("Titel_Hilfe", "Fehler");
        }

        /// <summary>Change-Log öffnen</summary>
        /// <param name="sender">Objekt das den Event auslöst</param>
        /// <param name="e">beschreibt das aufgetreten Ereignis</param>
        private void btn_ChangeLog_Click(object sender, RoutedEventArgs e)
        {
            // The change log gets the language stored in the user settings, not the active UI
            // language used for the licence view.
            FRM_ChangeLog form_changelog = new FRM_ChangeLog(App.m_clUserConfig.Settings.Language);
            form_changelog.ShowDialog();
        }

        /// <summary>setze auf Grundwerte zurück</summary>
        /// <param name="sender">Objekt das den Event auslöst</param>
        /// <param name="e">beschreibt das aufgetreten Ereignis</param>
        private void btn_Reset_Click(object sender, RoutedEventArgs e)
        {
            // The parameterless constructor keeps the static file path, so Save overwrites the
            // same file. Settings and Wartungsvertrag return to their defaults.
            CL_UserConfig clUserConfig = new CL_UserConfig();
            //belasse die Backups
            foreach (KeyValuePair<int, CL_Backup> kvp in App.m_clUserConfig.Backups.BackupEntries)
            {
                // Each backup gets a new key from 1 upward in enumeration order. The old keys and
                // the old MaxKey are not carried over.
                clUserConfig.Backups.Add(kvp.Value);
            }
            // Code that still holds the previous instance keeps seeing the old values.
            App.m_clUserConfig = clUserConfig;
            App.m_clUserConfig.Save();
        }

        /// <summary>Lizenze- Info</summary>
        /// <param name="sender">Objekt das den Event auslöst</param>
        /// <param name="e">beschreibt das aufgetreten Ereignis</param>
        private void btn_LizenzInfo_Click(object sender, RoutedEventArgs e)
        {
            obmeno.LizenzServer.View.LizenzOverview_View form = new obmeno.LizenzServer.View.LizenzOverview_View(App.m_cl_gltcLanguageSettings.AktLanguage);
            form.ShowDialog();

        }
        #endregion
    }
}
