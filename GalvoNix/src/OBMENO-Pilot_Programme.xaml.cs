/*
 * Shows two rows of program buttons supplied by the parent page and starts the matching external
 * program when one is clicked. Both click paths share the parent's clStartInfo and clProcess, mark
 * the button selected, clear m_ProgrammClose, pause 3 s and minimize the main window;
 * clProcess_Exited sets the flag back when the program ends. While the parent's m_Hilfeaktiv is
 * set, a click shows help instead, and while m_Sicherungaktiv is set nothing starts. Loaded and
 * Translate both rebuild the panels from the two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using System.Drawing;

using System.IO;



using System.Diagnostics;
using System.Threading;


using obmeno.Util;
using obmeno.WPF;
using obmeno.WPF.OBMENO_Button;
using GalvoNix.Programm;






namespace GalvoNix  {
    /// <summary>
    /// Interaktionslogik für GalvoNix_Programme.xaml
    /// </summary>
    /// 
    public partial class GalvoNix_Programme : System.Windows.Controls.UserControl {

        /// <summary>
        /// The lists come from the parent and may be null, which leaves the matching panel empty;
        /// the same button instances are re-added on every rebuild.
        /// </summary>
        List<GalvoNix_Button> m_LiButtonList_1 = null;
        List<GalvoNix_Button> m_LiButtonList_2 = null;




        #region CT
        GalvoNix_Main m_clParentPage = null;

        /// <summary>
        /// True while no program launched from this control is running: cleared after a start, set
        /// again by clProcess_Exited.
        /// </summary>
        public bool m_ProgrammClose = true;

        public GalvoNix_Programme(GalvoNix_Main clParentPage, List<GalvoNix_Button> _List_1, List<GalvoNix_Button> _List_2) {
            InitializeComponent();
            m_clParentPage = clParentPage;
            
            m_LiButtonList_1 = _List_1;
            m_LiButtonList_2 = _List_2;
            
        }

        #endregion

        #region User Event
        #region Programme
        private void Start_Programm(object sender, RoutedEventArgs e)
        {
            // Assumes the sender is a GalvoNix_Button; any other sender throws
            // InvalidCastException before the help check.
            GalvoNix_Button _Button = (GalvoNix_Button)sender;

            if (m_clParentPage.m_Hilfeaktiv) {
                m_clParentPage.HilfeShow(sender as System.Windows.Controls.Button);
            }
            else if (!m_clParentPage.m_Sicherungaktiv) {
                // Bauhelfer is opened through the shell as a packaged app; every other kind runs
                // Programm.FilePath directly with the argument -Pilot.
                switch (_Button.Programm.Programm) {
                    case eProgramm.Bauhelfer: {
                            Start_WindowsApp(_Button);
                            break;
                        }
                    default: {
                            // clStartInfo belongs to the parent and is not recreated here, so
                            // after a Bauhelfer launch this writes into the object made by
                            // Start_WindowsApp and keeps its UseShellExecute and CreateNoWindow
                            // settings.
                            m_clParentPage.clStartInfo.FileName = _Button.Programm.FilePath;
                            m_clParentPage.clStartInfo.Arguments = "-Pilot";

                            m_clParentPage.clProcess.StartInfo = m_clParentPage.clStartInfo;
                            m_clParentPage.clProcess.EnableRaisingEvents = true;
                            // The handler is added for each launch and removes itself in
                            // clProcess_Exited, so after the program exits no subscription from
                            // this launch remains.
                            m_clParentPage.clProcess.Exited += new EventHandler(clProcess_Exited);
                            m_clParentPage.clProcess.Start();
                            break;
                        }
                }

                _Button.SetIsSelected(true);
                m_ProgrammClose = false;

                // Thread.Sleep blocks the UI thread for 3000 ms before the main window is
                // minimized; no input is processed meanwhile.
                System.Threading.Thread.Sleep(3000);
                m_clParentPage.m_clMainWindow.WindowState = WindowState.Minimized;
            }
        }


        private void Start_WindowsApp(GalvoNix_Button _Button) {
            // With UseShellExecute, the shell resolves shell:AppsFolder\ followed by the
            // AppUserModelId to an installed packaged app. This new ProcessStartInfo replaces the
            // parent's and carries no arguments.
            m_clParentPage.clStartInfo = new ProcessStartInfo { FileName = @"shell:AppsFolder\" + _Button.Get_WindowsApp_AppUserModelId(_Button.Programm.Programm), UseShellExecute = true, CreateNoWindow = true };
            m_clParentPage.clProcess.StartInfo = m_clParentPage.clStartInfo;
            m_clParentPage.clProcess.EnableRaisingEvents = true;
            m_clParentPage.clProcess.Exited += new EventHandler(clProcess_Exited);
            m_clParentPage.clProcess.Start();
        }



        private void btn_Main_Click(object sender, RoutedEventArgs e)
        {
            if (m_clParentPage.m_Hilfeaktiv) {
                m_clParentPage.HilfeShow(sender as System.Windows.Controls.Button);
            }
            else if (!m_clParentPage.m_Sicherungaktiv) {
                GalvoNix_Button _Button = (GalvoNix_Button)sender;

                // The process list is taken once before the switch; it is scanned only when the
                // chosen kind needs the running-program check.
                System.Diagnostics.Process[] aktprocessList = System.Diagnostics.Process.GetProcesses();

                bool m_checkProgramm = false;

                // Clearing FileName first means kinds without a case, and cases whose file is
                // missing, leave bRun false and start nothing.
                m_clParentPage.clStartInfo.FileName = string.Empty;
                switch (_Button.Programm.Programm) {
                    // Only Navi, Geo and Lokalisierung set m_checkProgramm; the other kinds launch
                    // without looking at running processes.
                    case eProgramm.Navi:
                        // If the configured file is missing, FileName stays empty and nothing is
                        // started.
                        if (File.Exists(App.m_clUserConfig.Settings.Navi))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Navi;
                        m_checkProgramm = true;
                        break;
                    case eProgramm.Geo:
                        if (File.Exists(App.m_clUserConfig.Settings.Geo))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Geo;
                        m_checkProgramm = true;
                        break;
                    case eProgramm.Cad:
                        if (File.Exists(App.m_clUserConfig.Settings.Cad))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Cad;
                        break;
                    case eProgramm.Planmanager:
                        if (File.Exists(App.m_clUserConfig.Settings.Planmanager))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Planmanager;
                        break;
                    case eProgramm.Lokalisierung:
                        if (File.Exists(App.m_clUserConfig.Settings.Local))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Local;
                        m_checkProgramm = true;
                        break;
                    case eProgramm.Basis:
                        if (File.Exists(App.m_clUserConfig.Settings.Basis))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Basis;
                        break;
                    case eProgramm.Konvert:
                        if (File.Exists(App.m_clUserConfig.Settings.Konvert))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.Konvert;
                        break;
                    case eProgramm.PAL:
                        if (File.Exists(App.m_clUserConfig.Settings.PAL))
                            m_clParentPage.clStartInfo.FileName = App.m_clUserConfig.Settings.PAL;
                        break;
                    default: break;
                }
                m_clParentPage.clStartInfo.Arguments = "-Pilot";

                bool bRun = m_clParentPage.clStartInfo.FileName != string.Empty;

                if (m_checkProgramm) {
                    foreach (System.Diagnostics.Process Prozess in aktprocessList) {
                        // A process blocks the launch when its name contains one of the three
                        // markers but neither Pilot nor vshost, and does not contain the text of
                        // _Button.Programm.ToString(); a process whose name contains that text is
                        // ignored.
                        if ((Prozess.ProcessName.Contains("OBMENO-Navi") || Prozess.ProcessName.Contains("OBMENO-Geo") || Prozess.ProcessName.Contains("WindowsFormsApplication1")) && !Prozess.ProcessName.Contains("Pilot") && !Prozess.ProcessName.Contains("vshost")) {
                            if (!Prozess.ProcessName.Contains(_Button.Programm.ToString()) && !Prozess.ProcessName.Contains(".vshost")) {
                                bRun = false;

                                // One dialog opens per blocking process, showing the translated
                                // txt_Message_ProgrammOffen text and the process name; the launch
                                // stays cancelled whichever button is pressed.
                                using (OBMENOMessageBoxen.ObmenoMessageBox MsgeBox = new OBMENOMessageBoxen.ObmenoMessageBox(
                                   OBMENOMessageBoxen.MsgTitle.Hinweis,
                                   OBMENOMessageBoxen.ButLayout.btnOKAbbr,
                                   App.m_cl_gltcLanguageSettings.Translate("txt_Message_ProgrammOffen", "Fehler") + ":\r\n" + Prozess.ProcessName, new System.Drawing.Point(0, 0), new System.Drawing.Size(720, 560))) {
                                    MsgeBox.ShowDialog();
                                }
                            }
                        }
                    }
                }


                // Runs only when a configured file exists and no blocking process was found; the
                // start, selection, pause and minimize then follow the same steps as
                // Start_Programm.
                if (bRun) {
                    m_clParentPage.clProcess.StartInfo = m_clParentPage.clStartInfo;
                    m_clParentPage.clProcess.EnableRaisingEvents = true;
                    m_clParentPage.clProcess.Exited += new EventHandler(clProcess_Exited);
                    m_clParentPage.clProcess.Start();

                    _Button.SetIsSelected(true);
                    m_ProgrammClose = false;

                    System.Threading.Thread.Sleep(3000);
                    m_clParentPage.m_clMainWindow.WindowState = WindowState.Minimized;
                }
            }
        }
        #endregion


        void clProcess_Exited(object sender, EventArgs e)
        {
            // Unsubscribing here lets the next launch add its handler without leaving one from
            // this run attached.
            m_clParentPage.clProcess.Exited -= clProcess_Exited;
            m_ProgrammClose = true;
        }


        #endregion

        #region Sub
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            this.UserControl_Loaded();
        }

        /// <summary>
        /// Loaded and Translate both end up here, so each call rebuilds the panels from the current
        /// lists.
        /// </summary>
        private void UserControl_Loaded() {
            Check_InstallAndUpdate();
        }


        public void Check_InstallAndUpdate() {
            // Handlers are removed before the buttons are re-added, so repeated calls from Loaded
            // and Translate do not attach Start_Programm twice. The cast throws if a panel holds
            // anything other than a GalvoNix_Button.
            foreach (GalvoNix_Button _Button in StackPanel_1.Children) {
                _Button.Click -= new RoutedEventHandler(Start_Programm);
            }
            foreach (GalvoNix_Button _Button in StackPanel_2.Children) {
                _Button.Click -= new RoutedEventHandler(Start_Programm);
            }

            // Clearing first matters because a WPF element can have only one parent; re-adding the
            // same button instances without it would throw.
            StackPanel_1.Children.Clear();
            StackPanel_2.Children.Clear();


            if (this.m_LiButtonList_1 != null) {
                foreach (GalvoNix_Button _Button in m_LiButtonList_1) {
                    
                    StackPanel_1.Children.Add(_Button);
                    _Button.Click += new RoutedEventHandler(Start_Programm);
                }
            }


            if (this.m_LiButtonList_2 != null) {
                foreach (GalvoNix_Button _Button in m_LiButtonList_2) {
                    StackPanel_2.Children.Add(_Button);
                    _Button.Click += new RoutedEventHandler(Start_Programm);
                }
            }
        }

        internal void Translate() {
            // Only the panels are rebuilt; nothing here changes the button text.
            this.UserControl_Loaded();
        }
        #endregion
    }
}
