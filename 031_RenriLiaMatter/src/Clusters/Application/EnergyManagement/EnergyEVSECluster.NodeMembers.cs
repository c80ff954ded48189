/*
 * Presents the EVSE cluster's state and commands as node members. Feature bits from
 * SupportedFeatures and the presence of attributes or commands feed hidden bool properties. Other
 * members name those properties in FilterPropertyName, which ties their display to that condition.
 * Device values are held in private raw properties in integer units. Each raw setter raises change
 * notifications for itself and for the public property computed from it, which either divides by
 * 1000 or turns epoch seconds into local time. Commands convert amps and minutes into raw values
 * and pass a named payload to SendDeviceCommand.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.EnergyEVSE;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement
{
    public partial class EnergyEVSECluster
    {
        #region Info

        [NodeSetting(DisplayName ="BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 4;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// True when bit 0 of the feature map is set; this gates the next-charge settings and the
        /// three target commands.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsChargingPreferences => SupportedFeatures.HasFlag(Features.PREF);

        /// <summary>
        /// Bit 1; gates StateOfCharge and BatteryCapacity.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsStateOfCharge => SupportedFeatures.HasFlag(Features.SOC);

        /// <summary>
        /// Bit 2; gates only VehicleID.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsPlugAndCharge => SupportedFeatures.HasFlag(Features.PNC);

        /// <summary>
        /// Gates every discharge member: DischargingEnabledUntil, MaximumDischargeCurrent,
        /// SessionEnergyDischarged and EnableDischarging.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsV2X => SupportedFeatures.HasFlag(Features.V2X);

        /// <summary>
        /// Depends on whether the attribute exists, not on a feature bit; by implicit numbering
        /// AttributeId.UserMaximumChargeCurrent is 9.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsUserMaximumChargeCurrent => HasAttribute((uint)AttributeId.UserMaximumChargeCurrent);

        [NodeSetting(Hidden = true)]
        public bool ReportsRandomizationDelayWindow => HasAttribute((uint)AttributeId.RandomizationDelayWindow);

        /// <summary>
        /// Needs both the PREF feature and the attribute; with the feature bit clear the result is
        /// false even if the attribute exists, and &amp;&amp; skips the HasAttribute call.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsApproximateEVEfficiency => SupportsChargingPreferences && HasAttribute((uint)AttributeId.ApproximateEVEfficiency);

        /// <summary>
        /// Checks for command id 4, CommandId.StartDiagnostics; the other commands are not checked
        /// this way and are sent by name only.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool AcceptsStartDiagnostics => HasCommand((uint)CommandId.StartDiagnostics);

        #endregion


        #region Values

        [NodeValue(DisplayName = "State", ReadOnly = true)]
        public BOSEnum State { get => _state; set { _state = value; OnPropertyChanged(); } }
        /// <summary>
        /// Starts as a BOSEnum bound to StateEnum, so the property is not null and carries its enum
        /// type from construction.
        /// </summary>
        private BOSEnum _state = new(typeof(StateEnum));

        [NodeValue(DisplayName = "Supply State", ReadOnly = true)]
        public BOSEnum SupplyState { get => _supplyState; set { _supplyState = value; OnPropertyChanged(); } }
        private BOSEnum _supplyState = new(typeof(SupplyStateEnum));

        [NodeValue(DisplayName = "Fault State", ReadOnly = true)]
        public BOSEnum FaultState { get => _faultState; set { _faultState = value; OnPropertyChanged(); } }
        private BOSEnum _faultState = new(typeof(FaultStateEnum));

        /// <summary>
        /// Holds the raw epoch-seconds value; ChargingEnabledUntil is get-only and computed from
        /// it, so the setter raises that name's change notification explicitly along with its own.
        /// </summary>
        private uint ChargingEnabledUntilRaw { get => _chargingEnabledUntil; set { _chargingEnabledUntil = value; OnPropertyChanged(nameof(ChargingEnabledUntil)); OnPropertyChanged(nameof(ChargingEnabledUntilRaw)); } }
        private uint _chargingEnabledUntil;

        [NodeSetting(DisplayName = "Charging Enabled Until", ReadOnly = true)]
        public DateTime? ChargingEnabledUntil => MatterTimestampHelper.FromEpochSeconds(ChargingEnabledUntilRaw)?.ToLocalTime();

        private uint DischargingEnabledUntilRaw { get => _dischargingEnabledUntil; set { _dischargingEnabledUntil = value; OnPropertyChanged(nameof(DischargingEnabledUntil)); OnPropertyChanged(nameof(DischargingEnabledUntilRaw)); } }
        private uint _dischargingEnabledUntil;

        [NodeSetting(DisplayName = "Discharging Enabled Until", ReadOnly = true, FilterPropertyName = nameof(SupportsV2X), FilterPropertyValue = true)]
        public DateTime? DischargingEnabledUntil => MatterTimestampHelper.FromEpochSeconds(DischargingEnabledUntilRaw)?.ToLocalTime();

        /// <summary>
        /// Raw value in thousandths of the displayed unit, e.g. 32000 shows as a CircuitCapacity of
        /// 32.0 A.
        /// </summary>
        private long CircuitCapacityRaw { get => _circuitCapacity; set { _circuitCapacity = value; OnPropertyChanged(nameof(CircuitCapacity)); OnPropertyChanged(nameof(CircuitCapacityRaw)); } }
        private long _circuitCapacity;

        [NodeSetting(DisplayName = "Circuit Capacity", ReadOnly = true, Description = "Capacity the circuit the EVSE is connected to can provide, in Amperes (A).")]
        public double CircuitCapacity => CircuitCapacityRaw / 1000d;

        private long MinimumChargeCurrentRaw { get => _minimumChargeCurrent; set { _minimumChargeCurrent = value; OnPropertyChanged(nameof(MinimumChargeCurrent)); OnPropertyChanged(nameof(MinimumChargeCurrentRaw)); } }
        private long _minimumChargeCurrent;

        [NodeSetting(DisplayName = "Minimum Charge Current", ReadOnly = true, Description = $"Minimum current the EVSE can deliver to the EV, in Amperes (A).")]
        public double MinimumChargeCurrent => MinimumChargeCurrentRaw / 1000d;

        private long MaximumChargeCurrentRaw { get => _maximumChargeCurrent; set { _maximumChargeCurrent = value; OnPropertyChanged(nameof(MaximumChargeCurrent)); OnPropertyChanged(nameof(MaximumChargeCurrentRaw)); } }
        private long _maximumChargeCurrent;

        [NodeSetting(DisplayName = "Maximum Charge Current", ReadOnly = true, Description = $"Maximum current the EVSE can deliver to the EV, in Amperes (A).")]
        public double MaximumChargeCurrent => MaximumChargeCurrentRaw / 1000d;


        private long MaximumDischargeCurrentRaw { get => _maximumDischargeCurrent; set { _maximumDischargeCurrent = value; OnPropertyChanged(nameof(MaximumDischargeCurrent)); OnPropertyChanged(nameof(MaximumDischargeCurrentRaw)); } }
        private long _maximumDischargeCurrent;

        [NodeSetting(DisplayName = "Maximum Discharge Current", ReadOnly = true, Description = $"Maximum current the EVSE can draw from the EV, in Amperes (A).", FilterPropertyName = nameof(SupportsV2X), FilterPropertyValue = true)]
        public double MaximumDischargeCurrent => MaximumDischargeCurrentRaw / 1000d;

        private long UserMaximumChargeCurrentRaw { get => _userMaximumChargeCurrent; set { _userMaximumChargeCurrent = value; OnPropertyChanged(nameof(UserMaximumChargeCurrent)); OnPropertyChanged(nameof(UserMaximumChargeCurrentRaw)); } }
        private long _userMaximumChargeCurrent;

        [NodeSetting(DisplayName = "User Maximum Charge Current", Description = "User configured maximum charge current, in Amperes (A).", FilterPropertyName = nameof(ReportsUserMaximumChargeCurrent), FilterPropertyValue = true)]
        public double UserMaximumChargeCurrent
        {
            // Reads the value kept by UserMaximumChargeCurrentRaw, not the value last written
            // through this setter.
            get => UserMaximumChargeCurrentRaw / 1000d;
            // Sends the write in thousandths, cast to long, which truncates: 15.9999 becomes
            // 15999. The raw field is not changed here, so the getter keeps returning the previous
            // value until UserMaximumChargeCurrentRaw is assigned.
            set { WriteAttribute((uint)AttributeId.UserMaximumChargeCurrent, (long)(value * 1000)); OnPropertyChanged(); }
        }

        [NodeSetting(DisplayName ="Randomization Delay Window", ReadOnly = true, FilterPropertyName = nameof(ReportsRandomizationDelayWindow), FilterPropertyValue = true)]
        public uint RandomizationDelayWindow { get => _randomizationDelayWindow; set { _randomizationDelayWindow = value; OnPropertyChanged(); } }
        private uint _randomizationDelayWindow;

        /// <summary>
        /// Like ChargingEnabledUntilRaw this is a non-nullable uint, so the value 0 still goes
        /// through the helper instead of being treated as absent.
        /// </summary>
        private uint NextChargeStartTimeRaw { get => _nextChargeStartTime; set { _nextChargeStartTime = value; OnPropertyChanged(nameof(NextChargeStartTime)); OnPropertyChanged(nameof(NextChargeStartTimeRaw)); } }
        private uint _nextChargeStartTime;

        [NodeSetting(DisplayName = "Next Charge Start Time", ReadOnly = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public DateTime? NextChargeStartTime => MatterTimestampHelper.FromEpochSeconds(NextChargeStartTimeRaw)?.ToLocalTime();

        private uint NextChargeTargetTimeRaw { get => _nextChargeTargetTime; set { _nextChargeTargetTime = value; OnPropertyChanged(nameof(NextChargeTargetTime)); OnPropertyChanged(nameof(NextChargeTargetTimeRaw)); } }
        private uint _nextChargeTargetTime;

        [NodeSetting(DisplayName = "Next Charge Target Time", ReadOnly = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public DateTime? NextChargeTargetTime => MatterTimestampHelper.FromEpochSeconds(NextChargeTargetTimeRaw)?.ToLocalTime();


        /// <summary>
        /// Nullable so a missing value stays distinct from zero; the computed
        /// NextChargeRequiredEnergy uses lifted division and is null whenever this is null.
        /// </summary>
        private long? NextChargeRequiredEnergyRaw { get => _nextChargeRequiredEnergy; set { _nextChargeRequiredEnergy = value; OnPropertyChanged(nameof(NextChargeRequiredEnergy)); OnPropertyChanged(nameof(NextChargeRequiredEnergyRaw)); } }
        private long? _nextChargeRequiredEnergy;

        [NodeSetting(DisplayName = "Next Charge Required Energy", ReadOnly = true, Description = "Energy the next scheduled charge needs to add, in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public double? NextChargeRequiredEnergy => NextChargeRequiredEnergyRaw / 1000d;

        [NodeSetting(DisplayName = "Next Charge Target SoC", ReadOnly = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public byte? NextChargeTargetSoC { get => _nextChargeTargetSoC; set { _nextChargeTargetSoC = value; OnPropertyChanged(); } }
        private byte? _nextChargeTargetSoC;

        private ushort? ApproximateEVEfficiencyRaw { get => _approximateEVEfficiency; set { _approximateEVEfficiency = value; OnPropertyChanged(nameof(ApproximateEVEfficiency)); OnPropertyChanged(nameof(ApproximateEVEfficiencyRaw)); } }
        private ushort? _approximateEVEfficiency;

        [NodeSetting(DisplayName = "Approximate EV Efficiency", ReadOnly = true, Description = "Efficiency rating of the connected vehicle, in kilometres per kilowatt-hour (km/kWh).", FilterPropertyName = nameof(ReportsApproximateEVEfficiency), FilterPropertyValue = true)]
        public double? ApproximateEVEfficiency => ApproximateEVEfficiencyRaw / 1000d;

        /// <summary>
        /// Shown as the byte received, with no scaling, unlike the energy and current values.
        /// </summary>
        [NodeValue(DisplayName = "State of Charge", ReadOnly = true, Description = "Charge level of the connected vehicle as a percentage (0-100%).", FilterPropertyName = nameof(SupportsStateOfCharge), FilterPropertyValue = true, Template = "Battery [%]")]
        public byte? StateOfCharge { get => _stateOfCharge; set { _stateOfCharge = value; OnPropertyChanged(); } }
        private byte? _stateOfCharge;

        private long? BatteryCapacityRaw { get => _batteryCapacity; set { _batteryCapacity = value; OnPropertyChanged(nameof(BatteryCapacity)); OnPropertyChanged(nameof(BatteryCapacityRaw));  } }
        private long? _batteryCapacity;

        [NodeSetting(DisplayName = "Battery Capacity", ReadOnly = true, Description = "Usable battery capacity of the connected vehicle, in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsStateOfCharge), FilterPropertyValue = true)]
        public double? BatteryCapacity => BatteryCapacityRaw / 1000d;


        [NodeSetting(DisplayName = "Vehicle ID", ReadOnly = true, FilterPropertyName = nameof(SupportsPlugAndCharge), FilterPropertyValue = true)]
        public string VehicleID { get => _vehicleID; set { _vehicleID = value; OnPropertyChanged(); } }
        /// <summary>
        /// Defaults to an empty string, so the property is not null before a value is set.
        /// </summary>
        private string _vehicleID = string.Empty;

        [NodeSetting(DisplayName = "Session ID", ReadOnly = true, Hidden = true)]
        public uint? SessionID { get => _sessionID; set { _sessionID = value; OnPropertyChanged(); } }
        private uint? _sessionID;

        [NodeValue(DisplayName = "Session Duration", ReadOnly = true, Description = "Duration of the current or last charging session, in seconds.", Template = "Second")]
        public uint? SessionDuration { get => _sessionDuration; set { _sessionDuration = value; OnPropertyChanged(); } }
        private uint? _sessionDuration;

        private long? SessionEnergyChargedRaw { get => _sessionEnergyCharged; set { _sessionEnergyCharged = value; OnPropertyChanged(nameof(SessionEnergyCharged)); OnPropertyChanged(nameof(SessionEnergyChargedRaw)); } }
        private long? _sessionEnergyCharged;


        /// <summary>
        /// Lifted division: a null raw energy gives null here, and 2500 gives 2.5.
        /// </summary>
        [NodeValue(DisplayName = "Session Energy Charged", ReadOnly = true, Description = "Energy delivered to the EV during the current or last session, in Watt-hours (Wh).", Template = "Energy [Wh]")]
        public double? SessionEnergyCharged => SessionEnergyChargedRaw / 1000d;

        private long? SessionEnergyDischargedRaw { get => _sessionEnergyDischarged; set { _sessionEnergyDischarged = value; OnPropertyChanged(nameof(SessionEnergyDischarged)); OnPropertyChanged(nameof(SessionEnergyDischargedRaw)); } }
        private long? _sessionEnergyDischarged;

        [NodeValue(DisplayName = "Session Energy Discharged", ReadOnly = true, Description = "Energy received from the EV during the current or last session, in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsV2X), FilterPropertyValue = true, Template = "Energy [Wh]")]
        public double? SessionEnergyDischarged => SessionEnergyDischargedRaw / 1000d;

        #endregion


        #region Commands

        [NodeFunction(DisplayName = "Disable")]
        public void Disable()
        {
            // No payload is sent; every command in this region passes the same 10000 as its last
            // argument.
            SendDeviceCommand("Disable", null, 10000);
        }

        [NodeFunction(DisplayName = "Enable Charging", Description = "Enables charging for the given number of minutes, 0 keeps it enabled until disabled")]
        public void EnableCharging(uint chargeForMinutes, double minimumChargeCurrentAmps, double maximumChargeCurrentAmps)
        {
            // 0 minutes sends a null end time, which the function description treats as enabled
            // until disabled; otherwise the current UTC time plus the minutes is converted to
            // epoch seconds, e.g. 90 minutes ends 5400 seconds from now.
            uint? chargingEnabledUntil = chargeForMinutes == 0 ? null : MatterTimestampHelper.ToEpochSeconds(DateTime.UtcNow.AddMinutes(chargeForMinutes));
            // Amps become thousandths through Math.Round, so 6.0004 A gives 6000 and 16.5 A gives
            // 16500; unlike the UserMaximumChargeCurrent setter, this rounds instead of
            // truncating.
            long minimumChargeCurrent = (long)Math.Round(minimumChargeCurrentAmps * 1000);
            long maximumChargeCurrent = (long)Math.Round(maximumChargeCurrentAmps * 1000);

            var command = new RenriLia.Matter.Models.Commands.EnergyEVSE.Request.EnableChargingCommand(chargingEnabledUntil, minimumChargeCurrent, maximumChargeCurrent);
            SendDeviceCommand("EnableCharging", command, 10000);
        }

        [NodeFunction(DisplayName = "Enable Discharging", Description = "Enables discharging for the given number of minutes, 0 keeps it enabled until disabled", FilterPropertyName = nameof(SupportsV2X), FilterPropertyValue = true)]
        public void EnableDischarging(uint dischargeForMinutes, double maximumDischargeCurrentAmps)
        {
            // Same end-time rule as EnableCharging: 0 gives null, otherwise the current UTC time
            // plus the minutes in epoch seconds.
            uint? dischargingEnabledUntil = dischargeForMinutes == 0 ? null : MatterTimestampHelper.ToEpochSeconds(DateTime.UtcNow.AddMinutes(dischargeForMinutes));
            long maximumDischargeCurrent = (long)Math.Round(maximumDischargeCurrentAmps * 1000);

            var command = new RenriLia.Matter.Models.Commands.EnergyEVSE.Request.EnableDischargingCommand(dischargingEnabledUntil, maximumDischargeCurrent);
            SendDeviceCommand("EnableDischarging", command, 10000);
        }

        [NodeFunction(DisplayName = "Start Diagnostics", FilterPropertyName = nameof(AcceptsStartDiagnostics), FilterPropertyValue = true)]
        public void StartDiagnostics()
        {
            SendDeviceCommand("StartDiagnostics", null, 10000);
        }

        [NodeFunction(DisplayName = "Set Targets", Hidden = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public void SetTargets(List<Models.Structs.EnergyEVSE.ChargingTargetScheduleStruct> chargingTargetSchedules)
        {
            // Passes the schedule list to SetTargetsCommand without any checks in this method.
            var command = new RenriLia.Matter.Models.Commands.EnergyEVSE.Request.SetTargetsCommand(chargingTargetSchedules);
            SendDeviceCommand("SetTargets", command, 10000);
        }

        [NodeFunction(DisplayName = "Get Targets", Hidden = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public void GetTargets()
        {
            // Only the request is sent here; GetTargets is also the single entry in
            // RespondableCommand.
            SendDeviceCommand("GetTargets", null, 10000);
        }

        [NodeFunction(DisplayName = "Clear Targets", Hidden = true, FilterPropertyName = nameof(SupportsChargingPreferences), FilterPropertyValue = true)]
        public void ClearTargets()
        {
            SendDeviceCommand("ClearTargets", null, 10000);
        }

        #endregion
    }
}
