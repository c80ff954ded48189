/*
 * Holds a counter's last recorded time, running total and numeric ID as public fields.
 */
using System;

namespace RenriLia.Tasks.Common.DataLogger
{
    public class LastCounterEntry
    {
        public DateTime Time;
        public double Total;
        public long ID;
    }
}
