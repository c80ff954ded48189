using System;
using System.Collections.Generic;
using BOSCommon.Client.Data;

namespace BOSConfig.Helpers
{
    /// <summary>The configurator's settings (BOSConfigSettings.bin): the server profiles and the last one used.</summary>
    [Serializable]
    public class ConfigSettings
    {
        public List<ConnectionProfile> Profiles { get; set; } = new List<ConnectionProfile>();

        /// <summary>Name of the profile last connected to.</summary>
        public string LastProfile { get; set; }
    }
}
