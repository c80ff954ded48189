/*
 * Fits a DataGridView and its container to the grid's content, then resizes the enclosing
 * TabControl so its tallest page fits. ResizeDataGridAndParent leaves filled layouts to scrolling.
 * Otherwise it computes a clamped grid height, derives the container height from it, and writes
 * only the properties that differ, inside Suspend/ResumeLayout. Afterwards FindParentTabControl
 * walks up the parents and ResizeTabControl sets the tab control's height from the lowest visible
 * child on each page.
 */
namespace BOSConfig.Editors.Common.Config.Helpers;

public static class ControlResize
{
    public static void ResizeDataGridAndParent(DataGridView grid, Control gridContainer)
    {
        // A container that fills its parent, or a filling grid whose container sits directly on a
        // TabPage, is sized by docking. Only scrolling is ensured then: any setting other than
        // Both or Vertical becomes Both.
        bool isDocked = gridContainer.Dock == DockStyle.Fill || (grid.Dock == DockStyle.Fill && gridContainer.Parent is TabPage);
        if (isDocked)
        {
            if (grid.ScrollBars != ScrollBars.Both && grid.ScrollBars != ScrollBars.Vertical)
                grid.ScrollBars = ScrollBars.Both;
            return;
        }
        int headerH = grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0;
        int rowsH   = grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible);
        int borderH = 2;
        // Content height is the header plus the visible rows plus 2 for the border. Example: a
        // header of 23 and 10 rows of 22 give 245.
        int gridH = headerH + rowsH + borderH;
        if (gridH < 140) gridH = 140;

        // The height is clamped to 140..480, and content taller than 480 turns on vertical
        // scrolling. E.g. 30 rows of 22 with a header of 23 give 685, so the grid becomes 480 with
        // a vertical bar; a header-only grid gives 25, which is raised to 140.
        int gridTargetH   = gridH > 480 ? 480 : gridH;
        var scrollTarget  = gridH > 480 ? ScrollBars.Vertical : ScrollBars.None;
        // Read before the grid changes, then offset by the grid's height change to match the new layout.
        int groupTargetH  = gridContainer.PreferredSize.Height + (gridTargetH - grid.Height);

        var gridParentPanel = gridContainer.Parent as Panel;
        // Each flag compares a current value with its target, so a repeat call with nothing to
        // change returns before suspending or touching layout.
        bool gridDelta        = grid.Height            != gridTargetH;
        bool scrollDelta      = grid.ScrollBars        != scrollTarget;
        bool containerDelta   = gridContainer.Height   != groupTargetH;
        bool panelDelta = gridParentPanel != null && (
            gridParentPanel.Height != groupTargetH
            || gridParentPanel.MinimumSize.Height != groupTargetH
        );
        bool anyChange = gridDelta || scrollDelta || containerDelta || panelDelta;

        if (!anyChange)
            return;

        grid.SuspendLayout();
        gridContainer.SuspendLayout();
        if (gridDelta)
            grid.Height = gridTargetH;
        if (scrollDelta)
            grid.ScrollBars = scrollTarget;
        if (containerDelta)
            gridContainer.Height = groupTargetH;
        if (gridParentPanel != null && panelDelta)
        {
            gridParentPanel.Height = groupTargetH;
            // The minimum size pins the panel to the container height, with a minimum width of
            // 100.
            gridParentPanel.MinimumSize = new Size(100, groupTargetH);
        }
        grid.ResumeLayout();
        gridContainer.ResumeLayout();
        
        // Runs after layout resumes, so the child Bottom values read by ResizeTabControl reflect
        // the new sizes.
        var tabControl = FindParentTabControl(gridContainer);
        if (tabControl != null)
            ResizeTabControl(tabControl);
    }
    
    /// <summary>
    /// For each page, takes the lowest Bottom among its visible controls, adds the page's top and
    /// bottom padding plus 3, and keeps the tallest page. It then adds MenuHeight plus 3 for the
    /// tab strip. Example: bottom 300 and padding 3+3 give 309; with MenuHeight 20 the control
    /// becomes 332.
    /// </summary>
    private static void ResizeTabControl(TabControl tabControl)
    {
        int tallest = 0;
        foreach (TabPage tab in tabControl.TabPages)
        {
            int tabH = 0;
            foreach (Control c in tab.Controls)
            {
                if (!c.Visible) continue;
                tabH = Math.Max(tabH, c.Bottom);
            }
            tabH += tab.Padding.Top + tab.Padding.Bottom;
            tabH += 3;
            if (tabH > tallest)
                tallest = tabH;
        }
        int strip = SystemInformation.MenuHeight + 3;
        int targetHeight = tallest + strip;
        if (tabControl.Height != targetHeight) {
            tabControl.Height = targetHeight;
        }
    }

    /// <summary>
    /// Returns the nearest TabControl ancestor, or null when there is none.
    /// </summary>
    private static TabControl? FindParentTabControl(Control control)
    {
        var parent = control.Parent;
        while (parent != null)
        {
            if (parent is TabControl tabControl)
                return tabControl;
            parent = parent.Parent;
        }
        return null;
    }
}
