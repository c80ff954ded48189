/*
 * Draws list items itself and prefixes each one with its one-based position.
 */
namespace BOSConfig.Editors.Common.Config.Controls
{
    /// <summary>A list box that shows each item with its number in the list ("1. item").</summary>
    public class IndexedListBox : ListBox
    {
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Used only when DrawMode is OwnerDrawVariable; each row is two pixels taller than the
            // font.
            e.ItemHeight = Font.Height + 2;
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when an empty list is drawn, so only the background and the focus
            // rectangle are painted.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                // An item "Alpha" at index 0 is drawn as "1. Alpha"; selected rows use the
                // highlight text colour over the background from DrawBackground.
                TextRenderer.DrawText(e.Graphics, (e.Index + 1) + ". " + GetItemText(Items[e.Index]), e.Font, e.Bounds,
                    selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }

            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
