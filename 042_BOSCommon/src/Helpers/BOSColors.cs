using BOSCommon.Drawing;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Fixed text colors that controls start with (a clock's hands, a calendar). Each call returns a
    /// new Color, so a control may change its own.
    /// </summary>
    public static class BOSColors
    {
        /// <summary>Dark grey text on a light background.</summary>
        public static Color TextDark => Color.FromArgb(255, 64, 64, 64);

        /// <summary>White text on a dark background.</summary>
        public static Color TextBright => Color.FromArgb(255, 255, 255, 255);

        /// <summary>Orange for a selected or highlighted text.</summary>
        public static Color TextSelected => Color.FromArgb(255, 255, 140, 0);
    }
}
