using System.Windows.Forms;
using UICommon.Controls;

namespace UICommon.Editors
{
    /// <summary>A tool bar button whose icon is named (ImageSvg) instead of embedded.</summary>
    public class ToolStripButtonSvg : ToolStripButton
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
