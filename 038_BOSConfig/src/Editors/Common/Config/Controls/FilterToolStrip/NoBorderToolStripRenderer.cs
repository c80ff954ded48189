namespace BOSConfig.Editors.Common.Config.Controls.FilterToolStrip
{
    /// <summary>Draws a tool strip as the system does, without its border line (the filter strip).</summary>
    public class NoBorderToolStripRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
