/*
 * Makes a zip backup of a data folder behind a progress window, records the backup in the user
 * configuration and reports the result. When the window loads, it arms a one-shot timer, and that
 * tick does all the work on the UI thread. The tick builds the zip file name and stops any running
 * manager process. It then starts Zip on a worker thread and polls the shared m_ZipIsEnd flag
 * while pumping messages and copying CL_ZipUtils progress into the bar. Error text comes back
 * through csBackupError and selects a success message, a warning or silence. Afterwards the
 * manager is restarted if it had been stopped, and the window closes itself.
 */
using obmeno.Util;
using OBMENOMessageBoxen;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace GalvoNix
{
    /// <summary>
    /// Interaction logic for GalvoNix_Datensicherung.xaml
    /// </summary>
    public partial class GalvoNix_Datensicherung : Window
    {
        /// <summary>
        /// Folder to back up; when it does not exist, the tick skips the whole backup and only
        /// cleans up and closes.
        /// </summary>
        private string galvonixdata = string.Empty;
        /// <summary>
        /// Holds the target folder until Timer_Load_Tick replaces it with the full zip file path,
        /// which Zip and the messages then use.
        /// </summary>
        private string SavePath = string.Empty;
        private string UserConfigPath = string.Empty;
        private GalvoNix_Main clParentPage = null;
        /// <summary>
        /// Set by the worker thread when ZipFiles returns and read by the polling loop on the UI
        /// thread; it is the only completion signal between the two.
        /// </summary>
        private bool m_ZipIsEnd = false;
        private System.Windows.Threading.DispatcherTimer Timer_Load = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer Timer_Backup = new System.Windows.Threading.DispatcherTimer();
        private Thread Backup = null;
        /// <summary>
        /// Filled by ZipFiles through ref: empty means success, "UserCancel" suppresses any
        /// message, and anything else is newline-separated text shown in the warning.
        /// </summary>
        private string csBackupError = string.Empty;
        /// <summary>
        /// Set by Close_NorbeRia only when at least one manager process was found and killed.
        /// </summary>
        private bool b_StartNorbeRia = false;
        public GalvoNix_Datensicherung(GalvoNix_Main Main, string PilotData, string SaveData, string UserConfigdata)
        {
            InitializeComponent();
            this.Translate(null, EventArgs.Empty);
            this.galvonixdata = PilotData;
            this.SavePath = SaveData;
            this.UserConfigPath = UserConfigdata;
            this.clParentPage = Main;
            this.PB_Status.Value = 0.0;
        }

        #region Event-Areas
        /// <summary>
        /// Asks the zip to stop before closing; this handler can run during the backup because the
        /// polling loop pumps messages.
        /// </summary>
        private void picOBMENO_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CL_ZipUtils.Cancel();
            this.Close();
        }
        private void lbl_Kopf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Timer_Load_Tick(object sender, EventArgs e)
        {
            // Unsubscribing and stopping first makes this tick run once, even though the body
            // below keeps the UI thread busy for the whole backup.
            Timer_Load.Tick -= Timer_Load_Tick;
            Timer_Load.Stop();

            Timer_Backup.Interval = new TimeSpan(0, 0, 0, 1);
            Timer_Backup.IsEnabled = true;
            Timer_Backup.Tick += new EventHandler(Timer_Backup_Tick);
            Timer_Backup.Start();

            SplashScreenClientLib.SplashScreenClient.Start(this.clParentPage.m_clMainWindow.m_StartPoint);

            // The target folder is only created when there is data to back up.
            if (!Directory.Exists(SavePath) && Directory.Exists(this.galvonixdata))
                Directory.CreateDirectory(SavePath);

            string _csSerialnumber = Serialnumber.Instance.GetSerialnumber();
            if (Directory.Exists(this.galvonixdata))
            {
                // File name is "OBMENO-Pilot-<last five serial characters> -
                // yyyy-MM-dd_HH-mm.zip". The serial needs at least five characters, and this runs
                // outside the try.
                this.SavePath = Path.Combine(this.SavePath, "OBMENO-Pilot-" + _csSerialnumber.Substring(_csSerialnumber.Length - 5) + " - "
                    + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + ".zip");

                // Records whether a manager process was running, so Start_NorbeRia
                // relaunches it only in that case.
                Close_NorbeRia();

                obmeno.Util.Logger.logSave();

                try
                {
                    m_ZipIsEnd = false;
                    Backup = new Thread(this.Zip);
                    Backup.Start();
                    Thread.Sleep(1000);
                    // Waits on the UI thread; DoEvents keeps the window repainting and clickable,
                    // so the bar moves and the close image can cancel.
                    while (m_ZipIsEnd == false)
                    {
                        Thread.Sleep(100);
                        PB_Status.Value = CL_ZipUtils.StatusInProzent;
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // Creates the parent folder of UserConfigPath if missing; this runs after the
                    // zip whatever its outcome, before any backup record is saved.
                    if (!Directory.Exists(Path.GetDirectoryName(this.UserConfigPath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(this.UserConfigPath));

                    if (string.IsNullOrEmpty(csBackupError))
                    {
                        // Only a zip without error text is recorded as a backup and clears the
                        // parent's backup-required flag.
                        CL_Backup myBackup = new CL_Backup();
                        myBackup.SavePath = SavePath;
                        App.m_clUserConfig.AddAndSave(myBackup);
                        clParentPage.m_BackupRequired = false;

                        using (ObmenoMessageBox f = new ObmenoMessageBox(MsgTitle.Success, ButLayout.OK,
                           GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_Erfolgreich", "Fehler")
                           + "\n \n"
                           + GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_Speicherort", "Fehler") + "\n"
                           + SavePath,
                           new System.Drawing.Point(0, 0), new System.Drawing.Size(720, 560)))
                        {
                            f.ShowDialog();
                        }
                    }
                    else
                    {
                        // A user cancel ends without any message.
                        if (csBackupError != "UserCancel")
                        {
                            // get size of Messagebox
                            string[] csSplitText = csBackupError.Split(new string[] { "\n" }, StringSplitOptions.None);
                            int nLineLength = 0;
                            string csMoveLog = string.Empty;
                            foreach (string csLine in csSplitText)
                            {
                                // The width uses lengths measured before the log line is removed,
                                // so that line can still set it.
                                nLineLength = Math.Max(nLineLength, csLine.Length);
                                // Only the last line containing the log folder path is kept; it is
                                // removed together with the following "\n \n", and if that
                                // separator is absent nothing is removed.
                                if (csLine.Contains("\\OBMENO-Pilot\\Log"))
                                    csMoveLog = csLine + "\n \n";
                            }
                            if (!string.IsNullOrEmpty(csMoveLog))
                                csBackupError = csBackupError.Replace(csMoveLog, "");
                            csSplitText = csBackupError.Split(new string[] { "\n" }, StringSplitOptions.None);
                            // Sizes the box from the text: for example, a longest line of 60
                            // characters and 3 remaining lines give 315 + 600 = 915 by 381 + 45 =
                            // 426.
                            int nWidth = 315 + (nLineLength * 10);
                            int nHeight = 381 + (csSplitText.Length * 15);

                            // The warning still opens with the success and location texts, then
                            // adds the not-saved text and the remaining error lines.
                            using (ObmenoMessageBox f = new ObmenoMessageBox(MsgTitle.Warning, ButLayout.OK,
                            GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_Erfolgreich", "Fehler")
                            + "\n \n"
                            + GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_Speicherort", "Fehler") + "\n"
                            + SavePath + "\n \n"
                            + GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_NichtGesichert", "Fehler")
                            + "\n \n" + csBackupError,
                            new System.Drawing.Point(0, 0), new System.Drawing.Size(nWidth, nHeight)))
                            {
                                f.ShowDialog();
                            }
                        }
                    }
                }
                catch (Exception _e)
                {
                    // Any exception in the try, from starting the thread to showing a dialog, ends
                    // here with its message under the success text.
                    using (ObmenoMessageBox f = new ObmenoMessageBox(MsgTitle.Warning, ButLayout.OK,
                    GalvoNix.App.m_cl_gltcLanguageSettings.Translate("txt_Datensicherung_Erfolgreich", "Fehler")
                    + "\n\n" + _e.Message,
                    new System.Drawing.Point(0, 0), new System.Drawing.Size(720, 560)))
                    {
                        f.ShowDialog();
                    }
                }
            }
            // Reached on every path, including a missing data folder, so a stopped manager is
            // relaunched and the window always closes.
            Start_NorbeRia();
            SplashScreenClientLib.SplashScreenClient.Stop();
            PB_Status.Value = 0;
            System.Windows.Forms.Application.DoEvents();
            Timer_Backup.Stop();
            Timer_Backup.Tick -= new EventHandler(Timer_Backup_Tick);
            this.Close();
        }
        private void Close_NorbeRia()
        {
            // Every process with this name is killed, and the flag is set for each one found.
            foreach (System.Diagnostics.Process _Process in System.Diagnostics.Process.GetProcessesByName("OBMENO-PilotManager"))
            {
                b_StartNorbeRia = true;
                _Process.Kill();
            }
        }
        private void Start_NorbeRia()
        {
            if (b_StartNorbeRia)
            {
                string _csDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Matches "Manager" anywhere in the full path of each .exe in the application
                // folder, and starts every match.
                foreach (string _csFile in Directory.GetFiles(_csDirectory, "*.exe"))
                {
                    if (_csFile.Contains("Manager"))
                        System.Diagnostics.Process.Start(_csFile);
                }
            }
        }
        private void OBMENO_Datensicherung_Loaded(object sender, RoutedEventArgs e)
        {
            // The 10 ms delay lets the window appear before the tick blocks the UI thread with the
            // backup.
            Timer_Load.Interval = new TimeSpan(0, 0, 0, 0, 10);
            Timer_Load.IsEnabled = true;
            Timer_Load.Tick += new EventHandler(Timer_Load_Tick);
            Timer_Load.Start();
        }
        private void Timer_Backup_Tick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Runs on the Backup thread; ZipFiles writes any error text into csBackupError before
        /// m_ZipIsEnd is raised.
        /// </summary>
        private void Zip()
        {
            m_ZipIsEnd = false;
            obmeno.Util.CL_ZipUtils.ZipFiles(galvonixdata, SavePath, string.Empty, ref csBackupError);
            m_ZipIsEnd = true;
        }
        #endregion

        #region Methods
        private void Translate(object sender, EventArgs e)
        {
            lbl_Kopf.Content = App.m_cl_gltcLanguageSettings.Translate("Titel_Datensicherung", "Fehler");
        }
        #endregion
    }
}
