/*
 * Declares a region select handler that receives the sender and the selected Rectangle.
 */
using System.Drawing;

namespace TelvaZo.Config
{
    public delegate void RegionSelectEventHandler(object sender, Rectangle SelectedRect);
}
