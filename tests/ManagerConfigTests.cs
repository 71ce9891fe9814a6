/*
 * Checks that clConfig writes ConfigProperties to its fixed settings file and reads them back, and
 * that content it cannot read yields null.
 */
using System.IO;
using obmeno.Pilot.Manager;
using obmeno.Pilot.Manager.Enumerations;
using obmeno.Pilot.Manager.Types;
using Xunit;

namespace OBMENO.Tests
{
    /// <summary>The manager's settings file, which its start, console and launch rest on.</summary>
    public class ManagerConfigTests
    {
        public ManagerConfigTests()
        {
            // xUnit builds a new instance for each test, so each test first ensures the fixed
            // config folder exists before writing to it.
            Directory.CreateDirectory(clConfig.pathToConfigDirectory);
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            ConfigProperties clWritten = new ConfigProperties { AppRunningMode = AppRunningMode.Debug };
            clWritten.UsernameToStart.Add("obmeno-pilot");
            clWritten.UsernameToStart.Add("support");

            clConfig.Serial_ConfigProperties(clWritten);
            ConfigProperties clRead = clConfig.Deserial_configProperties();

            Assert.Equal(AppRunningMode.Debug, clRead.AppRunningMode);
            Assert.Equal(new[] { "obmeno-pilot", "support" }, clRead.UsernameToStart);
        }

        [Fact]
        public void FileThatDoesNotParseReadsAsNull()
        {
            // Overwrites the real settings file; the test expects Deserial_configProperties to
            // return null for this content instead of throwing.
            File.WriteAllText(clConfig.pathToConfig, "<ConfigProperties><AppRunningMode>Server</AppRunningMode></ConfigProperties>");

            Assert.Null(clConfig.Deserial_configProperties());
        }
    }
}
