/*
 * Represents a span within a day: a start hour and minute and an end hour and minute, each stored
 * as a byte. SetAttribute maps the numeric ids of the private AttributeId enum to the four
 * properties through Convert.ToByte. All four values feed the Summary text, so every setter
 * notifies Summary before its own property. No check holds the fields to clock ranges or puts
 * start before end, so the values are kept as received.
 */
using RenriLia.Matter.Models.Bitmaps.ContentControl;
using RenriLia.Matter.Models.Enums.ContentControl;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System;

namespace RenriLia.Matter.Models.Structs.ContentControl
{
    [Serializable]
    public class TimePeriodStruct : StructBase
    {
        private enum AttributeId : uint
        {
            StartHour = 0,
            StartMinute = 1,
            EndHour = 2,
            EndMinute = 3
        }

        /// <summary>
        /// The fields default to 0, so a struct built without any attributes summarises as 00:00 -
        /// 00:00.
        /// </summary>
        byte startHour;
        byte startMinute;
        byte endHour;
        byte endMinute;

        public TimePeriodStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public TimePeriodStruct() { }
        public TimePeriodStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region BOSctrl Internal Logic

        /// <summary>
        /// Each part is padded to two digits, so start 8:05 and end 17:30 become "08:05 - 17:30". A
        /// value such as 123 prints as is, because D2 only sets a minimum width.
        /// </summary>
        protected override string Summary => $"{StartHour:D2}:{StartMinute:D2} - {EndHour:D2}:{EndMinute:D2}";
        
        #endregion BOSctrl Internal Logic

        #region Matter Variables

        /// <summary>
        /// The StartHour field SHALL indicate the hour expressed in 24 hour format (0 = 24 hour).
        /// </summary>
        [NodeSetting(DisplayName = "Start Hour", ReadOnly = true)]
        public byte StartHour
        {
            get { return startHour; }
            set { startHour = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(StartHour)); }
        }

        /// <summary>
        /// The StartMinute field SHALL indicate the minute of the hour.
        /// </summary>
        [NodeSetting(DisplayName = "Start Minute", ReadOnly = true)]
        public byte StartMinute
        {
            get { return startMinute; }
            set { startMinute = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(StartMinute)); }
        }

        /// <summary>
        /// The EndHour field SHALL indicate the hour expressed in 24 hour format (0 = 24 hour).
        /// </summary>
        [NodeSetting(DisplayName = "End Hour", ReadOnly = true)]
        public byte EndHour
        {
            get { return endHour; }
            set { endHour = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(EndHour)); }
        }

        /// <summary>
        /// The EndMinute field SHALL indicate the minute of the hour.
        /// </summary>
        [NodeSetting(DisplayName = "End Minute", ReadOnly = true)]
        public byte EndMinute
        {
            get { return endMinute; }
            set { endMinute = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(EndMinute)); }
        }        
        
        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            // Ids other than 0 to 3 fall into the default branch and are ignored.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.StartHour:
                    // Convert.ToByte returns 0 for null and throws OverflowException for values
                    // outside 0 to 255, for example 300.
                    StartHour = Convert.ToByte(value);
                    break;
                case AttributeId.StartMinute:
                    StartMinute = Convert.ToByte(value);
                    break;
                case AttributeId.EndHour:
                    EndHour = Convert.ToByte(value);
                    break;
                case AttributeId.EndMinute:
                    EndMinute = Convert.ToByte(value);
                    break;
                default:
                    break;
            }
        }
    }
}
