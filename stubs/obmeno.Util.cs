// Working replacement for the maker's obmeno.Util library, which is not part of this project:
// only the members that the three parts call, written from their callers.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace obmeno.Util
{
    /// <summary>Writes dated lines to C:\obmeno-pilot-data\&lt;program&gt;\Log\&lt;date&gt;.log.</summary>
    public static class Logger
    {
        private static readonly object m_Lock = new object();
        private static StreamWriter m_Writer = null;

        public static void writeToLogFile(string csText)
        {
            lock (m_Lock)
            {
                try
                {
                    if (m_Writer == null)
                    {
                        string csProgram = Assembly.GetEntryAssembly()?.GetName().Name ?? Process.GetCurrentProcess().ProcessName;
                        string csFolder = @"C:\obmeno-pilot-data\" + csProgram + @"\Log\";
                        Directory.CreateDirectory(csFolder);
                        m_Writer = new StreamWriter(Path.Combine(csFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), true);
                        m_Writer.AutoFlush = true;
                    }
                    m_Writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + csText);
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }

        /// <summary>Closes the log file, so that it can be copied; the next line opens it again.</summary>
        public static void logSave()
        {
            lock (m_Lock)
            {
                m_Writer?.Dispose();
                m_Writer = null;
            }
        }
    }

    /// <summary>Reads and writes a whole object as an XML file.</summary>
    public static class Cl_XmlSerDeser<T> where T : class
    {
        public static bool SerializeXmlFile(string csFileName, T obj)
        {
            try
            {
                using (StreamWriter clWriter = new StreamWriter(csFileName))
                {
                    new XmlSerializer(typeof(T)).Serialize(clWriter, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.writeToLogFile("XML nicht gespeichert: " + csFileName + " " + ex.Message);
                return false;
            }
        }

        /// <summary>The object read from the file, or null when the file does not load.</summary>
        public static T DeserializeXMLFile(string csFileName)
        {
            bool bLoad = false;
            return DeserializeXMLFile(csFileName, ref bLoad);
        }

        public static T DeserializeXMLFile(string csFileName, ref bool bLoad)
        {
            try
            {
                using (StreamReader clReader = new StreamReader(csFileName))
                {
                    T obj = (T)new XmlSerializer(typeof(T)).Deserialize(clReader);
                    bLoad = true;
                    return obj;
                }
            }
            catch (Exception ex)
            {
                Logger.writeToLogFile("XML nicht geladen: " + csFileName + " " + ex.Message);
                bLoad = false;
                return null;
            }
        }
    }
}
