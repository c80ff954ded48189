/*
 * Contracts that let a control bind to a theme object, function, panel or value reference, each
 * with optional text. Host is marked JsonIgnore on the object and function contracts.
 */
using System.Text.Json.Serialization;

using BOSCommon.Node.Common;
using TelvaZo.References;

using BOSCommon.References;

namespace TelvaZo.Common
{
    public interface IObjectControl
    {
        [JsonIgnore]
        NodeHost? Host { get; set; }
        ThemeObjectReference CMObject { get; set; }
        string? Text { get; set; }
    }

    public interface IFunctionControl
    {
        [JsonIgnore]
        NodeHost? Host { get; set; }
        ThemeFunctionReference ObjectFunction { get; set; }
        string? Text { get; set; }
    }

    public interface ILinkControl
    {
        ThemePanelReference TargetPanel { get; set; }
        string? Text { get; set; }
    }

    public interface IValueControl
    {
        ThemeValueReference ObjectValue { get; set; }
        string? Text { get; set; }
    }
}
