using System;

namespace BOSCommon.Data
{
    /// <summary>A user as clients list it: name, node path and picture.</summary>
    [Serializable]
    public class UserPathInfo
    {
        /// <summary>Name shown for the user.</summary>
        public string DisplayName { get; set; }

        /// <summary>Path of the user's node.</summary>
        public string UserPath { get; set; }

        /// <summary>Web path of the user's picture; null when none.</summary>
        public string Image { get; set; }
    }
}
