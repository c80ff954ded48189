using UICommon.Controls;

namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>A tool bar drop-down button whose icon is named (ImageSvg) instead of embedded.</summary>
    public class ToolStripDropDownButtonSvg : ToolStripDropDownButton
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
