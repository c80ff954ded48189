/*
 * Declares a right region select handler that receives the sender and the selected Rectangle.
 */
using System.Drawing;

namespace TelvaZo.Config
{
    public delegate void RightRegionSelectEventHandler(object sender, Rectangle SelectedRect);
}
