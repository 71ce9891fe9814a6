/*
 * Tests CL_Check.NewVersion, which compares an installed version with a version list kept on disk
 * and fetches that list from an FTP server when it is missing or stale. VersionCheckRulesTests
 * writes a fresh local list so only the comparison rules run. VersionServerTests shares one
 * FtpServer fixture for fetching, publishing and failed downloads, and VersionListEntryTests
 * covers single entries.
 */
using System;
using System.IO;
using obmeno.VersionControl;
using Xunit;

namespace OBMENO.Tests
{
    /// <summary>The update check against a local version list that is fresh, so no download is tried.</summary>
    public class VersionCheckRulesTests
    {
        internal static ProduktVersion V(string csVersion, bool bPay = false)
        {
            return new ProduktVersion { VersionProdukt = csVersion, SetupFile = "Setup_" + csVersion, PayVersion = bPay };
        }

        /// <summary>Writes the local list with one product, as it is after a download.</summary>
        internal static string WriteLocalList(params ProduktVersion[] aryVersions)
        {
            CL_Check.CheckFolderStructur();
            VersionControl_XML clVC = new VersionControl_XML();
            Produkt clProdukt = new Produkt { Name = "OBMENO-Navi" };
            clProdukt.ListVersions.AddRange(aryVersions);
            clVC.ListProdukts.Add(clProdukt);
            clVC.SaveXmlLokal();
            return clVC.FullFileNameLokal;
        }

        private static bool Check(string csProdukt, string csVersion, bool bSWPV = false)
        {
            return CL_Check.NewVersion(new Produkt { Name = csProdukt }, csVersion, bSWPV);
        }

        [Fact]
        public void FreeVersionsReportOnlyANewerOne()
        {
            WriteLocalList(V("1.0.0.1"), V("2.0.0.1"));

            Assert.True(Check("OBMENO-Navi", "1.0.0.1"));
            Assert.False(Check("OBMENO-Navi", "2.0.0.1"));
            Assert.True(Check("obmeno-NAVI", "1.0.0.1"));
            Assert.False(Check("OBMENO-Geo", "1.0.0.1"));
        }

        [Fact]
        public void PaidVersionCountsOnlyWithSWPVOrInTheSameMajor()
        {
            WriteLocalList(V("1.0.0.1"), V("2.0.0.1", true));
            Assert.False(Check("OBMENO-Navi", "1.0.0.1"));
            Assert.True(Check("OBMENO-Navi", "1.0.0.1", true));

            WriteLocalList(V("1.0.0.1"), V("1.0.0.5", true));
            Assert.True(Check("OBMENO-Navi", "1.0.0.1"));
        }

        [Fact]
        public void EntryWithALowerMajorIsSkipped()
        {
            WriteLocalList(V("2.0.0.5"), V("1.0.0.0"));

            Assert.True(Check("OBMENO-Navi", "2.0.0.1"));
        }

        [Fact]
        public void NoListFileAndNoServerGivesFalse()
        {
            VersionControl_XML clVC = new VersionControl_XML();
            // This class has no FTP fixture, so with both files gone the fetch cannot succeed, and
            // no local list may be left behind.
            File.Delete(clVC.FullFileNameLokal);
            File.Delete(clVC.FullFileNameServer);

            Assert.False(Check("OBMENO-Navi", "1.0.0.1"));
            Assert.False(File.Exists(clVC.FullFileNameLokal));
        }
    }

    /// <summary>Publishing the list and fetching it from the FTP server.</summary>
    public class VersionServerTests : IClassFixture<FtpServer>
    {
        private readonly FtpServer m_Server;
        private readonly VersionControl_XML m_clPaths = new VersionControl_XML();

        public VersionServerTests(FtpServer clServer)
        {
            m_Server = clServer;
            // Removes any downloaded copy left by an earlier test, since the files outlive each
            // test instance.
            File.Delete(m_clPaths.FullFileNameServer);
        }

        private string ServerList => Path.Combine(m_Server.Root, "OBMENO-VersionControl.xml");

        private void PutSampleListOnServer()
        {
            VersionControl_XML clVC = new VersionControl_XML();
            clVC.CreateMusterDaten();
            Assert.True(clVC.SerializeXML(ServerList));
        }

        /// <summary>Writes an old local list, last changed eight days ago.</summary>
        private string WriteStaleLocalList()
        {
            string csLokal = VersionCheckRulesTests.WriteLocalList(VersionCheckRulesTests.V("1.0.0.1"), VersionCheckRulesTests.V("3.0.0.0"));
            // Eight days back makes the list stale, so the next check tries to download a new one.
            File.SetLastWriteTime(csLokal, DateTime.Now.AddDays(-8));
            return csLokal;
        }

        [Fact]
        public void MissingLocalListIsFetchedForTheCheck()
        {
            PutSampleListOnServer();
            File.Delete(m_clPaths.FullFileNameLokal);

            Assert.True(CL_Check.NewVersion(new Produkt { Name = "OBMENO-Navi" }, "1.0.0.1", false));
            // The sample data holds two products, so two entries show the local file is now the
            // server's copy.
            Assert.Equal(2, m_clPaths.DeserializeXML(m_clPaths.FullFileNameLokal).ListProdukts.Count);
        }

        [Fact]
        public void PublishedListArrivesOnTheServer()
        {
            CL_Check.CheckFolderStructur();
            VersionControl_XML clVC = new VersionControl_XML();
            clVC.CreateMusterDaten();
            clVC.SaveXmlLokal();
            // Despite the name, the test expects this to upload the local list unchanged into the
            // served folder.
            clVC.Upload_XML_From_FTP();

            Assert.Equal(File.ReadAllText(clVC.FullFileNameLokal), File.ReadAllText(ServerList));
            VersionControl_XML clOnServer = clVC.DeserializeXML(ServerList);
            Assert.Equal(new[] { "OBMENO-Navi", "OBMENO-Geo" }, clOnServer.ListProdukts.ConvertAll(p => p.Name));
            Assert.Equal("2.0.0.1", clOnServer.ListProdukts[1].ListVersions[1].VersionProdukt);
        }

        [Fact]
        public void StaleLocalListIsReplacedFromTheServer()
        {
            PutSampleListOnServer();
            string csLokal = WriteStaleLocalList();

            Assert.False(CL_Check.NewVersion(new Produkt { Name = "OBMENO-Navi" }, "2.0.0.1", false));
            Assert.Equal(File.ReadAllText(ServerList), File.ReadAllText(csLokal));
        }

        [Fact]
        public void BrokenDownloadKeepsTheOldList()
        {
            File.WriteAllText(ServerList, "<VersionControl_XML><ListProdukts>");
            string csLokal = WriteStaleLocalList();
            string csOld = File.ReadAllText(csLokal);

            Assert.True(CL_Check.NewVersion(new Produkt { Name = "OBMENO-Navi" }, "2.0.0.1", false));
            Assert.Equal(csOld, File.ReadAllText(csLokal));
        }
    }

    public class VersionListEntryTests
    {
        [Theory]
        [InlineData("john.smith", "joh*.smi**")]
        [InlineData("Al.Smith", "ERR.Smi**")]
        [InlineData("john.Li", "joh*.ERROR")]
        public void UsernameIsStoredMasked(string csName, string csMasked)
        {
            // The expected values keep three characters of each part around the dot and mask the
            // rest with asterisks; a two-letter first part becomes ERR and a two-letter second
            // part becomes ERROR.
            Assert.Equal(csMasked, new Changes { Username = csName }.Username);
        }

        [Fact]
        public void CloneCarriesTheParsedVersion()
        {
            ProduktVersion clOriginal = new ProduktVersion { VersionProdukt = "2.1.3.4", SetupFile = "OBMENO-Navi_Setup_2.1.3.4", PayVersion = true };

            ProduktVersion clClone = clOriginal.Clone();

            Assert.Equal("2.1.3.4", clClone.VersionProdukt);
            Assert.Equal(new[] { 2, 1, 3, 4 }, new[] { clClone.clVersion.MainVersion, clClone.clVersion.EpicVersion, clClone.clVersion.FeatureVersion, clClone.clVersion.BugfixVersion });
            Assert.Equal(clOriginal.SetupFile, clClone.SetupFile);
            Assert.True(clClone.PayVersion);
        }
    }
}
