using UICommon.Controls;

namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>A tool bar drop-down button whose icon is named (ImageSvg, see SvgImages) instead of embedded.</summary>
    public class ToolStripDropDownButtonSvg : ToolStripDropDownButton
    {
        private string mImageSvg;

        public string ImageSvg
        {
            get => mImageSvg;
            set => Image = SvgImages.Get(mImageSvg = value);
        }
    }
}
