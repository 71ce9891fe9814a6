/*
 * Holds a four-part version number (main, epic, feature, bugfix), either all zero or parsed from a
 * dotted string.
 */
using System;

namespace obmeno.VersionControl
{
    public class OBMENOVersion
    {
        private int m_nMainVersion = 0;
        private int m_nEpicVersion = 0;
        private int m_nFeatureVersion = 0;
        private int m_nBugfixVersion = 0;

        public OBMENOVersion()
        {

        }
        public OBMENOVersion(string _Version)
        {
            string[] aryVersion = _Version.Split('.');
            m_nMainVersion = int.Parse(aryVersion[0]);
            m_nEpicVersion = int.Parse(aryVersion[1]);
            m_nFeatureVersion = int.Parse(aryVersion[2]);
            m_nBugfixVersion = int.Parse(aryVersion[3]);
        }

        public int MainVersion
        {
            get { return m_nMainVersion; }
            set { m_nMainVersion = value; }
        }
        public int EpicVersion
        {
            get { return m_nEpicVersion; }
            set { m_nEpicVersion = value; }
        }
        public int FeatureVersion
        {
            get { return m_nFeatureVersion; }
            set { m_nFeatureVersion = value; }
        }
        public int BugfixVersion
        {
            get { return m_nBugfixVersion; }
            set { m_nBugfixVersion = value; }
        }

    }

}
