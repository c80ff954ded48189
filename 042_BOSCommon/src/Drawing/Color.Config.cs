namespace BOSCommon.Drawing
{
    public partial class Color
    {
        /// <summary>The colour for drawing it on screen (the configurator's swatches).</summary>
        public System.Drawing.Color ToWindowsColor()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
    }
}
