using System;
using System.Collections.Generic;
using BOSCommon.References;

namespace BOSCommon.Data
{
    /// <summary>
    /// One node of a theme as a client gets it: the theme, its menus and panels (those the user may
    /// see) with their children. Only the theme's own entry carries the whole panel object.
    /// </summary>
    [Serializable]
    public class ThemeNodeHostWeb
    {
        public string Path { get; set; }

        /// <summary>
        /// Type string of the node ("TelvaZo.Nodes.PanelNode, TelvaZo").
        /// </summary>
        public string NodeObjectType { get; set; }

        public ImageReference Image { get; set; }

        /// <summary>
        /// Display text, wrapped for translation by the client.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The panel (for the theme) or the node itself (a program start button); null otherwise.
        /// </summary>
        public object ThemeObject { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// Shown to administrators only.
        /// </summary>
        public bool Admin { get; set; }

        public List<ThemeNodeHostWeb> Nodes { get; set; } = new List<ThemeNodeHostWeb>();
    }
}
