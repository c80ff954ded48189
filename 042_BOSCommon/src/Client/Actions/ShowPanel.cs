using System;

namespace BOSCommon.Client.Actions
{
    /// <summary>
    /// Client action: open a theme panel.
    /// </summary>
    [Serializable]
    public class ShowPanel
    {
        /// <summary>Link string of the panel (ThemePanelReference.LinkString).</summary>
        public string PanelPath { get; set; }
    }
}
