/*
 * Counts down to a system shutdown in a small window. The constructor shows the starting value and
 * starts a one-second timer. Each tick shows the remaining seconds, and once the count drops below
 * zero the tick requests a shutdown through WindowsController. Cancel, the close image and the
 * final tick all end through MyClose, which stops the timer and closes with a false dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace GalvoNix
{
    /// <summary>
    /// Interaction logic for GalvoNix_Shutdown.xaml
    /// </summary>
    public partial class GalvoNix_Shutdown : Window
    {
        private int m_nTime = 0;
        private int m_nUpdate = 0;
        private System.Windows.Threading.DispatcherTimer m_TimerUpdate = new System.Windows.Threading.DispatcherTimer();
        public GalvoNix_Shutdown(int sec)
        {
            InitializeComponent();
            // Stored one lower because the first tick shows m_nTime: for sec = 3 the label reads
            // 3, then 2, 1, 0, and the fourth tick shows -1 and shuts down.
            m_nTime = sec - 1;
            this.Translate();

            m_TimerUpdate.Interval = new TimeSpan(0, 0, 1);
            m_TimerUpdate.IsEnabled = true;
            m_TimerUpdate.Tick += new EventHandler(m_TimerUpdate_Tick);
            m_TimerUpdate.Start();
        }

        private void m_TimerUpdate_Tick(object sender, EventArgs e)
        {
            int _updateTime = m_nTime - m_nUpdate;
            this.txt_Shutdown.Content = App.m_cl_gltcLanguageSettings.Translate("txt_Shutdown1", "Fehler") + _updateTime + App.m_cl_gltcLanguageSettings.Translate("txt_Shutdown2", "Fehler");
            if (_updateTime < 0)
            {
                WindowsController.ExitWindows(RestartOptions.ShutDown, false);
                this.MyClose();
            }
            m_nUpdate++;
        }
        private void picOBMENO_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MyClose();
        }
        private void lbl_Kopf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.MyClose();
        }
        /// <summary>
        /// Stopping and unhooking the timer keeps further ticks from firing once the window has
        /// closed.
        /// </summary>
        private void MyClose()
        {
            this.DialogResult = false;
            m_TimerUpdate.Stop();
            m_TimerUpdate.Tick -= new System.EventHandler(this.m_TimerUpdate_Tick);
            this.Close();
        }
        private void Translate()
        {
            this.lbl_Kopf.Content = App.m_cl_gltcLanguageSettings.Translate("Titel_Herunterfahren", "Fehler");
            // Shows sec until the first tick.
            this.txt_Shutdown.Content = App.m_cl_gltcLanguageSettings.Translate("txt_Shutdown1", "Fehler") + (m_nTime + 1) + App.m_cl_gltcLanguageSettings.Translate("txt_Shutdown2", "Fehler");
        }
    }
}
