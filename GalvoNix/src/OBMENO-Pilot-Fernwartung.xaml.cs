/*
 * A small draggable window tied to the main page: pressing the left mouse button on the header
 * label drags it, and clicking the logo hides it instead of closing it, so the same instance can
 * be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



using obmeno.Util;




namespace GalvoNix  {
    /// <summary>
    /// Interaktionslogik für OBMENO-Pilot-Fernwartung.xaml
    /// </summary>
    public partial class GalvoNix_Fernwartung : System.Windows.Window {
        
        GalvoNix_Main clParentPage = null;

        public GalvoNix_Fernwartung(GalvoNix_Main parentPage) {
            InitializeComponent();
            clParentPage = parentPage;
        }



        private void picOBMENO_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }


        private void lbl_Kopf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }




        private void Window_Loaded(object sender, RoutedEventArgs e) {
        }


    }
}
