using System.Windows.Forms;

namespace UICommon.Controls
{
    /// <summary>A menu item whose icon is named (ImageSvg) instead of embedded.</summary>
    public class ToolStripMenuItemSvg : ToolStripMenuItem
    {
        private string mImageSvg;

        /// <summary>Name of the icon shown (see SvgImages).</summary>
        public string ImageSvg
        {
            get => mImageSvg;
            set
            {
                mImageSvg = value;
                Image = SvgImages.Get(value);
            }
        }
    }
}
