// Working replacement for the maker's obmeno.WPF library, which is not part of this project:
// the members that OBMENO-Pilot calls, written from their callers.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace obmeno.WPF
{
    public static class Util
    {
        /// <summary>A WinForms picture as a WPF image source.</summary>
        public static ImageSource Convert_DrawingImage_To_ImageSource(System.Drawing.Image clImage)
        {
            using (MemoryStream clStream = new MemoryStream())
            {
                clImage.Save(clStream, System.Drawing.Imaging.ImageFormat.Png);
                clStream.Position = 0;
                BitmapImage clBitmap = new BitmapImage();
                clBitmap.BeginInit();
                clBitmap.CacheOption = BitmapCacheOption.OnLoad;
                clBitmap.StreamSource = clStream;
                clBitmap.EndInit();
                clBitmap.Freeze();
                return clBitmap;
            }
        }
    }
}

namespace obmeno.WPF.OBMENO_Button
{
    /// <summary>
    /// The states of a kiosk button, kept on the control itself and shown as its background:
    /// green (a backup is due) before selected (active) before select (waiting for a choice).
    /// </summary>
    public static class obmenoButtonExtension
    {
        private static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(obmenoButtonExtension), new PropertyMetadata(false, Show));
        private static readonly DependencyProperty IsSelectProperty = DependencyProperty.RegisterAttached("IsSelect", typeof(bool), typeof(obmenoButtonExtension), new PropertyMetadata(false, Show));
        private static readonly DependencyProperty IsGreenProperty = DependencyProperty.RegisterAttached("IsGreen", typeof(bool), typeof(obmenoButtonExtension), new PropertyMetadata(false, Show));

        public static void SetIsSelected(this Control clControl, bool bValue)
        {
            clControl.SetValue(IsSelectedProperty, bValue);
        }

        public static bool GetIsSelected(this Control clControl)
        {
            return (bool)clControl.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelect(this Control clControl, bool bValue)
        {
            clControl.SetValue(IsSelectProperty, bValue);
        }

        public static bool GetIsSelect(this Control clControl)
        {
            return (bool)clControl.GetValue(IsSelectProperty);
        }

        public static void SetIsGreen(this Control clControl, bool bValue)
        {
            clControl.SetValue(IsGreenProperty, bValue);
        }

        public static bool GetIsGreen(this Control clControl)
        {
            return (bool)clControl.GetValue(IsGreenProperty);
        }

        private static void Show(DependencyObject clObject, DependencyPropertyChangedEventArgs e)
        {
            Control clControl = (Control)clObject;
            if (clControl.GetIsGreen())
                clControl.Background = Brushes.LightGreen;
            else if (clControl.GetIsSelected())
                clControl.Background = Brushes.LightSkyBlue;
            else if (clControl.GetIsSelect())
                clControl.Background = Brushes.Khaki;
            else
                clControl.ClearValue(Control.BackgroundProperty);
        }
    }
}
