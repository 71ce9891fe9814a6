/*
 * Describes one release of a product: its version string, setup file name and whether it is paid,
 * with the version also kept parsed as an OBMENOVersion.
 */
using System;

namespace obmeno.VersionControl
{
    public class ProduktVersion
    {
        #region Property

        private string m_csVersion = string.Empty;
        public string VersionProdukt
        {
            get { return m_csVersion; }
            // Each assignment re-parses the string; a value with fewer than four numeric parts
            // throws after the string is stored, leaving the parsed copy at its old value.
            set 
            { 
                m_csVersion = value;
                m_clVersion = new OBMENOVersion(m_csVersion);
            }
        }

        private string m_csSetupFile = string.Empty;
        public string SetupFile
        {
            get { return m_csSetupFile; }
            set { m_csSetupFile = value; }
        }

        private DateTime m_dtLastChange = DateTime.Now;

        /// <summary>
        /// All zero until VersionProdukt is assigned; it has no public setter, so it only changes
        /// together with the string.
        /// </summary>
        OBMENOVersion m_clVersion = new OBMENOVersion();
        public OBMENOVersion clVersion
        {
            get { return m_clVersion; }
        }

        /// <summary>
        /// NewVersion treats paid entries separately unless SWPV is set.
        /// </summary>
        private bool m_bPayVersion = false;
        public bool PayVersion
        {
            get { return m_bPayVersion; }
            set { m_bPayVersion = value; }
        } 
        #endregion
        /// <summary>
        /// Klont die Produktversion
        /// </summary>
        public ProduktVersion Clone()
        {
            // The version is copied through the property, so the clone's m_clVersion is parsed
            // from it as well.
            ProduktVersion clProduktVersion = new ProduktVersion();
            // The clone gets the time of cloning, not the source's timestamp.
            clProduktVersion.m_dtLastChange = DateTime.Now;
            clProduktVersion.VersionProdukt = this.m_csVersion;
            clProduktVersion.m_csSetupFile = this.m_csSetupFile;
            clProduktVersion.m_bPayVersion = this.m_bPayVersion;
            return clProduktVersion;
        }
        
    }
}
