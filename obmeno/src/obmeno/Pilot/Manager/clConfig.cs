/*
 * Fixes the config location on disk and reads or writes ConfigProperties there through the generic
 * XML helper. MainWindow creates the directory before the first write and treats a null result
 * from the read as a failed load.
 */
using obmeno.Pilot.Manager.Types;
using obmeno.Util;

using System.IO;

namespace obmeno.Pilot.Manager
{
    public class clConfig
    {

        public static readonly string pathToConfigDirectory = @"C:\obmeno-pilot-data\OBMENO-PilotManager\config";
        public static readonly string pathToConfig = Path.Combine(pathToConfigDirectory, "App.config");


        public static void Serial_ConfigProperties(ConfigProperties configProperties)
        {
            Cl_XmlSerDeser<ConfigProperties>.SerializeXmlFile(clConfig.pathToConfig, configProperties);
        }

        public static ConfigProperties Deserial_configProperties()
        {
            return Cl_XmlSerDeser<ConfigProperties>.DeserializeXMLFile(clConfig.pathToConfig);
        }

    }

}
