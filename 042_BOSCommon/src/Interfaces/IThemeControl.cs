using System.Text.Json.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Node.Common;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The settings of one control of a visualization theme (TelvaZo's ControlBase and its
    /// controls); a control template holds one. Its members come with the theme's part.
    /// </summary>
    public interface IThemeControl
    {
        /// <summary>
        /// The client-side type that draws the control.
        /// </summary>
        string UIControlType { get; }

        /// <summary>
        /// Position in the panel's tree: "0" for the panel, then the holder's ID plus the index.
        /// </summary>
        string ID { get; set; }

        string Name { get; set; }

        Point Location { get; set; }

        Size Size { get; set; }

        /// <summary>
        /// The control holding this one; null at the top.
        /// </summary>
        IThemeControl Holder { get; }

        /// <summary>
        /// The node the control belongs to; not serialized, so it is set again after loading.
        /// </summary>
        [JsonIgnore]
        NodeHost Host { get; set; }

        /// <summary>
        /// Takes the style of the value's template when the control follows it.
        /// </summary>
        void UpdateTemplate();

        void ResetStyle();
    }
}
