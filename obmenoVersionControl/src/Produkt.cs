/*
 * Pairs a product name with its list of versions as stored in the version-control XML.
 */
using System.Collections.Generic;

namespace obmeno.VersionControl
{
    public class Produkt
    {
        private string m_csName = string.Empty;
        /// <summary>
        /// Never null unless replaced through the setter; NewVersion reads the entries in list
        /// order, so order matters.
        /// </summary>
        private List<ProduktVersion> m_liVersion = new List<ProduktVersion>();

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public List<ProduktVersion> ListVersions
        {
            get { return m_liVersion; }
            set { m_liVersion = value; }
        }
    }
}
