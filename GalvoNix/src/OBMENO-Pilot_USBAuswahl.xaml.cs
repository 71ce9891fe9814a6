/*
 * A drive-picking dialog. The constructors store drive lists, and Loaded turns each drive into a
 * list item tagged with its root name, putting removable and network drives in one list box and
 * local drives in the other. Selecting in one box clears the other, guarded by m_Lock. OK copies
 * the chosen tag into SaveDrive and closes with DialogResult true, Cancel closes with false, and
 * the logo closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using System.IO;

using obmeno.Util;



namespace GalvoNix  {
    /// <summary>
    /// Interaktionslogik für GalvoNix_USBAuswahl.xaml
    /// </summary>
    public partial class GalvoNix_USBAuswahl : System.Windows.Window {

        /// <summary>
        /// m_Netzwerk and m_Lokal stay null with the two-argument constructor, and Window_Loaded
        /// swaps in empty lists for them; m_USB is iterated without such a check.
        /// </summary>
        List<DriveInfo> m_USB = null;
        List<DriveInfo> m_Netzwerk = null;
        List<DriveInfo> m_Lokal = null;

        GalvoNix_Main clParentPage = null;

        /// <summary>
        /// Starts true, so the first SelectionChanged only resets it and clears nothing.
        /// </summary>
        bool m_Lock = true;

        public string SaveDrive = string.Empty;



        public GalvoNix_USBAuswahl(GalvoNix_Main parentPage, List<DriveInfo> Drives) {
            InitializeComponent();
            // Translate runs before clParentPage is set; it reads only the App-wide language
            // settings.
            Translate();
            clParentPage = parentPage;

            m_USB = Drives;
        }

        public GalvoNix_USBAuswahl(GalvoNix_Main parentPage, List<DriveInfo> USB, List<DriveInfo> Network, List<DriveInfo> Lokal) {
            InitializeComponent();
            Translate();
            clParentPage = parentPage;

            m_USB = USB;
            m_Netzwerk = Network;
            m_Lokal = Lokal;

        }

        private void picOBMENO_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }


        private void lbl_Kopf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }




        private void Window_Loaded(object sender, RoutedEventArgs e) {
            LiB_RemoveDrives.Items.Clear();
            LiB_LokalDrives.Items.Clear();
            foreach (DriveInfo drv in m_USB) {
                // Reading VolumeLabel throws for a drive that is not ready, e.g. an empty card
                // reader; the catch then skips that drive without adding an item.
                try                { 
                    ListBoxItem Auswahl = new ListBoxItem();
                    Auswahl.Tag = drv.Name;
                    TextBlock text = new TextBlock();
                    // A drive whose Name is E:\ and whose label is DATA shows as DATA (E:), while
                    // Tag keeps E:\ for SaveDrive.
                    text.Text = drv.VolumeLabel + " (" + drv.Name.Replace("\\", string.Empty) + ")";
                    text.TextAlignment = TextAlignment.Center;
                    Auswahl.Content = text;
                    LiB_RemoveDrives.Items.Add(Auswahl);
                }
                catch { }
            }

            foreach (DriveInfo drv in m_Netzwerk ?? new List<DriveInfo>()) {
                try {
                    ListBoxItem Auswahl = new ListBoxItem();
                    Auswahl.Tag = drv.Name;
                    TextBlock text = new TextBlock();
                    text.Text = drv.VolumeLabel + " (" + drv.Name.Replace("\\", string.Empty) + ")";
                    text.TextAlignment = TextAlignment.Center;
                    Auswahl.Content = text;
                    // Network drives go into the same box as removable ones.
                    LiB_RemoveDrives.Items.Add(Auswahl);
                }
                catch { }
            }

            foreach (DriveInfo drv in m_Lokal ?? new List<DriveInfo>()) {
                try {
                    ListBoxItem Auswahl = new ListBoxItem();
                    Auswahl.Tag = drv.Name;
                    TextBlock text = new TextBlock();
                    text.Text = drv.VolumeLabel + " (" + drv.Name.Replace("\\", string.Empty) + ")";
                    text.TextAlignment = TextAlignment.Center;
                    Auswahl.Content = text;
                    LiB_LokalDrives.Items.Add(Auswahl);
                }
                catch { }
            }
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e) {
            // The removable box is checked first; with no selection in either box the dialog stays
            // open.
            ListBoxItem Auswahl = LiB_RemoveDrives.SelectedItem as ListBoxItem;
            if (Auswahl is null) {
                Auswahl = LiB_LokalDrives.SelectedItem as ListBoxItem;
                if (Auswahl is null) return;
            }

            SaveDrive = Auswahl.Tag.ToString();
            // For a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            DialogResult = true;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        /// <summary>
        /// Clearing the other list raises its SelectionChanged when it held a selection. That handler
        /// finds the flag set, so the two handlers do not keep clearing each other; the flag is reset
        /// after the clear either way.
        /// </summary>
        private void LiB_RemoveDrives_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(!m_Lock) {
                m_Lock = true;
                LiB_LokalDrives.SelectedIndex = -1;
                m_Lock = false;
            }
            else
                m_Lock = false;
            // btn_OK is enabled on every change, including the one raised when the other box is
            // cleared; btn_OK_Click handles the case where nothing is selected.
            this.btn_OK.IsEnabled = true;
        }

        private void LiB_LokalDrives_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!m_Lock) {
                m_Lock = true;
                LiB_RemoveDrives.SelectedIndex = -1;
                m_Lock = false;
            }
            else
                m_Lock = false;
            this.btn_OK.IsEnabled = true;
        }

        void Translate() {
            this.lbl_Kopf.Content = App.m_cl_gltcLanguageSettings.Translate("Titel_USB", "Fehler");
            this.lbl_Empfohlen.Content = App.m_cl_gltcLanguageSettings.Translate("txt_USB_Empfohlen", "Fehler");
            this.lbl_Andere.Content = App.m_cl_gltcLanguageSettings.Translate("txt_USB_Andere", "Fehler");
        }
    }
}
