namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>A drop-down menu for long lists (the value templates): no taller than half the screen, scrolling beyond that.</summary>
    public class ScrollableToolStripDropDownMenu : ToolStripDropDownMenu
    {
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            MaximumSize = new Size(0, Screen.FromPoint(Cursor.Position).WorkingArea.Height / 2);
            AutoScroll = true;
            base.OnOpening(e);
        }
    }
}
