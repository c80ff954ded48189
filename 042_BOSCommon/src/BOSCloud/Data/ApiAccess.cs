using System;

namespace BOSCloud.Data
{
    /// <summary>One user's right to reach a node group through a voice-assistant API.</summary>
    [Serializable]
    public class ApiAccess
    {
        /// <summary>The user's e-mail, lower case.</summary>
        public string EmailNormalized { get; set; }

        /// <summary>Name of the node the user may reach.</summary>
        public string GroupName { get; set; }

        public BOSCloud.ApiType Type { get; set; }
    }
}
