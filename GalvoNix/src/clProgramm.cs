/*
 * Holds one program entry's image, version text, new-version flag, enabled state, program kind and
 * file path, and announces each change through PropertyChanged so bound views can refresh. Every
 * setter stores the value and raises the event with the property's name, even when the value is
 * unchanged. NewVersion and VisNewVersion share one backing field, so either can be set and both
 * read consistently.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace GalvoNix.Programm
{
    public class clProgramm : INotifyPropertyChanged
    {
        private Image m_ImImage;
        private string m_csImage;
        private string m_csVersion;
        /// <summary>
        /// Backs both NewVersion and VisNewVersion. Because Visibility.Visible is the enum's zero
        /// value, a new instance reports NewVersion as true until something sets it.
        /// </summary>
        private Visibility m_bNewVersion;
        private bool m_bIsEnabled;
        private eProgramm m_eProgramm;
        private string m_csFilePath;


        public event PropertyChangedEventHandler PropertyChanged;

        public Image MyImage
        {
            get
            {
                return m_ImImage;
            }
            set
            {
                m_ImImage = value;
                OnPropertyChanged("MyImage");
            }
        }
        public string csImage
        {
            get
            {
                return m_csImage;
            }
            set
            {
                m_csImage = value;
                OnPropertyChanged("csImage");
            }
        }
        public string Version
        {
            get
            {
                return m_csVersion;
            }
            set
            {
                m_csVersion = value;
                OnPropertyChanged("Version");
            }
        }
        /// <summary>
        /// Is true only when the shared field is exactly Visible, so a Collapsed value set through
        /// VisNewVersion reads as false.
        /// </summary>
        public bool NewVersion
        {
            get
            {
                return m_bNewVersion == Visibility.Visible;
            }
            set
            {
                // Going through VisNewVersion raises its change event first, then NewVersion's, so
                // bindings to either form update. False maps to Hidden, which keeps the element's
                // layout space.
                VisNewVersion = value ? Visibility.Visible : Visibility.Hidden;
                OnPropertyChanged("NewVersion");
            }
        }
        public Visibility VisNewVersion

        {
            get
            {
                return m_bNewVersion;
            }
            set
            {
                m_bNewVersion = value;
                OnPropertyChanged("VisNewVersion");
            }
        }
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                m_bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        
        public eProgramm Programm
        {
            get
            {
                return m_eProgramm;
            }
            set
            {
                m_eProgramm = value;
                OnPropertyChanged("Programm");
            }
        }
        public string FilePath
        {
            get
            {
                return m_csFilePath;
            }
            set
            {
                m_csFilePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        protected void OnPropertyChanged(string Propertie)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler Handler = PropertyChanged;
            if (Handler != null)
            {
                Handler(this, new PropertyChangedEventArgs(Propertie));
            }
        }


    }
}
