using System;

namespace BOSCommon.Drawing
{
    /// <summary>The font of a theme control's text: family name and size in points.</summary>
    [Serializable]
    public class Font
    {
        public string Name { get; set; }

        public float Size { get; set; }
    }
}
