using SollaRex.Common.Enums;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>
    /// A named device setting with its spoken synonyms, grouped by language.
    /// </summary>
    public class Setting
    {
        public Setting(string settingName)
        {
            SettingName = settingName;
            // Starts empty rather than null so callers can add languages directly and an unfilled
            // setting serializes as an empty array.
            SettingValues = new List<SettingValues>();
        }
        /// <summary>
        /// For example: "Mode:CM1RWP1001L1"
        /// </summary>
        [JsonProperty("setting_name")]
        public string SettingName { get; set; }

        /// <summary>
        /// For example
        /// 		"setting_values" : [
        /// 		{
        ///           "setting_synonym": [
        ///             "full mode"
        ///           ],
        ///           "lang": "en"
        ///         },
        ///         {
        ///           "setting_synonym": [
        ///             "volllanzeige"
        ///           ],
        ///           "lang": "de"
        ///         }
        ///       ]
        /// </summary>
        [JsonProperty("setting_values")]
        public List<SettingValues> SettingValues { get; set; }
    }
    /// <summary>
    /// Synonyms for one setting in a single language.
    /// </summary>
    public class SettingValues
    {
        public SettingValues(LanguageEnum language)
        {
            // Starts empty so synonyms can be appended right after construction.
            SettingSynonym = new List<string>();
            // Stores the language code taken from the enum's Description attribute, e.g.
            // LanguageEnum.German becomes "de", not the member name.
            Language = BOSCommon.Helpers.EnumHelper.GetEnumDescription(language);
        }
        /// <summary>
        /// For example: "full mode"
        /// </summary>
        [JsonProperty("setting_synonym")]
        public List<string> SettingSynonym { get; set; }

        /// <summary>
        /// For example: "en" or "de"
        /// </summary>
        [JsonProperty("lang")]
        public string Language { get; set; }
    }
}
