/*
 * Holds the product version list that is stored as XML and moved to and from an FTP server. The
 * download stores the server file under a separate server-copy path, DeserializeXML turns a file
 * into a new instance, and SaveXmlLokal writes an instance to the local file; CheckDownload uses
 * them in that order. File paths and connection settings are static, so every instance shares
 * them.
 */
using System;
using System.Collections.Generic;
using obmeno.Util;
using obmeno.FTP;
using System.IO;

namespace obmeno.VersionControl
{
    public class VersionControl_XML
    {
        /// <summary>
        /// Connection settings shared by upload and download.
        /// </summary>
        private static string m_csFTP_Adress = "ftp.example";
        private static string m_csFTP_User = "<FTP_USER>";
        private static string m_csFTP_Password = "<FTP_PASSWORD>";
        private static string m_csFileName = "OBMENO-VersionControl.xml";
        /// <summary>
        /// Both files sit in the folder that CheckFolderStructur creates.
        /// </summary>
        private static string m_csFullFileNameLokal = Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\", m_csFileName);
        private static string m_csFullFileNameServer = Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\", "SaveFromServer.xml");
        private List<Produkt> m_liProdukt = new List<Produkt>();
        private List<Changes> m_liChanges = new List<Changes>();
        public VersionControl_XML()
        {
        }

        #region Property

        /// <summary>
        /// The setter changes the static field, so a new path applies to every instance and to
        /// later checks in CL_Check.
        /// </summary>
        public string FullFileNameLokal
        {
            get { return m_csFullFileNameLokal; }
            set { m_csFullFileNameLokal = value; }
        }

        /// <summary>
        /// Also static: the download target and the file CheckDownload deserializes.
        /// </summary>
        public string FullFileNameServer
        {
            get { return m_csFullFileNameServer; }
            set { m_csFullFileNameServer = value; }
        }

        /// <summary>
        /// Filled by deserialization or CreateMusterDaten; NewVersion searches it by product name.
        /// </summary>
        public List<Produkt> ListProdukts
        {
            get { return m_liProdukt; }
            set { m_liProdukt = value; }
        }

        public List<Changes> ListChanges
        {
            get { return m_liChanges; }
            set { m_liChanges = value; }
        }

        #endregion

        /// <summary>
        /// Erzeugt 2 Produkte mit je zwei Versionen
        /// zum Probieren
        /// </summary>
        public void CreateMusterDaten()
        {
            List<ProduktVersion> liProduktVersion1 = new List<ProduktVersion>();
            liProduktVersion1.Add
            (
                new ProduktVersion
                {
                    VersionProdukt = "1.0.0.1",
                    SetupFile = "OBMENO-Navi_Setup_1.0.0.1",
                }
            );
            liProduktVersion1.Add
            (
                new ProduktVersion
                {
                    VersionProdukt = "2.0.0.1",
                    SetupFile = "OBMENO-Navi_Setup_2.0.0.1",
                }
            );
            m_liProdukt.Add
            (
                new Produkt
                {
                    Name = "OBMENO-Navi",
                    ListVersions = liProduktVersion1
                }
            );

            List<ProduktVersion> liProduktVersion2 = new List<ProduktVersion>();
            liProduktVersion2.Add
            (
                new ProduktVersion
                {
                    VersionProdukt = "1.0.0.1",
                    SetupFile = "OBMENO-Geo_Setup_1.0.0.1",

                }
            );
            liProduktVersion2.Add
            (
                new ProduktVersion
                {
                    VersionProdukt = "2.0.0.1",
                    SetupFile = "OBMENO-Geo_Setup_2.0.0.1",

                }
            );
            m_liProdukt.Add
            (
                new Produkt
                {
                    Name = "OBMENO-Geo",
                    ListVersions = liProduktVersion2
                }
            );
        }

        /// <summary>
        /// Serialisiert die Versionsliste in die lokale Datei
        /// </summary>
        public bool SerializeXML()
        {
            // Writes to the static local path and returns the serializer's success flag.
            return Cl_XmlSerDeser<VersionControl_XML>.SerializeXmlFile
                (m_csFullFileNameLokal, this);
        }

        public bool SerializeXML(string filename)
        {
            return Cl_XmlSerDeser<VersionControl_XML>.SerializeXmlFile(filename, this);
        }

        private void Save()
        {
            // Skips writing when no local path is set; the success flag of the write is dropped.
            if (!String.IsNullOrWhiteSpace(m_csFullFileNameLokal))
            {
                SerializeXML(m_csFullFileNameLokal);
            }
        }

        /// <summary>
        /// DeSerialisiert die Versionsliste
        /// </summary>
        /// <param name="filename">Dateiname zum laden</param>
        public VersionControl_XML DeserializeXML(string filename)
        {
            // The load flag is not read afterwards; the caller gets a new instance while this one
            // stays unchanged, so the return value must be used.
            bool bLoad = false;
            return Cl_XmlSerDeser<VersionControl_XML>.DeserializeXMLFile(filename, ref bLoad);
        }

        public VersionControl_XML Load(string csFullFileNameLokal)
        {
            // Same result as DeserializeXML with the given path.
            return DeserializeXML(csFullFileNameLokal);
        }

        public void Upload_XML_From_FTP()
        {
            // Logs in and uploads the local file; Close runs in finally so the connection is
            // closed even when a step throws, and the exception still reaches the caller.
            FtpClient clFTP = new FtpClient(m_csFTP_Adress, m_csFTP_User, m_csFTP_Password);
            try
            {
                clFTP.Login();
                clFTP.Upload(m_csFullFileNameLokal);
            }
            finally
            {
                clFTP.Close();
            }
            
        }

        public void Download_XML_From_FTP()
        {
            FtpClient clFTP = new FtpClient(m_csFTP_Adress, m_csFTP_User, m_csFTP_Password);
            try
            {
                clFTP.Login();
                // Fetches the remote file named m_csFileName into the server-copy path, not the
                // local one, so a failed download leaves the local file untouched; exceptions
                // reach the caller.
                clFTP.Download(m_csFileName, m_csFullFileNameServer);
            }
            finally
            {
                clFTP.Close();
            }
           
        }

        public void SaveXmlLokal()
        {
            // Public entry to the private Save.
            Save();
        }
    }


}
