/*
 * Two serializable data holders: Vacation, a named span from StartTime to EndTime set through its
 * constructor, and WorkingDays, which holds one flag per weekday.
 */
using BOSCommon.Object;
using System;
using BOSCommon;
using BOSCommon.ValueTypes;
using BOSCommon.Object.Attributes;
using BOSCommon.Client.Actions;

namespace DorroFen.TimeUtilities
{
    [Serializable()]
    public class Vacation
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Name { get; set; }

        public Vacation(DateTime startTime, DateTime endTime, string name)
        {
            StartTime = startTime;
            EndTime = endTime;
            Name = name;
        }
    }

    [Serializable()]
    public class WorkingDays
    {
        /// <summary>
        /// Defaults to Monday through Friday as working days, with Saturday and Sunday off.
        /// </summary>
        public WorkingDays()
        {
            Monday = true;
            Tuesday = true;
            Wednesday = true;
            Thursday = true;
            Friday = true;
            Saturday = false;
            Sunday = false;
        }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
    }  

}
