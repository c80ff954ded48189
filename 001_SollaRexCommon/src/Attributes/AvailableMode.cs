using System.Collections.Generic;
using BOSCommon.Helpers;
using Newtonsoft.Json;
using SollaRex.Common.Enums;

namespace SollaRex.Common.Attributes
{
    /// <summary>A mode of a Modes trait (availableModes): its name, names per language and settings.</summary>
    public class AvailableMode
    {
        /// <summary>The mode named in one language, with no settings yet.</summary>
        public AvailableMode(string name, bool ordered, LanguageEnum language)
        {
            Name = name;
            Ordered = ordered;
            NameValues = new List<NameValue> { new NameValue(language) { NameSynonym = { name } } };
            Settings = new List<Setting>();
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("name_values")]
        public List<NameValue> NameValues { get; set; }

        [JsonProperty("settings")]
        public List<Setting> Settings { get; set; }

        [JsonProperty("ordered")]
        public bool Ordered { get; set; }

        /// <summary>Adds a setting whose name is also its one synonym in the language.</summary>
        public void AddSetting(string settingName, LanguageEnum language)
        {
            var setting = new Setting(settingName);
            var values = new SettingValues(language);
            values.SettingSynonym.Add(settingName);
            setting.SettingValues.Add(values);
            Settings.Add(setting);
        }
    }
}
