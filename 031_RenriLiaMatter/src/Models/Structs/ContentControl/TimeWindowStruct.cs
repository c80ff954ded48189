/*
 * Describes a weekly time window: an optional index, a set of weekdays as a DayOfWeekBitmap and a
 * list of TimePeriodStruct spans. SetAttribute routes each numeric id from the private AttributeId
 * enum to its property. For the spans, it builds one TimePeriodStruct from each object in an
 * incoming JSON array.
 */
using RenriLia.Matter.Models.Bitmaps.ContentControl;
using RenriLia.Matter.Models.Enums.ContentControl;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentControl
{
    [Serializable]
    public class TimeWindowStruct : StructBase
    {
        private enum AttributeId : uint
        {
            TimeWindowIndex = 0,
            DayOfWeek = 1,
            TimePeriod = 2
        }

        /// <summary>
        /// This is null until an index is set. Once SetAttribute sets it, it is never null again,
        /// because Convert.ToUInt16 turns a null value into 0.
        /// </summary>
        private UInt16? timeWindowIndex = null; ///<remarks>uint16</remarks>
        private DayOfWeekBitmap dayOfWeek;
        private List<TimePeriodStruct> timePeriod = new List<TimePeriodStruct>();

        public TimeWindowStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public TimeWindowStruct() { }
        public TimeWindowStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public UInt16? TimeWindowIndex
        {
            get { return timeWindowIndex; }
            set { timeWindowIndex = value; this.OnPropertyChanged(nameof(TimeWindowIndex)); }
        }

        public DayOfWeekBitmap DayOfWeek
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; this.OnPropertyChanged(nameof(DayOfWeek)); }
        }

        public List<TimePeriodStruct> TimePeriod
        {
            get { return timePeriod; }
            set { timePeriod = value; this.OnPropertyChanged(nameof(TimePeriod)); }
        }

        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.TimeWindowIndex:
                    TimeWindowIndex = Convert.ToUInt16(value);
                    break;
                case AttributeId.DayOfWeek:
                    // The weekday set arrives as a number and is narrowed to a byte before the
                    // bitmap cast, so a value above 255 throws OverflowException.
                    DayOfWeek = (DayOfWeekBitmap)Convert.ToByte(value);
                    break;
                case AttributeId.TimePeriod:
                    // A null value iterates an empty array, and any element that is not a JObject
                    // throws InvalidCastException. New spans are appended to the current list, so
                    // a second TimePeriod attribute adds to the earlier ones instead of replacing
                    // them.
                    foreach (var jToken in (JArray)value ?? new JArray())
                    {
                        var timePeriodObject = (JObject)jToken;

                        TimePeriodStruct item = new TimePeriodStruct(timePeriodObject);
                        TimePeriod.Add(item);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
