// Working replacement for the maker's aldenor.Language and aldenor.Tools libraries, which are not
// part of this project: the members that OBMENO-Pilot calls, written from their callers.
using System.Collections.Generic;

namespace aldenor.Language
{
    /// <summary>The languages of the interface; the value is the column of a text in the table.</summary>
    public enum eAldenorLanguage
    {
        Deutsch,
        Englisch,
    }

    public sealed class Translation
    {
        public static Translation Instance { get; } = new Translation();

        /// <summary>
        /// The texts of one program in one language. The table has a line per key:
        /// key|German text|English text. The table holds one program's texts, so the program name
        /// selects nothing here.
        /// </summary>
        public CL_aldenorLanguageSettings Init(string csProgram, string csTable, eAldenorLanguage eLanguage)
        {
            return new CL_aldenorLanguageSettings(csTable, eLanguage);
        }
    }

    public class CL_aldenorLanguageSettings
    {
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

        internal CL_aldenorLanguageSettings(string csTable, eAldenorLanguage eLanguage)
        {
            AktLanguage = eLanguage;
            foreach (string csLine in csTable.Split('\n'))
            {
                string[] aryColumns = csLine.TrimEnd('\r').Split('|');
                if (aryColumns.Length > (int)eLanguage + 1)
                    m_Texts[aryColumns[0]] = aryColumns[(int)eLanguage + 1];
            }
        }

        public eAldenorLanguage AktLanguage { get; }

        /// <summary>The text of the key in the current language, else the fallback.</summary>
        public string Translate(string csKey, string csFallback)
        {
            string csText;
            return m_Texts.TryGetValue(csKey, out csText) ? csText : csFallback;
        }
    }
}

namespace aldenor.Tools
{
    public static class CL_aldenorString
    {
        /// <summary>Turns each line mark "\n" written in a text table into a real line break.</summary>
        public static string DefLinesCrLf(string csText)
        {
            return csText.Replace("\\n", "\r\n");
        }
    }
}
