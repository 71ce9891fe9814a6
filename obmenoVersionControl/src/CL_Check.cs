/*
 * Decides whether a newer version of a product is available. The version list it checks is an XML
 * file in a local data folder, refreshed from an FTP server when it is missing or older than seven
 * days. NewVersion first calls CheckDownload, which makes sure the folder exists, downloads a
 * server copy, deserializes it and saves it as the local file. NewVersion then reads the local
 * file itself and compares the given version string against the entries of the product with the
 * matching name.
 */
using System;
using System.Collections.Generic;
using obmeno.Util;
using System.IO;

namespace obmeno.VersionControl
{
    public static class CL_Check
    {
        /// <summary>
        /// Prüfen ob aktuelle Version auch die neuste ist. nur für kostenlose Produkte!!
        /// </summary>
        /// <param name="_Produkt">aus welchem Produkt prüfen</param>
        /// <param name="csToCheckVersion">Version zum prüfen</param>
        public static bool NewVersion (Produkt _Produkt, string csToCheckVersion, bool SWPV)
        {

            // Runs the refresh first so the local file is current; the returned object is only
            // used for its path, because the file is read again below.
            VersionControl_XML clVC = CheckDownload();
            //Pruefen ob Datei da ist
            if (File.Exists(clVC.FullFileNameLokal) == true)
            {
                
                // DeserializeXML returns a new object instead of filling clVC, so the result has
                // to be assigned.
                clVC = clVC.DeserializeXML(clVC.FullFileNameLokal);
                foreach (Produkt clProd in clVC.ListProdukts)
                {
                    // Only the name is used from _Produkt, compared case-insensitively; if several
                    // products match, each is checked in turn until one returns.
                    if (_Produkt.Name.ToLower() == clProd.Name.ToLower())
                    {                        
                        // bUpdate holds the result of the latest comparison, and nMainVersion
                        // holds the highest major number among considered entries (-1 before the
                        // first).
                        bool bUpdate = false;
                        int nMainVersion = -1;
                        // Records whether the latest considered entry is paid; it starts true so
                        // that, without SWPV, a product with no free entries gives no answer.
                        bool bPayVersion = true;                        
                        foreach (ProduktVersion clProduktVersion in clProd.ListVersions)
                        {
                            // System.Version accepts two to four numeric parts and throws on
                            // anything else; the current version is parsed again for each entry.
                            Version clVersionCurrent = new Version(csToCheckVersion);
                            Version clVersionToCheck = new Version(clProduktVersion.VersionProdukt);

                            //Bezahlversion muss extra behandelt werden.
                            //Hier darf die aller letzte Beta-Version nicht genommen werden.
                            if (clProduktVersion.PayVersion == false || SWPV == true)
                            {
                                // Skips entries whose major is below one already considered, so an
                                // older major listed later cannot override the newest.
                                if (nMainVersion > clVersionToCheck.Major)
                                {
                                    continue;
                                }
                                bPayVersion = clProduktVersion.PayVersion;

                                nMainVersion = clVersionToCheck.Major;
                                // Negative when the current version is lower than the entry, which
                                // means an update exists.
                                int nCompare = clVersionCurrent.CompareTo(clVersionToCheck);
                                if (nCompare < 0)
                                {
                                    bUpdate = true;
                                }
                                else
                                {
                                    bUpdate = false;
                                }
                            }
                            else
                            {
                                // Without SWPV, a paid entry counts only when its major equals the
                                // current major, and it then ends the whole check at once,
                                // ignoring later entries.
                                if (clVersionCurrent.Major == clVersionToCheck.Major)
                                {
                                    int nCompare = clVersionCurrent.CompareTo(clVersionToCheck);
                                    if (nCompare < 0)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                           
                            
                        }
                        //bei einer Bezahlversion immer false (nur im Beta-Test nicht!)
                        if (bPayVersion == false || SWPV == true)
                            return bUpdate;
                    }

                }

            }
            // Reached when the local file is missing, no name matches, or the matching products
            // had only paid entries and SWPV was false.
            return false;
        }

        /// <summary>
        /// Prüft ob Existiert die Lokale Datei,
        /// wenn nicht oder zu alt die Datei
        /// vom Server holen
        /// </summary>
        public static VersionControl_XML CheckDownload()
        {
            // The folder has to exist before the download and the save write into it.
            CheckFolderStructur();

            // Starts with an empty product list; when no refresh happens this empty object is
            // returned, carrying only the shared static paths.
            VersionControl_XML clVC = new VersionControl_XML();
            try
            {
                FileInfo clFi = new FileInfo(clVC.FullFileNameLokal);
                // A missing file reports a very early write time, so it lands here too. Example: a
                // file written ten days ago is refreshed, while one written three days ago is kept
                // and nothing is downloaded.
                if (clFi.LastWriteTime < System.DateTime.Now.AddDays(-7))
                {
                    try
                    {
                        // The download goes to the separate server-copy path, and only after it
                        // deserializes does SaveXmlLokal overwrite the local file, which resets
                        // its write time and thus the seven-day window. On failure the old file
                        // stays and the next call retries.
                        clVC.Download_XML_From_FTP();
                        clVC = clVC.DeserializeXML(clVC.FullFileNameServer);
                        clVC.SaveXmlLokal();
                        Logger.writeToLogFile("VersionControl: Download OK");
                    }
                    catch (Exception)
                    {
                        Logger.writeToLogFile("VersionControl: Download fail");
                    }
                }
            }
            catch (Exception)
            {
                // Reached only when reading the local file's information throws; the same download
                // sequence is then tried.
                Logger.writeToLogFile("VersionControl: FileNotFound");
                try
                {
                    clVC.Download_XML_From_FTP();
                    clVC = clVC.DeserializeXML(clVC.FullFileNameServer);
                    clVC.SaveXmlLokal();
                    Logger.writeToLogFile("VersionControl: Download OK");
                }
                catch (Exception)
                {
                    Logger.writeToLogFile("VersionControl: Download fail");
                }

            }
            // Guards against a null deserialization result so callers always get an object.
            return clVC ?? new VersionControl_XML();

            
        }

        /// <summary>
        /// Prüft die Ordnerstruktur im Daten-
        /// Pfad und legt sie an falls nicht 
        /// da
        /// </summary>
        public static void CheckFolderStructur()
        {
            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists
                (@"C:\obmeno-pilot-data\OBMENO-VersionControl\"))
            {
                // This is the folder that both file paths in VersionControl_XML point into.
                System.IO.Directory.CreateDirectory
                (@"C:\obmeno-pilot-data\OBMENO-VersionControl\");
            }
        }

        /// <summary>
        /// Splits a dotted version into integers, e.g. "1.2.3" gives [1, 2, 3]; int.Parse throws on
        /// any empty or non-numeric part, including an empty input.
        /// </summary>
        private static List<int> SplitVersion(string _Version)
        {
            string[] aryFileName = _Version.Split('.');

            List<int> liVersion= new List<int>();

            foreach (string cs in aryFileName)
            {
                liVersion.Add(int.Parse(cs));
            }
            return liVersion;
        }
    }
}
