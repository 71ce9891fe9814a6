/*
 * Holds the settings saved as XML: the startup mode and the account names allowed to launch the
 * pilot. A new instance has Default mode and an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using obmeno.Pilot.Manager.Enumerations;

namespace obmeno.Pilot.Manager.Types
{
    public class ConfigProperties
    {

        [XmlElement]
        public AppRunningMode AppRunningMode { get;set; }

        [XmlElement]
        public List<string> UsernameToStart { get; set; }

        public ConfigProperties()
        {
            this.AppRunningMode = AppRunningMode.Default;
            UsernameToStart = new List<string>();
        }
    }
}
