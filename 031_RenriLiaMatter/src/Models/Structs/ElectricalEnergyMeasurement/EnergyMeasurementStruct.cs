/*
 * Holds one electrical energy measurement: an energy reading, optional apparent and reactive
 * energies, epoch start and end timestamps, and start and end system times. SetAttribute, reached
 * through the JObject constructor's ParseAttributes call, stores raw integers. Computed properties
 * divide the energies by 1000 and turn the times into local DateTimes or uptime strings. Each raw
 * setter raises change notices for the computed values built from it. The JsonProperty names set
 * the keys Newtonsoft.Json uses for the raw properties.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ElectricalEnergyMeasurement
{
    [Serializable]
    public class EnergyMeasurementStruct : StructBase
    {
        private long energy;
        /// <summary>
        /// These fields are nullable, so "not reported" can be told apart from zero. However,
        /// SetAttribute always assigns a value to them.
        /// </summary>
        private uint? startTimestamp;
        private uint? endTimestamp;
        private ulong startSystime;
        private ulong endSystime;
        private long? apparentEnergy;
        private long? reactiveEnergy;

        public EnergyMeasurementStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public EnergyMeasurementStruct()
        {
        }

        public EnergyMeasurementStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Uses the scaled Energy, not EnergyRaw; a raw value of 12345 shows as "12.345 Wh".
        /// </summary>
        protected override string Summary => $"{Energy} Wh";

        [JsonProperty("energy")]
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long EnergyRaw
        {
            get => energy;
            set
            {
                // Energy and Summary are both derived from this field, so they are notified
                // together with EnergyRaw.
                energy = value;
                OnPropertyChanged(nameof(Energy));
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(EnergyRaw));
            }
        }

        [NodeSetting(DisplayName = "Energy", ReadOnly = true, Hidden = true, Description = "Energy value in Watt-hours (Wh).")]
        [Browsable(false)]
        public double Energy => EnergyRaw / 1000.0;

        [JsonProperty("startTimestamp")]
        [NodeSetting(DisplayName = "Start Timestamp", ReadOnly = true)]
        [Browsable(false)]
        public uint? StartTimestamp
        {
            get => startTimestamp;
            set
            {
                startTimestamp = value;
                OnPropertyChanged(nameof(StartTime));
                OnPropertyChanged(nameof(StartTimestamp));
            }
        }

        [JsonProperty("endTimestamp")]
        [NodeSetting(DisplayName = "End Timestamp", ReadOnly = true)]
        [Browsable(false)]
        public uint? EndTimestamp
        {
            get => endTimestamp;
            set
            {
                endTimestamp = value;
                OnPropertyChanged(nameof(EndTime));
                OnPropertyChanged(nameof(EndTimestamp));
            }
        }

        [JsonProperty("startSystime")]
        [NodeSetting(DisplayName = "Start Systime", ReadOnly = true)]
        [Browsable(false)]
        public ulong StartSystime
        {
            get => startSystime;
            set
            {
                startSystime = value;
                OnPropertyChanged(nameof(StartUptimeFormatted));
                OnPropertyChanged(nameof(StartSystime));
            }
        }

        [JsonProperty("endSystime")]
        [NodeSetting(DisplayName = "End Systime", ReadOnly = true)]
        [Browsable(false)]
        public ulong EndSystime
        {
            get => endSystime;
            set
            {
                endSystime = value;
                OnPropertyChanged(nameof(EndUptimeFormatted));
                OnPropertyChanged(nameof(EndSystime));
            }
        }

        [JsonProperty("apparentEnergy")]
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long? ApparentEnergyRaw
        {
            get => apparentEnergy;
            set
            {
                apparentEnergy = value;
                OnPropertyChanged(nameof(ApparentEnergy));
                OnPropertyChanged(nameof(ApparentEnergyRaw));
            }
        }

        [NodeSetting(DisplayName = "Apparent Energy", ReadOnly = true, Hidden = true, Description = "Apparent energy value in Volt-Ampere-hours (VAh).")]
        [Browsable(false)]
        public double? ApparentEnergy => ApparentEnergyRaw / 1000.0;

        [JsonProperty("reactiveEnergy")]
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public long? ReactiveEnergyRaw
        {
            get => reactiveEnergy;
            set
            {
                reactiveEnergy = value;
                OnPropertyChanged(nameof(ReactiveEnergy));
                OnPropertyChanged(nameof(ReactiveEnergyRaw));
            }
        }

        [NodeSetting(DisplayName = "Reactive Energy", ReadOnly = true, Hidden = true, Description = "Reactive energy value in Volt-Ampere-Reactive-hours (VARh).")]
        [Browsable(false)]
        public double? ReactiveEnergy => ReactiveEnergyRaw / 1000.0;

        [NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
        public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(StartTimestamp)?.ToLocalTime();

        [NodeSetting(DisplayName = "End Time", ReadOnly = true)]
        public DateTime? EndTime => MatterTimestampHelper.FromEpochSeconds(EndTimestamp)?.ToLocalTime();

        [NodeSetting(DisplayName = "Start Uptime", ReadOnly = true)]
        public string StartUptimeFormatted => MatterTimestampHelper.ToFormattedString(MatterTimestampHelper.FromMilliseconds(StartSystime));

        [NodeSetting(DisplayName = "End Uptime", ReadOnly = true)]
        public string EndUptimeFormatted => MatterTimestampHelper.ToFormattedString(MatterTimestampHelper.FromMilliseconds(EndSystime));

        /// <summary>
        /// Ids outside AttributeId are ignored because the switch has no default case.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Energy:
                    EnergyRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.StartTimestamp:
                    // Convert.ToUInt32 returns 0 for a null value, so a missing timestamp is
                    // stored as 0 rather than null.
                    StartTimestamp = Convert.ToUInt32(value);
                    break;
                case AttributeId.EndTimestamp:
                    EndTimestamp = Convert.ToUInt32(value);
                    break;
                case AttributeId.StartSystime:
                    StartSystime = Convert.ToUInt64(value);
                    break;
                case AttributeId.EndSystime:
                    EndSystime = Convert.ToUInt64(value);
                    break;
                case AttributeId.ApparentEnergy:
                    // Convert.ToInt64(null) returns 0, so this path stores 0 instead of leaving
                    // ApparentEnergyRaw null.
                    ApparentEnergyRaw = Convert.ToInt64(value);
                    break;
                case AttributeId.ReactiveEnergy:
                    ReactiveEnergyRaw = Convert.ToInt64(value);
                    break;
            }
        }

        /// <summary>
        /// These are the attribute ids that SetAttribute receives; each one selects one raw
        /// property.
        /// </summary>
        private enum AttributeId
        {
            Energy = 0,
            StartTimestamp = 1,
            EndTimestamp = 2,
            StartSystime = 3,
            EndSystime = 4,
            ApparentEnergy = 5,
            ReactiveEnergy = 6
        }
    }
}
