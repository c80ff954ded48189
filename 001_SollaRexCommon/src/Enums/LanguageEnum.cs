/*
 * Lists supported languages, each with a language tag in its Description. SettingValues in
 * Setting.cs turns one into its "lang" string via EnumHelper.GetEnumDescription.
 */
using System.ComponentModel;

namespace SollaRex.Common.Enums
{
    public enum LanguageEnum
    {
        [Description("en")]
        English,
        [Description("da")]
        Danish,
        [Description("nl")]
        Dutch,
        [Description("fr")]
        French,
        [Description("de")]
        German,
        [Description("hi")]
        Hindi,
        [Description("id")]
        Indonesian,
        [Description("it")]
        Italian,
        [Description("ja")]
        Japanese,
        [Description("ko")]
        Korean,
        [Description("no")]
        Norwegian,
        /// <summary>
        /// Portuguese maps to the regional tag pt-BR rather than plain pt.
        /// </summary>
        [Description("pt-BR")]
        Portuguese,
        [Description("es")]
        Spanish,
        [Description("sv")]
        Swedish,
        [Description("th")]
        Thai,
        /// <summary>
        /// Likewise, Chinese carries the region-qualified tag zh-TW.
        /// </summary>
        [Description("zh-TW")]
        Chinese
    }
}
