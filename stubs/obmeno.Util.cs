// Working replacement for the maker's obmeno.Util library, which is not part of this project:
// only the members that the three parts call, written from their callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace obmeno.Util
{
    /// <summary>Writes dated lines to C:\obmeno-pilot-data\&lt;program&gt;\Log\&lt;date&gt;.log.</summary>
    public static class Logger
    {
        private static readonly object m_Lock = new object();
        private static StreamWriter m_Writer = null;

        /// <summary>The name of the running program, e.g. OBMENO-Pilot.</summary>
        internal static string ProgramName
        {
            get { return Assembly.GetEntryAssembly()?.GetName().Name ?? Process.GetCurrentProcess().ProcessName; }
        }

        public static void writeToLogFile(string csText)
        {
            lock (m_Lock)
            {
                try
                {
                    if (m_Writer == null)
                    {
                        string csFolder = @"C:\obmeno-pilot-data\" + ProgramName + @"\Log\";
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

    /// <summary>A dictionary that XmlSerializer writes and reads, as item elements with a key and a value.</summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader clReader)
        {
            XmlSerializer clKeys = new XmlSerializer(typeof(TKey));
            XmlSerializer clValues = new XmlSerializer(typeof(TValue));
            bool bEmpty = clReader.IsEmptyElement;
            clReader.ReadStartElement();
            if (bEmpty)
                return;
            while (clReader.MoveToContent() == XmlNodeType.Element)
            {
                clReader.ReadStartElement("item");
                clReader.ReadStartElement("key");
                TKey key = (TKey)clKeys.Deserialize(clReader);
                clReader.ReadEndElement();
                clReader.ReadStartElement("value");
                TValue value = (TValue)clValues.Deserialize(clReader);
                clReader.ReadEndElement();
                clReader.ReadEndElement();
                Add(key, value);
            }
            clReader.ReadEndElement();
        }

        public void WriteXml(XmlWriter clWriter)
        {
            XmlSerializer clKeys = new XmlSerializer(typeof(TKey));
            XmlSerializer clValues = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> kvp in this)
            {
                clWriter.WriteStartElement("item");
                clWriter.WriteStartElement("key");
                clKeys.Serialize(clWriter, kvp.Key);
                clWriter.WriteEndElement();
                clWriter.WriteStartElement("value");
                clValues.Serialize(clWriter, kvp.Value);
                clWriter.WriteEndElement();
                clWriter.WriteEndElement();
            }
        }
    }

    /// <summary>Packs a folder into a zip file on a worker thread; the UI thread reads the progress.</summary>
    public static class CL_ZipUtils
    {
        private static volatile bool m_bCancel = false;
        private static volatile int m_nStatusInProzent = 0;

        /// <summary>How much of the current zip is done, 0 to 100.</summary>
        public static int StatusInProzent
        {
            get { return m_nStatusInProzent; }
        }

        /// <summary>Stops the running ZipFiles before its next file.</summary>
        public static void Cancel()
        {
            m_bCancel = true;
        }

        /// <summary>
        /// Packs every file below csFolder, with its path below csFolder. Each file that cannot be
        /// read is added to csError as its own line followed by a blank one; after Cancel csError
        /// is "UserCancel". The framework's zip writer has no passwords, so csPassword is unused.
        /// </summary>
        public static void ZipFiles(string csFolder, string csZipFile, string csPassword, ref string csError)
        {
            m_bCancel = false;
            m_nStatusInProzent = 0;
            try
            {
                string[] aryFiles = Directory.GetFiles(csFolder, "*", SearchOption.AllDirectories);
                using (ZipArchive clZip = new ZipArchive(File.Create(csZipFile), ZipArchiveMode.Create))
                {
                    for (int i = 0; i < aryFiles.Length; i++)
                    {
                        if (m_bCancel)
                        {
                            csError = "UserCancel";
                            return;
                        }
                        try
                        {
                            using (FileStream clSource = new FileStream(aryFiles[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            using (Stream clEntry = clZip.CreateEntry(aryFiles[i].Substring(csFolder.Length).TrimStart('\\', '/').Replace('\\', '/')).Open())
                            {
                                clSource.CopyTo(clEntry);
                            }
                        }
                        catch (Exception)
                        {
                            csError += aryFiles[i] + "\n \n";
                        }
                        m_nStatusInProzent = (i + 1) * 100 / aryFiles.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                csError += ex.Message + "\n \n";
            }
        }
    }

    /// <summary>The serial number of this computer.</summary>
    public sealed class Serialnumber
    {
        public static Serialnumber Instance { get; } = new Serialnumber();

        /// <summary>The BIOS serial number, empty when Windows reports none.</summary>
        public string GetSerialnumber()
        {
            string csSerialnumber = string.Empty;
            using (ManagementObjectSearcher clSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS"))
            {
                foreach (ManagementObject clBios in clSearch.Get())
                    csSerialnumber = clBios["SerialNumber"].ToString();
            }
            return csSerialnumber;
        }
    }

    /// <summary>Lets one copy of a program run at a time.</summary>
    public static class LaunchMe
    {
        private static Mutex m_clMutex = null;
        private static bool m_bFirstCopy = false;

        /// <summary>False while another copy of this program runs.</summary>
        public static bool CanRun()
        {
            if (m_clMutex == null)
                m_clMutex = new Mutex(true, @"Global\" + Logger.ProgramName, out m_bFirstCopy);
            return m_bFirstCopy;
        }
    }

    public static class CheckInternetConnection
    {
        /// <summary>True while a network connection is up.</summary>
        public static bool GetStatus()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }

    public interface ITeamviewer
    {
        string GetTeamViewerID();
    }

    /// <summary>Reads the ID of the installed TeamViewer.</summary>
    public sealed class TeamViewer : ITeamviewer
    {
        public static TeamViewer Instance { get; } = new TeamViewer();

        /// <summary>The ClientID that TeamViewer keeps in the registry, empty when it is not installed.</summary>
        public string GetTeamViewerID()
        {
            foreach (string csKey in new[] { @"SOFTWARE\WOW6432Node\TeamViewer", @"SOFTWARE\TeamViewer" })
            {
                using (RegistryKey clKey = Registry.LocalMachine.OpenSubKey(csKey))
                {
                    object clID = clKey?.GetValue("ClientID");
                    if (clID != null)
                        return clID.ToString();
                }
            }
            return string.Empty;
        }
    }
}
