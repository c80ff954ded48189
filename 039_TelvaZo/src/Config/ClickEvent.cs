/*
 * Declares a click handler that receives the sender and the clicked Point.
 */
using System.Drawing;

namespace TelvaZo.Config
{
    public delegate void ClickEventHandler(object sender, Point ClickedPoint);
}
