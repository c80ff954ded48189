/*
 * Tells whether a rectangle overlaps the working area of at least one attached screen.
 */
namespace BOSConfig.Helpers;

using System.Drawing;
using System.Windows.Forms;

public static class FromPosition
{
    public static bool IsVisibleOnAnyScreen(Rectangle rect)
    {
        foreach (var screen in Screen.AllScreens)
        {
            // Any overlap counts.
            if (screen.WorkingArea.IntersectsWith(rect)) return true;
        }

        return false;
    }
}
