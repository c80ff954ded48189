/*
 * Declares a right region deselect handler that receives the sender and the clicked Point.
 */
using System.Drawing;

namespace TelvaZo.Config
{
    public delegate void RightRegionDeselectEventHandler(object sender, Point ClickedPoint);
}
