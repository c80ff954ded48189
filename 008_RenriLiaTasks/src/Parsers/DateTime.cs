/*
 * Turns incoming text, JSON or XML data into a System.DateTime and exposes that one stored instant
 * as a set of linked node values: Unix and local timestamps, time of day, hour through year, and
 * day of week. Each receive handler picks a string out of the payload, parses it according to the
 * Format setting and passes the result to SetValueFromParser. That method stores the instant,
 * announces every derived value and copies it to ValueReference under ValueLock. Writing any
 * settable component goes through UpdateValuesTo instead, which also runs ExecuteFunction. Only
 * _value is stored; every other value is computed from it when read.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using RenriLia.Tasks.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace RenriLia.Tasks.Parsers
{
  [Serializable]
    [NodeInfo(DisplayName = "DateTime", Icon = "Date.svg", Info = "DateTime parser node.", Catergory = "Parsers", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
    public class DateTime : ReceiverBase, IConvertValues
    {
        /// <summary>
        /// Selects the culture ParseDateTime uses: EU reads the day before the month, US reads the
        /// month before the day, and CUSTOM uses ExactFormat.
        /// </summary>
        public enum DateFormatType
        {
            CUSTOM, //Custom format
            EU,     //European
            US     //American
        }

        /// <summary>
        /// The filter type comes from the default _value, so it is System.DateTime even before any
        /// data has arrived.
        /// </summary>
        public DateTime() => SetRelevantTypeFilter(Value.GetType()); //in all parsers in constructor set proper relevant type filter

        public DateTime(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) => SetRelevantTypeFilter(Value.GetType());//in all parsers in constructor set proper relevant type filter

        #region Private fields
        private System.DateTime _value;
        private DateFormatType _format;
        /// <summary>
        /// Read only when Format is CUSTOM; a null or non-matching pattern makes ParseExact throw,
        /// and the receive handler then logs the error.
        /// </summary>
        private string _exactFormat;
        #endregion

        #region Lifecycle
        protected override void OnCreate()
        {
            base.OnCreate();
            // New nodes default to month-first parsing.
            Format = DateFormatType.US;
        } 
        protected override void OnInit()
        {
            base.OnInit();
            // Restores the persisted Value. The cast is not wrapped in a try block, so a saved
            // object that is not a DateTime lets the exception leave OnInit.
            _value = (System.DateTime) Host.GetSavedValue("Value", new System.DateTime());
        }
        #endregion

        #region Settings
        [NodeSetting(DisplayName = "Date Format", Description = "Format of date.", Category = "\t\tSettings")]
        public DateFormatType Format
        {
            get => _format;
            set
            {
                _format = value;
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Exact Date Format", Description = "For advanced cases, write exact date format we are expecting. e.g. dd/MM/yyyy HH:mm:ss", Category = "\t\tSettings", FilterPropertyName = nameof(Format), FilterPropertyValue = DateFormatType.CUSTOM)]
        public string ExactFormat
        {
            get => _exactFormat;
            set
            {
                _exactFormat = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Value Setting/Reading
        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public System.DateTime Value
        {
            get => _value;
            set
            {
                // UpdateValuesTo stores the value, forces change notices, runs ExecuteFunction and
                // writes ValueReference. The notices below then refresh the derived values even
                // when PropertiesSetterActionEnabled suppressed the forced ones.
                UpdateValuesTo(value);
                OnPropertyChanged(nameof(UnixTime));
                OnPropertyChanged(nameof(LocalTimestamp));
                OnPropertyChanged(nameof(TimeOfDay));
                OnPropertyChanged(nameof(Hour));
                OnPropertyChanged(nameof(Minute));
                OnPropertyChanged(nameof(Second));
                OnPropertyChanged(nameof(DayOfWeek));
                OnPropertyChanged(nameof(Day));
                OnPropertyChanged(nameof(Month));
                OnPropertyChanged(nameof(Year));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Unix Timestamp", Description = "Seconds passed since 1970 in UTC timezone.", Template = "Second", PersistToDatabase = false)]
        public int UnixTime
        {
            // Converts to UTC first, where an Unspecified kind counts as local, then counts
            // seconds from the UTC epoch; the int cast drops any fraction. For example, with the
            // local zone at UTC+2, a Value of 02:00 on the epoch day gives 0.
            get => (int)(Value.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            set
            {
                // FromUnixTimeSeconds yields a UTC offset, and LocalDateTime turns it into local
                // wall-clock time, so reading UnixTime back returns the same number.
                UpdateValuesTo(DateTimeOffset.FromUnixTimeSeconds(value).LocalDateTime);
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Local Timestamp", Description = "Seconds passed since 1970 in local timezone.", Template = "Second")]
        public int LocalTimestamp
        {
            // No time-zone conversion is applied: this is the wall-clock seconds from the epoch to
            // Value as it stands, so exactly one day after the epoch gives 86400.
            get => (int)(Value - new System.DateTime(1970, 1, 1)).TotalSeconds;
            set
            {
                var timeSpanSeconds = TimeSpan.FromSeconds(value);
                // Inverse of the getter: the seconds are added to the epoch with no zone shift.
                UpdateValuesTo(new System.DateTime(1970, 1, 1) + timeSpanSeconds);
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Time Of Day", Description = "Current system's time of day.", PersistToDatabase = false)]
        public TimeOnly TimeOfDay
        {
            get => TimeOnly.FromDateTime(Value);
            set
            {
                // Keeps the date part and replaces only the time, so setting 08:15 gives the same
                // day at 08:15.
                UpdateValuesTo(Value.Date + value.ToTimeSpan());
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Hour", Description = "Current system's hour.", Template = "Hour", PersistToDatabase = false)]
        public int Hour
        {
            get => Value.Hour;
            set
            {
                // Shifts by the difference instead of rebuilding the date, so out-of-range input
                // rolls over. At 10:30, setting 14 adds 4 hours (14:30); setting 25 adds 15 hours
                // and lands at 01:30 the next day.
                var valueDiff = value - Value.Hour;
                UpdateValuesTo(Value.AddHours(valueDiff));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Minute", Description = "Current system's minute.", Template = "Minute", PersistToDatabase = false)]
        public int Minute
        {
            get => Value.Minute;
            set
            {
                // Same difference approach: at minute 50, setting 70 adds 20 minutes and moves
                // into the next hour.
                var valueDiff = value - Value.Minute;
                UpdateValuesTo(Value.AddMinutes(valueDiff));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Second", Description = "Current system's minute.", Template = "Second", PersistToDatabase = false)]
        public int Second
        {
            get => Value.Second;
            set
            {
                var valueDiff = value - Value.Second;
                UpdateValuesTo(Value.AddSeconds(valueDiff));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Day of Week", Description = "Current system's minute.", ReadOnly = true, PersistToDatabase = false)]
        public DayOfWeek DayOfWeek => Value.DayOfWeek;

        [NodeValue(DisplayName = "Day", Description = "Current system's day.", Template = "Day")]
        public int Day
        {
            get => Value.Day;
            set
            {
                // Shifts with AddDays, so on the 15th of a 31-day month, setting 32 adds 17 days
                // and lands on the 1st of the next month.
                var valueDiff = value - Value.Day;
                UpdateValuesTo(Value.AddDays(valueDiff));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Month", Description = "Current system's month.", Template = "Label", PersistToDatabase = false)]
        public int Month
        {
            get => Value.Month;
            set
            {
                // AddMonths clamps the day to the target month's length: on the 31st, moving to a
                // 30-day month gives the 30th. Setting 13 rolls into January of the next year.
                var valueDiff = value - Value.Month;
                UpdateValuesTo(Value.AddMonths(valueDiff));
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Year", Description = "Current system's year.", Template = "Label", PersistToDatabase = false)]
        public int Year
        {
            get => Value.Year;
            set
            {
                // AddYears likewise turns 29 February into the 28th when the target year is not a
                // leap year.
                var valueDiff = value - Value.Year;
                UpdateValuesTo(Value.AddYears(valueDiff));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shared write path for Value and every component setter. _value is set first so the
        /// forced notices and ExecuteFunction already see the new instant. The copy into
        /// ValueReference comes last and is skipped when the reference is null or empty.
        /// </summary>
        private void UpdateValuesTo(System.DateTime newDateTime)
        {
            _value = newDateTime;
            CallValueChangedForAllTimeValues();
            ExecuteFunction();

            if (ValueReference != null && !ValueReference.IsEmpty())
            {
                lock (ValueLock)
                {
                    ValueReference.Value = Value;
                }
            }
        }
        #endregion

        #region Parsing
        /// <summary>
        /// Applies the Regex setting to the raw text and parses only the whole first match. With no
        /// Regex set, or no match, the text is ignored. Failures are logged with the full exception
        /// text.
        /// </summary>
        public override void OnTextDataReceived(string data)
        {
            try
            {
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

                    if (match.Success)
                    {
                        SetValueFromParser(ParseDateTime(match.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.ToString());
            }
        }

        public override void OnJsonDataReceived(JObject responseObject)
        {
            try
            {
                var tokenName = JsonTokenName.ToString();
                // JsonTokenName serves as a Newtonsoft SelectToken path. A missing or null token
                // is turned into an exception so it is logged like a parse error.
                var token = responseObject.SelectToken(tokenName);

                if (token == null || token.Type == JTokenType.Null)
                {
                    throw new InvalidOperationException($"Token '{tokenName}' was not found in received JSON.");
                }

                // The token reaches ParseDateTime as its string form, whatever its JSON type.
                var numStr = token.ToString();

                SetValueFromParser(ParseDateTime(numStr));
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.Message);
            }
        }

        public override void OnXmlDataReceived(JObject responseObject)
        {
            try
            {
                // Same lookup as the JSON handler, but it uses XmlTokenName on the object built
                // from the XML.
                var tokenName = XmlTokenName.ToString();
                var token = responseObject.SelectToken(tokenName);

                if (token == null || token.Type == JTokenType.Null)
                {
                    throw new InvalidOperationException($"Token '{tokenName}' was not found in received XML.");
                }

                var numStr = token.ToString();

                SetValueFromParser(ParseDateTime(numStr));
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.Message);
            }
        }

        /// <summary>
        /// Input such as '03/04' reads day-first under EU (3 April) and month-first under US (4
        /// March). CUSTOM must match ExactFormat exactly. The last arm catches only values outside
        /// the three named members.
        /// </summary>
        private System.DateTime ParseDateTime(string value) => Format switch
        {
            DateFormatType.CUSTOM => System.DateTime.ParseExact(value, ExactFormat, CultureInfo.InvariantCulture),
            DateFormatType.EU => System.DateTime.Parse(value, new CultureInfo("en-GB")),
            DateFormatType.US => System.DateTime.Parse(value, new CultureInfo("en-US")),
            _ => System.DateTime.Parse(value, CultureInfo.InvariantCulture),
        };

        /// <summary>
        /// Parser path: unlike UpdateValuesTo, it does not call ExecuteFunction, so received data
        /// only stores and publishes the value.
        /// </summary>
        private void SetValueFromParser(System.DateTime newValue)
        {
            try
            {
                _value = newValue;
                CallValueChangedForAllTimeValues();

                if (ValueReference != null && !ValueReference.IsEmpty())
                {
                    lock (ValueLock)
                    {
                        ValueReference.Value = Value;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error setting value from parser.", ex.Message);
            }
        }
        #endregion
        
        private void CallValueChangedForAllTimeValues()
        {
            // When setter actions are disabled, no notices are forced here; the Value setter still
            // raises its own OnPropertyChanged calls.
            if (!PropertiesSetterActionEnabled) return;
            ForcePropertyChange(nameof(Value));
            ForcePropertyChange(nameof(UnixTime));
            ForcePropertyChange(nameof(LocalTimestamp));
            ForcePropertyChange(nameof(TimeOfDay));
            ForcePropertyChange(nameof(Hour));
            ForcePropertyChange(nameof(Minute));
            ForcePropertyChange(nameof(Second));
            ForcePropertyChange(nameof(DayOfWeek));
            ForcePropertyChange(nameof(Day));
            ForcePropertyChange(nameof(Month));
            ForcePropertyChange(nameof(Year));
        }
        
        /// <summary>
        /// Keeps only the Value entry, filtering the given list in place and returning it, because
        /// every other value is recomputed from Value. An empty list stays empty.
        /// </summary>
        public List<BOSCommon.Node.Attributes.NodeValueData> ConvertValues(List<BOSCommon.Node.Attributes.NodeValueData> input)
        {
            input.RemoveAll(x => x.Name != nameof(Value));
            return input;
        }
    }
}
