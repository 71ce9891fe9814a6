using System.ComponentModel;

namespace obmeno.Pilot.Manager
{
    /// <summary>
    /// What the console window shows: the typed line and everything written so far. The window
    /// is told whenever either changes.
    /// </summary>
    public class clConsoleContent : INotifyPropertyChanged
    {
        private string m_csConsoleInput = string.Empty;
        private string m_csConsoleOutput = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ConsoleInput
        {
            get { return m_csConsoleInput; }
            set
            {
                m_csConsoleInput = value;
                OnPropertyChanged("ConsoleInput");
            }
        }

        public string ConsoleOutput
        {
            get { return m_csConsoleOutput; }
        }

        public void Write(string csText)
        {
            m_csConsoleOutput += csText;
            OnPropertyChanged("ConsoleOutput");
        }

        public void WriteLine(string csText)
        {
            Write(csText + "\n");
        }

        /// <summary>
        /// Called once the typed command has been shown and carried out: empties the input line
        /// for the next command.
        /// </summary>
        public void RunCommand()
        {
            ConsoleInput = string.Empty;
        }

        private void OnPropertyChanged(string csProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(csProperty));
        }
    }
}
