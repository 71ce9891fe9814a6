/*
 * Round-trips one user settings object through XML in a throwaway temp folder, and checks both the
 * changed values and the untouched defaults.
 */
using System;
using System.IO;
using GalvoNix;
using obmeno.Util;
using Xunit;

namespace OBMENO.Tests
{
    /// <summary>The Pilot's user settings, which its start, program buttons, backup, help and language rest on.</summary>
    public class UserConfigTests
    {
        [Fact]
        public void ChangedSettingsAreSavedAndReadBack()
        {
            string csFolder = Path.Combine(Path.GetTempPath(), "obmeno-userconfig-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csFolder);
            CL_UserConfig clConfig = new CL_UserConfig(Path.Combine(csFolder, "UserConfig.xml"));
            clConfig.Settings.Language = "en-GB";
            clConfig.Settings.Navi = @"D:\OBMENO\OBMENO-Navi.exe";
            clConfig.Wartungsvertrag = true;

            Assert.True(clConfig.SerializeXML());
            // Reads back through the static FullFileName, so the test relies on the constructor
            // having set it from the given path.
            CL_UserConfig clRead = Cl_XmlSerDeser<CL_UserConfig>.DeserializeXMLFile(CL_UserConfig.FullFileName);

            Assert.Equal("en-GB", clRead.Settings.Language);
            Assert.Equal(@"D:\OBMENO\OBMENO-Navi.exe", clRead.Settings.Navi);
            Assert.True(clRead.Wartungsvertrag);
            // Fields left unchanged must come back equal to a fresh CL_UserSettings, and the
            // backup list must come back empty.
            Assert.Equal(new CL_UserSettings().Geo, clRead.Settings.Geo);
            Assert.Empty(clRead.Backups.BackupEntries);
            Directory.Delete(csFolder, true);
        }
    }
}
