/*
 * Declares a right-click handler that receives the sender and the clicked Point.
 */
using System.Drawing;

namespace TelvaZo.Config
{
    public delegate void RightClickEventHandler(object sender, Point ClickedPoint);
}
