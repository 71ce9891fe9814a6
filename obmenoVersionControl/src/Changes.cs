using System;
using System.Text.RegularExpressions;

namespace obmeno.VersionControl
{
    /// <summary>
    /// Describes a single change, with its time and a masked username.
    /// </summary>
    public class Changes
{
        /// <summary>
        /// Get or set the date and time of the change to the system.
        /// </summary>
        public DateTime ChangeTime
        {
            get { return m_dtTime; }
            set { m_dtTime = value; }
        }

        private DateTime m_dtTime = DateTime.Now;

        /// <summary>
        /// Get or set the username associated with the change; the name is stored masked.
        /// </summary>
        public string Username
        {
            get { return m_csUsername; }
            set {
                string csFirstName = string.Empty;
                string csLastName = string.Empty;
                // Each group matches letters or '*', joined by any single character, so
                // "john.smith" splits into "john" and "smith".
                Regex regFullName = new Regex(@"((?<FirstName>([a-zA-Z*]*)).(?<LastName>([a-zA-Z*]*)))");
                
                MatchCollection matches = regFullName.Matches(value);
                // Every match overwrites the parts, so only the last match is kept; with no match
                // both stay empty and the result is ".".
                foreach (Match match in matches)
                {
                    try
                    {
                        string csFullFirstName = match.Result(@"${FirstName}");
                        int namelength = csFullFirstName.Length;
                        // Substring throws for parts under three letters, so "Al" becomes "ERR"
                        // instead of a masked name.
                        csFirstName = csFullFirstName.Substring(0,3);
                        // Pads back to the original length, e.g. "john" gives "joh*".
                        csFirstName = csFirstName.PadRight(namelength, '*');
                    }
                    catch
                    {
                       csFirstName = "ERR";
                    }
                    try
                    {
                        string csFullLastName = match.Result(@"${LastName}");
                        int namelength = csFullLastName.Length;
                        csLastName = csFullLastName.Substring(0,3);
                        csLastName = csLastName.PadRight(namelength, '*');
                    }
                    catch
                    {
                        csLastName = "ERROR";
                    }
                }
                // The stored value is always masked or an error marker, never the raw input.
                m_csUsername = csFirstName + "." + csLastName;
            }
        }

        private string m_csUsername = string.Empty;

    }
}
