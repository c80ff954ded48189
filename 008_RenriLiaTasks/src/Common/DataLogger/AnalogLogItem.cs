/*
 * Holds one serializable analog sample, a time and a double value, and prints it as "time : value"
 * using current-culture formatting.
 */
using BOSCommon.Log.Common;
using System;

namespace RenriLia.Tasks.Common.DataLogger
{
    [Serializable]
    public class AnalogLogItem : LogDataBase
    {
        public AnalogLogItem()
        {
        }

        public AnalogLogItem(DateTime time, double value)
        {
            Value = value;
            Time = time;
        }

        public double Value { get; set; }
        public override string ToString()
        {
            return Time.ToString() + " : " + Value.ToString();
        }
    }
}
