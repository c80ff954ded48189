/*
 * Request model for an on-with-timed-off request, holding a control bitmap and two unsigned 16-bit
 * times, OnTime and OffWaitTime, each from 0 to 65535.
 */
using RenriLia.Matter.Models.Bitmaps.OnOff;

namespace RenriLia.Matter.Models.Commands.OnOff.Request
{
    public class OnWithTimedOffCommand
    {
        public OnWithTimedOffCommand(OnOffControlBitmap onOffControl, ushort onTime, ushort offWaitTime)
        {
            OnOffControl = onOffControl;
            OnTime = onTime;
            OffWaitTime = offWaitTime;
        }
        public OnOffControlBitmap OnOffControl { get; set; }
        public ushort OnTime { get; set; }
        public ushort OffWaitTime { get; set; }
    }
}
