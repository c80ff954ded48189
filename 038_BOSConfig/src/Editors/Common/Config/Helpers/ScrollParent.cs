/*
 * Sends mouse-wheel scrolling from a control to its nearest auto-scrolling ancestor instead of the
 * control itself. FindFirstScrollableParent walks up the parents; ScrollParentIfNeeded marks the
 * wheel event as handled and moves that ancestor's vertical position.
 */
using System.Collections.Frozen;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Common.Config.Helpers;

public static class ScrollParent {
    
    
    public static ScrollableControl? FindFirstScrollableParent(Control control) 
    {
        
        Control? parent = control.Parent;
        while (parent != null) 
        {
            if (parent is ScrollableControl sc && sc.AutoScroll)
                return sc;
            parent = parent.Parent;
        }
        return null;
    }
    
    public static void ScrollParentIfNeeded(this Control control, bool allowGridScroll, MouseEventArgs e) 
    {
        // When the control may scroll itself, the event is left untouched.
        if (allowGridScroll) return;
        if (e is HandledMouseEventArgs handled)
            handled.Handled = true;
        
        var target = FindFirstScrollableParent(control);
        if (target == null) return;
        
        // Wheel up (positive Delta) scrolls up. AutoScrollPosition reads back negative, so it is
        // negated before the step is added. Example: 3 wheel lines give 30 pixels per notch, so at
        // offset 100 a wheel-down moves to 130.
        int pixels = (e.Delta > 0 ? -1 : 1) * SystemInformation.MouseWheelScrollLines * 10;
        target.AutoScrollPosition = new Point(0, -target.AutoScrollPosition.Y + pixels);
    }
}
