using System;

namespace BOSCommon.Data
{
    /// <summary>
    /// Another user as a client lists it (internal mail recipients).
    /// </summary>
    [Serializable]
    public class UserPathInfo
    {
        public string DisplayName { get; set; }
        public string UserPath { get; set; }

        /// <summary>Web path of the user's photo.</summary>
        public string Image { get; set; }
    }
}
