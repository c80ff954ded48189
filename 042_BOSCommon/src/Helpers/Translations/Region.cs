using System;

namespace BOSCommon.Helpers.Translations
{
    /// <summary>
    /// A language as older binary configurations stored it (User.Language); only read on load.
    /// </summary>
    [Serializable]
    public class Region
    {
        /// <summary>English name of the language, e.g. "English".</summary>
        public string DisplayName { get; set; }
    }
}
