using System.Collections.Generic;
using System.Drawing;

namespace UICommon.Controls
{
    /// <summary>
    /// The icons the ToolStrip*Svg controls name (ImageSvg = "Add", "Delete", ...). They ship as
    /// blank placeholders: every name gets the same empty 16x16 image.
    /// </summary>
    public static class SvgImages
    {
        private static readonly Dictionary<string, Image> mImages = new Dictionary<string, Image>();

        /// <summary>The (placeholder) image of the icon name; null for no name.</summary>
        public static Image Get(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            lock (mImages)
            {
                if (!mImages.TryGetValue(name, out Image image))
                {
                    image = new Bitmap(16, 16);
                    mImages[name] = image;
                }

                return image;
            }
        }
    }
}
