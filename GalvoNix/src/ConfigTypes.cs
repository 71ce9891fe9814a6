using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

using obmeno.Util;
using obmeno.Pilot.Manager;


namespace GalvoNix
{
    /// <summary>Konfiguration des Anwenders</summary>
    public class CL_UserConfig
    {
        /// <summary>Dateiname des User Settings</summary>
        private static string m_csFullFileName = @"C:\obmeno-pilot-data\OBMENO-Pilot\UserConfig.xml";
                    
        /// <summary>Wartungsvertrag bereits einmal bezahlt => false: es darf im seriellen Bearbeitungsmodus gearbeitet werden</summary>
        private bool m_bWartungsvertrag = false;

        /// <summary>Container der Datensicherungen</summary>
        private CL_BackupsContainer m_Backups = new CL_BackupsContainer();
        
        /// <summary>die Benutzereinstellungen zur Config Datei</summary>
        private CL_UserSettings m_Settings = new CL_UserSettings();


        #region constructor
        /// <summary>Standartkonstruktor für die Klasse CL_UserConfig</summary>
        public CL_UserConfig() { ; }

        /// <summary>Convenientkonstruktor für CL_UserConfig, setzt das neue Config File</summary>
        /// <param name="csFullFileName">voller Name des Config-Files mit Pfadangabe</param>
        /// <returns></returns>
        public CL_UserConfig(string csFullFileName)
        {
            // The file name is static, so this constructor changes the path for every
            // CL_UserConfig instance and for FullFileName. The parameterless constructor leaves
            // the current path alone.
            m_csFullFileName = csFullFileName;
        }
        #endregion

        #region properties

        /// <summary>Public-Propertie für den Pfad der Config.xml</summary>
        public static string FullFileName { get => m_csFullFileName; set => m_csFullFileName = value; }

        /// <summary>Public-Propertie </summary>
        public bool Wartungsvertrag { get => m_bWartungsvertrag; set => m_bWartungsvertrag = value; }

        /// <summary>Public-Propertie </summary>
        public CL_BackupsContainer Backups { get => m_Backups; set => m_Backups = value; }

        /// <summary>Public-Propertie </summary>
        public CL_UserSettings Settings { get => m_Settings; set => m_Settings = value; }
        #endregion

        #region public methods

        /// <summary>Füge einen Eintrag der Backupcontainer hinzu</summary>
        /// <returns></returns>
        public void Add(CL_Backup cl_Backup)
        {
            // NewKey is read before the insert, so the counter goes up even when Add throws
            // because the key already exists.
            Backups.BackupEntries.Add(Backups.NewKey, cl_Backup);
        }
        /// <summary>Füge einen Eintrag der Backupcontainer hinzu und serialize ihn</summary>
        /// <returns></returns>
        public void AddAndSave(CL_Backup cl_Backup)
        {
            Backups.BackupEntries.Add(Backups.NewKey, cl_Backup);
            // Nothing is written when the insert throws, because Save is only reached after Add
            // succeeds.
            Save();
        }

        /// <summary>serialize den Container XML basiert</summary>
        /// <returns>true wenn OK, sonst false.</returns>
        public bool SerializeXML()
        {
            // XmlSerializer skips static members, so the file path is never written into the XML.
            return obmeno.Util.Cl_XmlSerDeser<CL_UserConfig>.SerializeXmlFile(m_csFullFileName, this);
        }

        /// <summary>serialize den Container XML basiert unter angegebenem Dateinamen</summary>
        /// <param name="filename">Zieldatei mit Pfadangabe</param>
        /// <returns>true wenn OK, sonst false.</returns>
        public bool SerializeXML(string filename)
        {
            return obmeno.Util.Cl_XmlSerDeser<CL_UserConfig>.SerializeXmlFile(filename, this);
        }

        /// <summary>die aktuelle Konfiguration sichern</summary>
        public void Save()
        {
            //Konfiguration muss mit Datei verknüpft sein
            if (!string.IsNullOrWhiteSpace(m_csFullFileName))
            {
                SerializeXML(m_csFullFileName);
            }
        }
        #endregion
    }

    #region SubKlasseBackupsContainer
    /// <summary>Container enhält eine Liste für die Backuppfade</summary>
    public class CL_BackupsContainer
    {
        #region protected members
        /// <summary>Collection von Backups</summary>
        private SerializableDictionary<int, CL_Backup> m_BackupsContainer = new SerializableDictionary<int, CL_Backup>();

        /// <summary>
        /// This holds the highest key handed out so far. It is serialized through MaxKey, so keys
        /// from a reloaded file are not issued again. If the file holds entries but MaxKey is 0,
        /// the next NewKey can hit an existing key.
        /// </summary>
        private int m_nMaxKey = 0;
        #endregion

        #region constructor
        /// <summary>Standartkonstruktor</summary>
        public CL_BackupsContainer() { ; }
        #endregion

        #region properties

        /// <summary>Sammlung der Backups</summary>
        public SerializableDictionary<int, CL_Backup> BackupEntries
        {
            get => m_BackupsContainer;
            set => m_BackupsContainer = value;
        }

        /// <summary>Höchster vergebener Schlüssel in der Collection</summary>
        public int MaxKey
        {
            get => m_nMaxKey;
            // The setter is public so that XmlSerializer can restore the counter on load.
            set => m_nMaxKey = value;
        }

        /// <summary>Erhöht den höchsten Schlüssel und liefert ihn als neuen Schlüssel</summary>
        public int NewKey 
        { 
            // Every read increments the counter. On an empty container the first read gives 1 and
            // the next gives 2. XmlSerializer ignores get-only properties, so saving never moves
            // the counter.
            get => ++m_nMaxKey; 

        }
        #endregion

        #region public methods
        /// <summary>schreibe ein Backup an die Collection dran</summary>
        /// <param name="clPointEntry">übergebenes Backup</param>
        /// <returns></returns>
        public void Add(CL_Backup clPointEntry)
        {
            // A duplicate key throws ArgumentException, and the counter stays advanced.
            m_BackupsContainer.Add(NewKey, clPointEntry);
        }

        /// <summary>Gibt Wert des CL_Backup an Stelle nKey zurück</summary>
        /// <param name="nKey">Id des Eintrages, falls gefunden</param>
        /// <returns>Gefundener Eintrag, falls nicht gefunden wird null zurückgegeben</returns>
        public CL_Backup GetValue(int nKey)
        {
            // A key that is not present gives null here, not a KeyNotFoundException.
            foreach (KeyValuePair<int, CL_Backup> kvp in m_BackupsContainer)
            {
                if (kvp.Key.Equals(nKey)) return kvp.Value;
            }

            return null;
        }

        /// <summary>Setzt Wert des CL_Backup an Stelle nKey</summary>
        /// <param name="nKey">Id des Eintrages</param>
        /// <param name="clBackupEntry">der zu setzende Backupeintrag</param>
        /// <returns></returns>
        public void SetValue(int nKey, CL_Backup clBackupEntry)
        {
            // The indexer adds a new entry or replaces an existing one, and MaxKey is not updated.
            // A key above MaxKey set here will later collide with a key from NewKey.
            m_BackupsContainer[nKey] = clBackupEntry;
        }
        #endregion
    }

    /// <summary>Container enhält einen Backuppfade</summary>
    public class CL_Backup
    {
        #region properties
        /// <summary>Name des benutzen Rechners</summary>
        public string MaschineName { get; set; }

        /// <summary>Name des Benutzers</summary>
        public string UserName { get; set; }

        /// <summary>Path auf den das Backup gesichert wird</summary>
        public string SavePath { get; set; }

        /// <summary>Zeitpunkt der Sicherung</summary>
        public DateTime SaveDate { get; set; }
        #endregion

        #region constructor
        /// <summary>Standartkonstruktor</summary>
        public CL_Backup()
        {
            // This runs a WMI query on every construction. That includes Clone and each entry
            // XmlSerializer builds before it overwrites the properties with the stored values.
            MaschineName = GetMaschineName();
            UserName = GetUserName();
            SavePath = string.Empty;
            // A new entry is stamped with the local time of creation.
            SaveDate = DateTime.Now;
        }
        #endregion

        #region public methods
        /// <summary>clone die Daten </summary>
        /// <returns></returns>
        public CL_Backup Clone()
        {
            // The new instance queries WMI and then has all four values overwritten, so the copy
            // matches this one field for field.
            CL_Backup cl_Backup = new CL_Backup();

            cl_Backup.MaschineName = MaschineName;
            cl_Backup.SavePath = SavePath;
            cl_Backup.UserName = UserName;
            cl_Backup.SaveDate = SaveDate;

            return cl_Backup;
        }

        /// <summary>kopiere die Daten des übergebenen Backups</summary>
        /// <param name="clFromBackup"></param>
        public void Copy(CL_Backup clFromBackup)
        {
            MaschineName = clFromBackup.MaschineName;
            UserName = clFromBackup.UserName;
            SavePath = clFromBackup.SavePath;
            SaveDate = clFromBackup.SaveDate;
        }

        /// <summary>leere die Member</summary>
        public void Clear()
        {
            MaschineName = string.Empty;
            UserName = string.Empty;
            SavePath = string.Empty;
            // After Clear the time is the current time, not DateTime.MinValue.
            SaveDate = DateTime.Now;
        }
        #endregion

        #region private methods
        /// <summary>liefert die Seriennummer der aktuellen Hardware</summary>
        private string GetMaschineName()
        {
            string MachineName = string.Empty;
            // This reads the enclosure serial number, not the network host name. With several
            // enclosures the last one read wins. With none the result stays empty.
            using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SystemEnclosure"))
            using (System.Management.ManagementObjectCollection results = searcher.Get())
            {
                foreach (System.Management.ManagementObject queryObj in results)
                {
                    MachineName = queryObj["SerialNumber"].ToString();
                    queryObj.Dispose();
                }
            }

            return MachineName;
        }

        /// <summary>liefert den Namen des angemeldeten Anwenders</summary>
        private string GetUserName()
        {
            return (Environment.UserName);
        }
        #endregion
    }
    #endregion


    #region SubKlasseUserSettings
    /// <summary>Container enhält eine Liste für die Einstellungen des Anwenders</summary>
    public class CL_UserSettings
    {
        #region properties
        
        /// <summary>OBMENO-Navi</summary>
        public string Navi { get; set; }

        /// <summary>OBMENO-Geo</summary>
        public string Geo { get; set; }

        /// <summary>OBMENO-Cad</summary>
        public string Cad { get; set; }

        /// <summary>Aufmassassistent</summary>
        public string AMA { get; set; }

        /// <summary>Planmanager</summary>
        public string Planmanager { get; set; }

        /// <summary>Planmanager3</summary>
        public string Planmanager3 { get; set; }

        /// <summary>OBMENO-Basis</summary>
        public string Basis { get; set; }

        /// <summary>OBMENO-Lokalisierung</summary>
        public string Local { get; set; }

        /// <summary>OBMENO-Konverter</summary>
        public string Konvert { get; set; }

        /// <summary>OBMENO-OfflineVA</summary>
        public string VA { get; set; }

        /// <summary>OBMENO-Bauhelfer</summary>
        public string Bauhelfer { get; set; }

        /// <summary>OBMENO-Cleverle</summary>
        public string Cleverle { get; set; }

        /// <summary>OBMENO-Info</summary>
        public string Info { get; set; }

        /// <summary>OBMENO-Control</summary>
        public string Control { get; set; }

        /// <summary>OBMENO-Pal</summary>
        public string PAL { get; set; }

        /// <summary>OBMENO-Smart</summary>
        public string Smart { get; set; }

        /// <summary>OBMENO-Smart</summary>
        public string Smart64 { get; set; }

        /// <summary>OBMENO-HoBa_Editor</summary>
        public string HoBa_Editor { get; set; }

        /// <summary>OBMENO-VP</summary>
        public string VP { get; set; }

        /// <summary>OBMENO-Tools im Menü aufnehmen => Default = false!</summary>
        public bool Tools { get; set; }

        /// <summary>Sprache der Oberfläche => Default = de -DE</summary>
        public string Language { get; set; }

        /// <summary>prüfen auf LizenzServer => Default = true</summary>
        public bool LizenzServer { get; set; }

        /// <summary>prüfen nach wievielen Tagen verwarnt wird</summary>
        public int DatensicherungsIntervall_Warnung { get; set; }
        #endregion

        #region constructor
        /// <summary>Standartkonstruktor</summary>
        public CL_UserSettings()
        {


            /// OBMENO-Programme, die gestartet werden können
            Navi =      @"C:\Program Files (x86)\OBMENO\OBMENO-Navi\OBMENO-Navi.exe";
            // These are only defaults. XmlSerializer calls this constructor and then overwrites
            // each property found in the file, so elements missing from an older file keep these
            // values.
            Geo =       @"C:\Program Files (x86)\OBMENO\OBMENO-Geo\OBMENO-Geo.exe";
            Cad =       @"C:\Program Files (x86)\OBMENO\OBMENO-CAD\OBMENO-Cad.exe";
            Planmanager= @"C:\Program Files (x86)\OBMENO\3D-Planmanager\3D-Planmanager.exe";
            Planmanager3 = @"C:\Program Files\OBMENO\3D-Planmanager\3D-Planmanager.exe";
            AMA = @"C:\Programme\ISL\BaustellenmanagerV7\isl_AufmassassistentUI.exe";
            Basis =     @"C:\Program Files (x86)\OBMENO\OBMENO-Basis\OBMENO-Basis.exe";
            Local =     @"C:\Program Files (x86)\OBMENO\OBMENO-Lokalisierung\OBMENO-Lokalisierung.exe";
            Konvert =   @"C:\Program Files (x86)\OBMENO\OBMENO-Konverter\OBMENO-Konverter.exe";
            VA = @"C:\Program Files (x86)\OBMENO\OBMENO-VA\OBMENO VA.exe";
            Bauhelfer = @"C:\Program Files (x86)\OBMENO\OBMENO-Bauhelfer\OBMENO-Bauhelfer.exe";
            Cleverle = @"C:\Program Files\WindowsApps\6eeae1fd-aa1b-4aad-a077-ece61547aa0f_1.1.3.18_x64__28pa8phpt37k8\Cleverle.exe";

            // Info and Control start with no path.
            Info = string.Empty;
            Control = string.Empty;
            PAL =  @"C:\Program Files (x86)\OBMENO\OBMENO-PALManager\OBMENO-PALManager.exe";
            Smart =  @"C:\Program Files (x86)\OBMENO-SMART\Smart.exe";
            Smart64 = @"C:\Program Files\OBMENO-SMART\Smart.exe";
            HoBa_Editor =   @"C:\Program Files (x86)\OBMENO\OBMENO-HBA\OBMENO-HBA.exe";
            VP =        @"C:\Program Files(x86)\OBMENO\OBMENO-VP\OBMENO-VP.exe";

            Tools = false;

            /// Sprache der Oberfläche
            Language = @"de -DE";

            /// prüfen auf LizenzServer mit gültig=true
            LizenzServer = true;

            /// prüfen nach wievielen Tagen verwarnt wird
            DatensicherungsIntervall_Warnung = 7;

        }
        #endregion
    }
    #endregion
}
