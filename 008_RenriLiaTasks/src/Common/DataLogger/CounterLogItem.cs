/*
 * Holds one serializable counter sample with its time, value, delta and running total. ToString
 * prints only the time and Value, so Delta and Total do not appear in that text.
 */
using BOSCommon.Log.Common;
using System;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class CounterLogItem : LogDataBase
    {
        public CounterLogItem()
        {
        }

        public CounterLogItem(DateTime time, double value, double delta, double total)
        {
            Value = value;
            Delta = delta;
            Total = total;
            Time = time;
        }

        public double Value { get; set; }
        public double Delta { get; set; }
        public double Total { get; set; }
        public override string ToString()
        {
            return Time.ToString() + " : " + Value.ToString();
        }


    }
}
