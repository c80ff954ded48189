/*
 * Holds one numeric sample with its timestamp; the constructor sets both properties, which stay
 * writable afterwards.
 */
using System;

namespace RenriLia.Tasks
{
    public class LogItemPoco
    {
        public LogItemPoco(System.DateTime time, double value)
        {
            Time = time;
            Value = value;
        }

        public DateTime Time { get; set; }
        public double Value { get; set; }
    }
}
