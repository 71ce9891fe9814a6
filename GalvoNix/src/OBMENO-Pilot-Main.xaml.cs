/*
 * Builds the launcher's main page, which switches a frame between a programs page and a tools page
 * and watches the machine in the background. The constructor loads or creates the user
 * configuration XML, then starts three dispatcher timers: a 250 ms clock that updates the time and
 * blinks the backup button, a 5 s timer that checks connectivity and the maintenance contract, and
 * a one-shot 500 ms check for an overdue backup. The Loaded handler finds the remote-maintenance
 * executable and reads the BIOS serial number, which the contract query sends later. The backup,
 * help, shutdown and language buttons each open their own dialogs and write results back to
 * App.m_clUserConfig.
 */
using aldenor;
using obmeno.Util;
using obmeno.WPF;
using obmeno.WPF.OBMENO_Button;
using obmeno.VersionControl;
using OBMENOMessageBoxen;
using OBMENO_Sprache;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static aldenor.Tools.CL_aldenorString;
using GalvoNix.Programm;

namespace GalvoNix
{
    /// <summary>
    /// Interaktionslogik für GalvoNix_Main.xaml
    /// </summary>
    public partial class GalvoNix_Main : Page
    {
        #region Variablen

        /// <summary>
        /// Owning window, used to read its minimized flag, change its WindowState and close it on
        /// exit.
        /// </summary>
        internal MainWindow       m_clMainWindow                                   = null;
        private string            csFernwart                                       = null;
        /// <summary>
        /// Root data folder that a backup copies; the user config lives in a subfolder of it.
        /// </summary>
        private string            galvonixdata                                     = @"C:\obmeno-pilot-data\";
        private System.Windows.Documents.List clButton                             = new System.Windows.Documents.List();
        private DispatcherTimer   clTimer                                          = new DispatcherTimer();
        private DispatcherTimer   m_AfterLoadTimer                                 = new DispatcherTimer();
        private DateTime          m_LastBackup;
        internal bool             m_BackupRequired                                 = false;
        private DispatcherTimer   clCheckWWW                                       = new DispatcherTimer();
        /// <summary>
        /// Tick counter for the backup-button blink; starting above m_nMaxCheck makes the first
        /// tick reset it to 0.
        /// </summary>
        private int               m_nUpdates                                       = 30;
        private int               m_nMaxCheck                                      = 5;
        private GalvoNix_Fernwartung CL_Fernwartung                               = null;
        private GalvoNix_Programme CL_Programms                                   = null;
        private GalvoNix_Programme CL_Tools                                       = null;
        private bool              Fernwartung_aktiv                                = false;
        internal bool              m_Sicherungaktiv                                 = false;
        internal bool              m_Hilfeaktiv                                     = false;
        private GalvoNix_Hilfe    CL_Hilfe                                         = null;
        internal Process           clProcess                                        = new Process();
        internal ProcessStartInfo  clStartInfo                                      = new ProcessStartInfo();
        string                     UserConfigPath                                   = @"C:\obmeno-pilot-data\OBMENO-Pilot\UserConfig.xml";
        private string            m_csSerialnumber                                 = String.Empty;
        private Boolean            m_bWartungIsChecked                             = false;
        /// <summary>
        /// Pieces of the contract query URL; only the WVG base is used, with the serial number
        /// after wert1 and empty values for wert2 to wert5.
        /// </summary>
        private string            m_cs_WV_BaseURL                                  = "http://json.vendor-service.example:12584/values?id=wv";
        private string            m_cs_WVG_BaseURL                                 = "http://json.vendor-service.example:12584/values?id=wvg";
        private string            m_cs_BaseWert_1                                  = "&wert1=";
        private string            m_cs_BaseWert_2                                  = "&wert2=";
        private string            m_cs_BaseWert_3                                  = "&wert3=";
        private string            m_cs_BaseWert_4                                  = "&wert4=";
        private string            m_cs_BaseWert_5                                  = "&wert5=";
        /// <summary>
        /// Icons for the maintenance-contract status, loaded from embedded application resources.
        /// </summary>
        private ImageSource       ImgSource_OK                                     = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Images/ok.png") as ImageSource;
        private ImageSource       ImgSource_Fail                                   = new ImageSourceConverter().ConvertFromString("pack://application:,,,/Images/kreuz.png") as ImageSource;
        private FRM_Sprache       m_Sprache                                        = new FRM_Sprache();
        /// <summary>
        /// Button lists handed to the two GalvoNix_Programme pages, split into a first and second
        /// group for each page.
        /// </summary>
        private List<GalvoNix_Button> m_li_Programme1                             = new List<GalvoNix_Button>();
        private List<GalvoNix_Button> m_li_Programme2                             = new List<GalvoNix_Button>();
        private List<GalvoNix_Button> m_li_Tools1                                 = new List<GalvoNix_Button>();
        private List<GalvoNix_Button> m_li_Tools2                                 = new List<GalvoNix_Button>();
        #endregion
        #region Imports

        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connDescription, int ReservedValue);


        #endregion
        #region Methoden

        /// <summary>
        /// Raised after the user picks a new language, so other pages can translate themselves.
        /// </summary>
        public static System.EventHandler LanguageIsChanged;

        /// <summary>
        /// Contract validity, seeded from the cached config at startup and replaced by the web
        /// answer once the contract check succeeds.
        /// </summary>
        internal static bool m_bSWPVGültig;

        /// <summary>
        /// Hauptfenster
        /// </summary>
        /// <param name="m_clParentPage"></param>
        public GalvoNix_Main(MainWindow m_clParentPage)
        {
            // Translate reads App.m_clUserConfig.Settings.Language, so it relies on the config
            // object already existing at this point.
            InitializeComponent();
            Translate();

            // Stored before the timers start, because every tick handler reads
            // m_clMainWindow.m_bIsMinimized.
            m_clMainWindow = m_clParentPage;
            txt_DateTime.Text = DateTime.Now.ToString("dd.MM.yyyy - HH:mm");

            // Sicherstellen, dass jedes Programm NUR Standardliste enthält
            m_li_Programme1.Add(new GalvoNix_Button(eProgramm.Planmanager));
            // Each page gets a fixed set of entries built here, so no other program can appear in
            // these lists.
            m_li_Programme1.Add(new GalvoNix_Button(eProgramm.Geo));
            m_li_Programme1.Add(new GalvoNix_Button(eProgramm.Navi));
            m_li_Programme1.Add(new GalvoNix_Button(eProgramm.AMA));

            m_li_Programme2.Add(new GalvoNix_Button(eProgramm.Bauhelfer));
            m_li_Programme2.Add(new GalvoNix_Button(eProgramm.Smart));

            // Sicherstellen, dass jedes Tool NUR Standardliste enthält
            m_li_Tools1.Add(new GalvoNix_Button(eProgramm.Basis));
            m_li_Tools1.Add(new GalvoNix_Button(eProgramm.Lokalisierung));
            m_li_Tools1.Add(new GalvoNix_Button(eProgramm.HoBa_Editor));

            m_li_Tools2.Add(new GalvoNix_Button(eProgramm.Konvert));
            m_li_Tools2.Add(new GalvoNix_Button(eProgramm.PAL));

           // Both pages share the same class and differ only in the button lists; the main page
           // reference lets them call back into it.
           CL_Programms = new GalvoNix_Programme(this, m_li_Programme1, m_li_Programme2);
            CL_Tools = new GalvoNix_Programme(this, m_li_Tools1, m_li_Tools2);
            CL_Fernwartung = new GalvoNix_Fernwartung(this);

            // The programs page is shown at start, matching the selected state set on the programs
            // button.
            Main_Frame.Content = CL_Programms;

            btn_Main_Programme.SetIsSelected(true);
            // 250 ms clock tick: updates the time, blinks the backup button and restores the
            // maximized state.
            clTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            clTimer.Tick += new System.EventHandler(clTimer_Tick);
            clTimer.Start();
            // Connectivity and contract check every 5 seconds.
            clCheckWWW.Interval = new TimeSpan(0, 0, 5);
            clCheckWWW.Tick += new System.EventHandler(clCheckWWW_Tick);
            clCheckWWW.Start();
            // Fires once 500 ms after construction; clAfterLoad removes its own handler, so the
            // backup check runs once.
            m_AfterLoadTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            m_AfterLoadTimer.Tick += new System.EventHandler(clAfterLoad);
            m_AfterLoadTimer.Start();

            // Creates a default config only if none is loaded yet; the file read below replaces it
            // when one exists.
            if (App.m_clUserConfig == null) App.m_clUserConfig = new CL_UserConfig(UserConfigPath);

            // First start: create the folder and write the default config, so later Save calls and
            // reads find a file.
            if (!File.Exists(UserConfigPath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(UserConfigPath));
                Cl_XmlSerDeser<CL_UserConfig>.SerializeXmlFile(UserConfigPath, App.m_clUserConfig);
            }
            else
            {
                try
                {
                    // If the file cannot be read, the error is logged and the default config
                    // created above stays in use.
                    App.m_clUserConfig = Cl_XmlSerDeser<CL_UserConfig>.DeserializeXMLFile(UserConfigPath);
                }
                catch (Exception ex) { Logger.writeToLogFile("Fehler beim Laden von UserConfig " + ex); }

                // Versuch, den Splash zu starten
                string serverSplashScreen = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SplashScreenServer.exe");
                // The splash helper starts only on this path, so a first start without a config
                // file does not launch it.
                if (File.Exists(serverSplashScreen))
                {
                    try
                    {
                        // The using block disposes only the Process handle; the started helper
                        // keeps running.
                        using (Process.Start(serverSplashScreen))
                        { Logger.writeToLogFile("Start of SplashScreenService ... "); }
                    }
                    catch (Exception ex)
                    {
                        Logger.writeToLogFile("Start of SplashScreenService fehlgeschlagen: " + ex.Message);
                    }
                }
                else
                {
                    Logger.writeToLogFile("SplashScreenService nicht gefunden!");
                }


                // Uses the cached contract value until the web check overrides it; it decides
                // whether the new-version icon appears.
                m_bSWPVGültig = App.m_clUserConfig.Wartungsvertrag;
                pic_newVersion.Visibility = CL_Check.NewVersion(new Produkt { Name = "OBMENO-Pilot" }, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(), m_bSWPVGültig) ? Visibility.Visible : Visibility.Hidden;
            }
        }
        /// <summary>
        /// Minimieren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Minimaized_Click(object sender, RoutedEventArgs e)
        {
            // The flag makes both timers skip their work while the window is minimized.
            m_clMainWindow.m_bIsMinimized = true;
            m_clMainWindow.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Schließen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Close_Click(object sender, MouseButtonEventArgs e)
        {
            // Timers are stopped and unhooked before the window closes; Environment.Exit then ends
            // the whole process, including any dialogs still open.
            clTimer.Stop();
            clTimer.Tick -= new System.EventHandler(clTimer_Tick);
            clCheckWWW.Stop();
            clCheckWWW.Tick -= new System.EventHandler(clCheckWWW_Tick);
            m_clMainWindow.Close();
            Environment.Exit(0);
        }
        /// <summary>
        /// Aktualisiert Uhrzeit und lässt den Datensicherungs-Button blinken, wenn eine Sicherung fällig ist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clTimer_Tick(object sender, EventArgs e)
        {
            // Nothing is updated while minimized, so the blink and the forced maximize below are
            // both paused then.
            if (m_clMainWindow.m_bIsMinimized) return;

            txt_DateTime.Text = DateTime.Now.ToString("dd.MM.yyyy - HH:mm");
            // The counter runs 0..5 and wraps: after the first reset it hits 5 once every six
            // ticks, so the backup button toggles every 1.5 s (6 × 250 ms).
            m_nUpdates++;
            if (m_nUpdates > m_nMaxCheck)
            {
                m_nUpdates = 0;
            }

            // While both pages report their started program as closed, the window is set back to
            // maximized on every tick.
            if (CL_Programms.m_ProgrammClose && CL_Tools.m_ProgrammClose)
            {
                m_clMainWindow.WindowState = WindowState.Maximized;
            }

            // With no backup due, the button is forced back to not green, ending any blink in
            // progress.
            if (m_BackupRequired)
            {
                if (m_nUpdates == m_nMaxCheck)
                {
                    if (btn_Main_Datensicherung.GetIsGreen()) btn_Main_Datensicherung.SetIsGreen(false);
                    else btn_Main_Datensicherung.SetIsGreen(true);
                }
            }
            else
            {
                btn_Main_Datensicherung.SetIsGreen(false);
            }
        }

        /// <summary>
        /// Prüft nach dem Laden, ob eine Datensicherung fällig ist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clAfterLoad(object sender, EventArgs e)
        {
            // Detaching the handler makes this check run only once, however long the timer keeps
            // ticking.
            m_AfterLoadTimer.Tick -= new System.EventHandler(clAfterLoad);

            if (App.m_clUserConfig != null)
            {
                // An empty backup history counts as overdue right away: the button turns green and
                // the backup prompt opens.
                if (App.m_clUserConfig.Backups.BackupEntries.Count != 0)
                {
                    // The latest backup is taken as the entry stored under Backups.MaxKey.
                    m_LastBackup = App.m_clUserConfig.Backups.BackupEntries[App.m_clUserConfig.Backups.MaxKey].SaveDate;
                    // Older than one day starts the blink; the prompt appears only past the
                    // warning interval. Example: interval 7, last backup 3 days ago blinks only,
                    // 10 days ago also opens the dialog.
                    if (m_LastBackup < DateTime.Now.AddDays(-1))
                    {
                        m_BackupRequired = true;
                        // Math.Abs makes the interval count as days back even if it is stored as a
                        // negative number.
                        if (m_LastBackup < DateTime.Now.AddDays(Math.Abs(App.m_clUserConfig.Settings.DatensicherungsIntervall_Warnung) * -1))
                        {
                            ShowBackupDialog();
                        }
                    }
                }
                else
                {
                    // No backups yet: the button starts green so the blink toggles from there.
                    m_BackupRequired = true;
                    btn_Main_Datensicherung.SetIsGreen(true);
                    ShowBackupDialog();
                }
            }
        }
        /// <summary>
        /// Erstellt die MessageBox für Funktion Datensicherung
        /// </summary>
        private void ShowBackupDialog()
        {
            // Yes-No box with a fixed 720x560 size; Yes runs the normal backup click with the
            // backup button as sender, so the drive choice and backup dialogs follow.
            using (ObmenoMessageBox msgBox = new ObmenoMessageBox(MsgTitle.Information, ButLayout.YesNo, DefLinesCrLf(App.m_cl_gltcLanguageSettings.Translate("txt_Message_Backup", "Fehler")), new System.Drawing.Point(0, 0), new System.Drawing.Size(720, 560)))
            {
                if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.Yes) btn_backup_Click(btn_Main_Datensicherung, new RoutedEventArgs());
            }
        }
        /// <summary>
        /// Fernwartung starten
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Main_Fern_Click(object sender, RoutedEventArgs e)
        {
            // Remote maintenance is ignored while a backup is running.
            if (!m_Sicherungaktiv)
            {
                // The button is selected only while the connectivity check reports a connection,
                // so offline clicks do nothing.
                if (!btn_Main_Fern.GetIsSelected()) { return; }
                // If the remote-maintenance process is already running, no second instance is
                // started.
                foreach (Process process in System.Diagnostics.Process.GetProcesses())
                {
                    if (process.ProcessName == "TeamViewer") { return; }
                }

                // csFernwart is found in UserControl_Loaded; if it is not found, that method
                // disables this button.
                ProcessStartInfo startInfo = new ProcessStartInfo(csFernwart);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                using (Process.Start(startInfo)) { }
            }
        }
        /// <summary>
        /// Holt die TeamViewer-ID
        /// </summary>
        public static string GetTeamviewerID()
        {
            // Reads the ID from the shared instance each time; the connectivity timer calls this
            // every 5 s while online.
            ITeamviewer tv = TeamViewer.Instance;
            return tv.GetTeamViewerID();
        }
        /// <summary>
        /// Check ob Internetverbindung vorhanden ist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void clCheckWWW_Tick(object sender, EventArgs e)
        {
            // Skipped while minimized, so neither connectivity nor contract state refreshes then.
            if (m_clMainWindow.m_bIsMinimized) return;

            Boolean lbConnected = CheckInternetConnection.GetStatus();

            // The connection result is stored in the remote-maintenance button's selected state;
            // clCheckWartungvertrag and the button click both read it from there.
            if (lbConnected)
            {
                btn_Main_Fern.SetIsSelected(true);
                // Once online, an open remote-maintenance dialog is closed by setting its
                // DialogResult to true.
                if (Fernwartung_aktiv)
                {
                    if (CL_Fernwartung.IsActive)
                        CL_Fernwartung.DialogResult = true;
                }

                txt_TeamViewerID.Visibility = Visibility.Visible;
                txt_TeamViewerID.Text = "ID: " + GetTeamviewerID();
                // The ID row collapses to zero height when offline, so the layout hides the row
                // entirely.
                Height_ID.Height = new GridLength(40);
            }
            else
            {
                btn_Main_Fern.SetIsSelected(false);
                txt_TeamViewerID.Visibility = Visibility.Hidden;
                txt_TeamViewerID.Text = "";
                Height_ID.Height = new GridLength(0);
            }

            // Runs after the button state above is set, because the contract check uses that state
            // as its online test.
            clCheckWartungvertrag();
        }
        /// <summary>
        /// Check Wartungvertrag
        /// </summary>
        public void clCheckWartungvertrag()
        {
            //Get Wartungsvertrag
            if (!m_bWartungIsChecked)
            {
                // Uses the button state set by clCheckWWW_Tick as the online test; offline, only
                // the cached result is shown.
                if (btn_Main_Fern.GetIsSelected())
                {
                    // Query carries the BIOS serial number as wert1; if UserControl_Loaded failed,
                    // the serial is empty and is sent as such.
                    string csWeb = m_cs_WVG_BaseURL + m_cs_BaseWert_1 + m_csSerialnumber + m_cs_BaseWert_2 + m_cs_BaseWert_3 + m_cs_BaseWert_4 + m_cs_BaseWert_5;

                    try
                    {
                        WebRequest clWebRequest = WebRequest.Create(csWeb);
                        WebResponse clResponse = clWebRequest.GetResponse();

                        // Reads the whole reply as one string, which is expected to be true or
                        // false, possibly in quotes.
                        StreamReader clStreamReader = new StreamReader(clResponse.GetResponseStream());
                        string csValues = clStreamReader.ReadToEnd();
                        clStreamReader.Close();
                        clResponse.Close();

                        // Entferne Anführungszeichen
                        csValues = csValues.Trim('"');

                        // A reply that is not true or false leaves m_bSWPVGültig false, so it is
                        // treated as no valid contract.
                        Boolean.TryParse(csValues, out m_bSWPVGültig);

                        border_Wartungsvertrag.Background = Brushes.Orange;

                        if (m_bSWPVGültig)
                        {
                            App.m_clUserConfig.Wartungsvertrag = true;
                            img_Wartungsvertrag.Source = ImgSource_OK;
                        }
                        else
                        {
                            App.m_clUserConfig.Wartungsvertrag = false;
                            img_Wartungsvertrag.Source = ImgSource_Fail;
                        }
                        // The flag is set only after a successful answer, so a failed request is
                        // retried on the next 5 s tick and a successful one is never repeated.
                        m_bWartungIsChecked = true;
                        App.m_clUserConfig.Save();
                        pic_newVersion.Visibility = CL_Check.NewVersion(new Produkt { Name = "OBMENO-Pilot" }, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(), m_bSWPVGültig) ? Visibility.Visible : Visibility.Hidden;

                        // With the contract state known, the programs page rechecks installs and
                        // updates.
                        if (CL_Programms != null) CL_Programms.Check_InstallAndUpdate();
                    }
                    catch
                    {
                        // Any network or parsing error falls back to the value cached in the user
                        // config.
                        if (App.m_clUserConfig.Wartungsvertrag)
                            img_Wartungsvertrag.Source = ImgSource_OK;
                        else
                            img_Wartungsvertrag.Source = ImgSource_Fail;
                    }
                }
                else
                {
                    // Offline: show the cached contract state, and check again on a later tick.
                    if (App.m_clUserConfig.Wartungsvertrag)
                        img_Wartungsvertrag.Source = ImgSource_OK;
                    else
                        img_Wartungsvertrag.Source = ImgSource_Fail;
                }
            }
        }
        /// <summary>
        /// Pfade von .exe etc. prüfen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Teamviewer nach Pfad suchen
                string csFernwartPfad = @"C:\Program Files (x86)\TeamViewer\";
                // First looks in version-named subfolders; the inner break stops at the first
                // match per folder, so the last matching folder in enumeration order wins.
                if (Directory.Exists(csFernwartPfad))
                {
                    foreach (string csTeamviwerPfad in Directory.GetDirectories(csFernwartPfad))
                    {
                        if (csTeamviwerPfad.Contains("Version"))
                        {
                            foreach (string csFile in Directory.GetFiles(csTeamviwerPfad))
                            {
                                if (csFile.Contains("TeamViewer.exe"))
                                {
                                    csFernwart = csFile;
                                    break;
                                }
                            }
                        }
                    }
                    // Falls back to the base folder only if no versioned subfolder had the
                    // executable.
                    if (csFernwart == null)
                    {
                        foreach (string csFile in Directory.GetFiles(csFernwartPfad))
                        {
                            if (csFile.Contains("TeamViewer.exe"))
                            {
                                csFernwart = csFile;
                                break;
                            }
                        }
                    }
                }
                // Without an executable the remote-maintenance button cannot be clicked.
                if (csFernwart == null)
                    btn_Main_Fern.IsEnabled = false;

                // Numbered log markers show how far the WMI BIOS query got before any failure.
                Logger.writeToLogFile("1");
                ManagementObjectSearcher moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
                Logger.writeToLogFile("2");
                // Takes the serial of each BIOS object in turn, so with several the last one is
                // kept.
                foreach (ManagementObject mo in moSearch.Get())
                {
                    Logger.writeToLogFile("3");
                    m_csSerialnumber = mo["SerialNumber"].ToString();
                    Logger.writeToLogFile("4");
                }
                Logger.writeToLogFile("5");

                txt_PadNr.Text = m_csSerialnumber;

                // Created only if every step above succeeded; otherwise HilfeShow creates it on
                // first use.
                CL_Hilfe = new GalvoNix_Hilfe(this);
            }
            catch (Exception exc)
            {
                // Any failure is only logged; the serial may stay empty and the remote-maintenance
                // path may stay unset.
                Logger.writeToLogFile("Load_FSC" + exc.Message);
            }
        }
        /// <summary>
        /// Aufruf der Sicherung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_backup_Click(object sender, RoutedEventArgs e)
        {
            // In help mode the help for the clicked button opens first, and the backup flow still
            // continues after it.
            if (m_Hilfeaktiv)
            {
                HilfeShow(sender as Button);
            }

            string csSaveDrive = string.Empty;

            List<DriveInfo> clUSBDrives = new List<DriveInfo>();
            List<DriveInfo> clNetDrives = new List<DriveInfo>();
            List<DriveInfo> clFixDrives = new List<DriveInfo>();

            // Drives are sorted into removable, fixed and network lists for the choice dialog;
            // other drive types are not offered.
            foreach (var c in DriveInfo.GetDrives())
            {
                if (c.DriveType == DriveType.Removable) { clUSBDrives.Add(c); }
                if (c.DriveType == DriveType.Fixed) { clFixDrives.Add(c); }
                if (c.DriveType == DriveType.Network) { clNetDrives.Add(c); }
            }

            GalvoNix_USBAuswahl DriveAuswahl = new GalvoNix_USBAuswahl(this, clUSBDrives, clNetDrives, clFixDrives);

            DriveAuswahl.ShowDialog();

            // Cancel or close in the choice dialog aborts; otherwise the backup goes into a fixed
            // subfolder on the chosen drive.
            if (DriveAuswahl.DialogResult == true)
            {
                csSaveDrive = Path.Combine(DriveAuswahl.SaveDrive, "Sicherung_obmeno-pilot-data");
            }
            else
            {
                return;
            }

            GalvoNix_Datensicherung m_clDatensicherung = new GalvoNix_Datensicherung(this, galvonixdata, csSaveDrive, UserConfigPath);
            m_clDatensicherung.ShowDialog();

            // Cleared once the backup dialog closes, which enables the remote-maintenance button
            // again.
            m_Sicherungaktiv = false;
        }
        /// <summary>
        /// An/Aus vom Positionstext. NICHT für Info-Window !!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Hilfe_Click(object sender, RoutedEventArgs e)
        {
            // Three states: armed (Select) goes back to off; shown (Selected) hides the help
            // window; off opens help for this button, which ends in the shown state.
            if (btn_Hilfe.GetIsSelect())
            {
                btn_Hilfe.SetIsSelect(false);
            }
            else if (btn_Hilfe.GetIsSelected())
            {
                btn_Hilfe.SetIsSelected(false);
                CL_Hilfe.Hide();
            }
            else
            {
                btn_Hilfe.SetIsSelect(true);
                HilfeShow(btn_Hilfe);
            }
        }
        /// <summary>
        /// Stellt das MessageFenster Hilfe dar.
        /// </summary>
        /// <param name="ButtonName"></param>
        internal void HilfeShow(Button ButtonName)
        {
            // Created on demand in case Loaded failed before creating it.
            if (CL_Hilfe == null) CL_Hilfe = new GalvoNix_Hilfe(this);

            CL_Hilfe.SetActualTheme(ButtonName);
            btn_Hilfe.SetIsSelect(false);
            btn_Hilfe.SetIsSelected(true);
            CL_Hilfe.Show();
        }
        /// <summary>
        /// Fenster schließen
        /// </summary>
        internal void HilfeClose()
        {
            // Resets both button states and leaves help mode, so later clicks act normally again.
            btn_Hilfe.SetIsSelect(false);
            btn_Hilfe.SetIsSelected(false);
            m_Hilfeaktiv = false;
        }
        /// <summary>
        /// Aufruf des MAinMenüs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MainMenu_Click(object sender, RoutedEventArgs e)
        {
            // Swaps the frame back to the programs page and moves the selection highlight to
            // match.
            Main_Frame.Content = CL_Programms;
            btn_Main_Programme.SetIsSelected(true);
            btn_ToolsMenu.SetIsSelected(false);
        }
        /// <summary>
        /// Tools Menu Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ToolsMenu_Click(object sender, RoutedEventArgs e)
        {
            // Shows the tools page, which holds the second GalvoNix_Programme instance.
            Main_Frame.Content = CL_Tools;
            btn_Main_Programme.SetIsSelected(false);
            btn_ToolsMenu.SetIsSelected(true);
        }
        /// <summary>
        /// Den Computer runterfahren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Shutdown_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation dialog given the number 10; only a true result stops the timers and
            // ends the process.
            GalvoNix_Shutdown shutdownDialog = new GalvoNix_Shutdown(10);
            shutdownDialog.ShowDialog();
            // Same teardown order as the close button: stop and unhook both timers, close the
            // window, exit.
            if (shutdownDialog.DialogResult == true)
            {
                clTimer.Stop();
                clTimer.Tick -= new System.EventHandler(clTimer_Tick);
                clCheckWWW.Stop();
                clCheckWWW.Tick -= new System.EventHandler(clCheckWWW_Tick);
                m_clMainWindow.Close();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Flagge-Klick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_Flagge_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the language picker at the flag's margin position with large flag images.
            FRM_Flaggen frm = new FRM_Flaggen(m_Sprache, true, new System.Drawing.Point((int)img_Flagge.Margin.Left, (int)img_Flagge.Margin.Top),
                                                  FRM_Flaggen.Bildformate.gross);
            frm.ShowDialog();
            // The new code is saved to the config right away and applied to the app before the
            // event fires, so listeners read the new language.
            m_Sprache.Code = frm.neueLaendereinstellung.Code;
            App.m_clUserConfig.Settings.Language = m_Sprache.aktuellesLand.Code;
            App.m_clUserConfig.Save();
            App.SetLanguage(m_Sprache.aktuellesLand.AldenorLanguage);
            // Static event; every subscriber is notified, with this page as sender.
            if (LanguageIsChanged != null) LanguageIsChanged(this, EventArgs.Empty);
            frm.Dispose();
            // Retranslates this page and the programs page; both read the language just stored.
            Translate();

            if (CL_Programms != null)
                CL_Programms.Translate();
        }
        /// <summary>
        /// Übersetzung der MainPage
        /// </summary>
        private void Translate()
        {

            // Each text is looked up by its key, with the same second argument for every call.
            btn_Main_Programme.Content = App.m_cl_gltcLanguageSettings.Translate("btn_Main_Programme", "Fehler");
            btn_txt_Main_Fernwartung.Text = App.m_cl_gltcLanguageSettings.Translate("btn_Main_Fernwartung", "Fehler");
            btn_txt_Main_Datensicherung.Text = App.m_cl_gltcLanguageSettings.Translate("btn_Main_Datensicherung", "Fehler");
            txt_Main_Wartungsvertrag.Text = App.m_cl_gltcLanguageSettings.Translate("txt_Main_Wartungsvertrag", "Fehler");
            txt_Main_Seriennummer.Text = App.m_cl_gltcLanguageSettings.Translate("txt_Main_Seriennummer", "Fehler");

            // Resets the language helper from the saved config so the flag image matches the saved
            // language.
            m_Sprache.Code = App.m_clUserConfig.Settings.Language;
            img_Flagge.Source = Util.Convert_DrawingImage_To_ImageSource(m_Sprache.aktuellesLand.Bild_64);
        }

        #endregion
    }
}
