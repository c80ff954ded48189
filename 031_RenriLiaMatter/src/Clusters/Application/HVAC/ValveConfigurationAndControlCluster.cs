using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Bitmaps.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.Commands.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.Enums.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.Events.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.HVAC
{
	/// <summary>
	/// Represents an irrigation valve that can be controlled.
	/// </summary>
	[Serializable]
	public class ValveConfigurationAndControlCluster : ClusterBase
	{
		/// <summary>
		/// Matter Valve Configuration and Control cluster attributes.
		/// </summary>
		private enum AttributeId : uint
		{
			OpenDuration = 0x0000,
			DefaultOpenDuration = 0x0001,
			AutoCloseTime = 0x0002,
			RemainingDuration = 0x0003,
			CurrentState = 0x0004,
			TargetState = 0x0005,
			CurrentLevel = 0x0006,
			TargetLevel = 0x0007,
			DefaultOpenLevel = 0x0008,
			ValveFault = 0x0009,
			LevelStep = 0x000A
		}

		/// <summary>
		/// Matter Valve Configuration and Control cluster events.
		/// </summary>
		private enum EventId : uint
		{
			ValveStateChanged = 0x0000,
			ValveFault = 0x0001
		}

		/// <summary>
		/// Matter Valve Configuration and Control cluster feature flags.
		/// </summary>
		[Flags]
		private enum Features : uint
		{
			[Description("Time Sync")]
			TS = 1,

			[Description("Level")]
			LVL = 2
		}

		#region Capabilities

		/// <summary>
		/// The valve has the Time Sync feature and reports the auto close time.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool SupportsTimeSync
		{
			get
			{
				// FeatureMap is read through SupportedFeatures on every call, so the capability
				// flags follow the device's latest report without caching.
				return SupportedFeatures.HasFlag(Features.TS);
			}
		}

		/// <summary>
		/// The valve has the Level feature and can report a level.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool SupportsLevel
		{
			get
			{
				return SupportedFeatures.HasFlag(Features.LVL);
			}
		}

		/// <summary>
		/// The valve reports a default open level of its own.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool ReportsDefaultOpenLevel
		{
			get
			{
				// The attribute must be present and the Level feature set; the DefaultOpenLevel
				// setting is shown only when both are true.
				return SupportsLevel && HasAttribute((uint)AttributeId.DefaultOpenLevel);
			}
		}

		/// <summary>
		/// The valve reports the step its level can be moved by.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool ReportsLevelStep
		{
			get
			{
				return SupportsLevel && HasAttribute((uint)AttributeId.LevelStep);
			}
		}

		/// <summary>
		/// The valve reports a fault attribute.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool ReportsValveFault
		{
			get
			{
				return HasAttribute((uint)AttributeId.ValveFault);
			}
		}

		#endregion

		/// <summary>
		/// Supported features.
		/// </summary>
		private Features SupportedFeatures
		{
			get
			{
				return (Features)FeatureMap;
			}
		}

		/// <summary>
		/// Value representing the current state of the valve.
		/// </summary>
		private BOSEnum _currentState = new BOSEnum(typeof(ValveStateEnum));

		/// <summary>
		/// Value representing the target state of the valve.
		/// </summary>
		private BOSEnum _targetState = new BOSEnum(typeof(ValveStateEnum));

		/// <summary>
		/// Seconds the current open operation lasts, null when not set.
		/// </summary>
		private uint? _openDuration = null;

		/// <summary>
		/// Seconds the valve will stay open for the Open command if it did not carry a duration. Null when
		/// not set, meaning the valve stays open until closed by the user or an automation.
		/// </summary>
		private uint? _defaultOpenDuration = null;

		/// <summary>
		/// Microsecond timestamp of the automatic close, 0 for manually controlled valves.
		/// </summary>
		private ulong _autoCloseTime = 0;

		/// <summary>
		/// Seconds left until the valve moves to its target state, 0 when not actively controlled.
		/// </summary>
		private uint _remainingDuration = 0;

		/// <summary>
		/// Level of the valve in Percent, null when not reported.
		/// </summary>
		private byte? _currentLevel = null;

		/// <summary>
		/// Target level of the valve in Percent, null when not reported.
		/// </summary>
		private byte? _targetLevel = null;

		/// <summary>
		/// Level the valve opens to by its own logic, 1 to 100 percent.
		/// </summary>
		private byte _defaultOpenLevel;

		/// <summary>
		/// Faults the valve reports.
		/// </summary>
		private ValveFaultBitmap _valveFault;

		/// <summary>
		/// Percent the current level can be moved by, only valid while the LevelStep feature is supported.
		/// </summary>
		private byte _levelStep;

		public ValveConfigurationAndControlCluster() : base()
		{

		}

		public ValveConfigurationAndControlCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ValveConfigurationAndControl, "Valve Configuration and Control", attributeValueObjects)
		{

		}

		/// <summary>
		/// The Matter cluster revision the BOS driver currently supports.
		/// </summary>
		[NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
		public override ushort BOSSupportedClusterRevision
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Supported features of the device, formatted as a string.
		/// </summary>
		[NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
		public string FeaturesString
		{
			get
			{
				return Helpers.EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
			}
		}

		/// <summary>
		/// Cluster type (application cluster).
		/// </summary>
		[NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
		public override ClusterType ClusterType
		{
			get
			{
				return ClusterType.Application;
			}
		}

		/// <summary>
		/// Seconds the current open operation lasts.
		/// </summary>
		[NodeSetting(DisplayName = "Open Duration", ReadOnly = true)]
		public uint? OpenDuration
		{
			get
			{
				return _openDuration;
			}
			set
			{
				_openDuration = value;
				OnPropertyChanged(nameof(OpenDuration));
			}
		}

		/// <summary>
		/// Gets or sets the default open duration setting in seconds.
		/// </summary>
		[NodeSetting(DisplayName = "Default Open Duration", Description = "Seconds the valve stays open when the Open command carries no duration. Empty leaves it open until closed by the user or an automation.")]
		public uint? DefaultOpenDuration
		{
			get
			{
				return _defaultOpenDuration;
			}
			set
			{
				// A null value is passed on as it is, which clears the default so the valve stays
				// open until closed.
				WriteAttribute((uint)AttributeId.DefaultOpenDuration, value);
				OnPropertyChanged(nameof(DefaultOpenDuration));
			}
		}

		/// <summary>
		/// Holds the raw close time so the timezone aware value can be derived from it.
		/// </summary>
		private ulong AutoCloseTimeRaw
		{
			get
			{
				return _autoCloseTime;
			}
			set
			{
				_autoCloseTime = value;
				// AutoCloseTime is computed from the raw value, so it is raised here as well, or
				// bound views would keep the old local time.
				OnPropertyChanged(nameof(AutoCloseTime));
				OnPropertyChanged(nameof(AutoCloseTimeRaw));
			}
		}

		/// <summary>
		/// Local time of the automatic close, empty when the valve is controlled manually.
		/// </summary>
		[NodeValue(DisplayName = "Auto Close Time", ReadOnly = true, FilterPropertyName = nameof(SupportsTimeSync), FilterPropertyValue = true)]
		public DateTime? AutoCloseTime
		{
			get
			{
				// Zero is the documented marker for a manually controlled valve and the property
				// should then be empty; local time comes from the server's timezone.
				return Helpers.MatterTimestampHelper.FromEpochMicroseconds(AutoCloseTimeRaw)?.ToLocalTime();
			}
		}

		/// <summary>
		/// Value representing the remaining operation duration of the valve.
		/// </summary>
		[NodeValue(DisplayName = "Remaining Duration", ReadOnly = true, Template = "Second")]
		public uint RemainingDuration
		{
			get
			{
				return _remainingDuration;
			}
			set
			{
				_remainingDuration = value;
				OnPropertyChanged(nameof(RemainingDuration));
			}
		}

		/// <summary>
		/// Value representing the current state of the valve.
		/// </summary>
		[NodeValue(DisplayName = "Current State", ReadOnly = true)]
		public BOSEnum CurrentState
		{
			get
			{
				return _currentState;
			}
			set
			{
				_currentState = value;
				OnPropertyChanged(nameof(CurrentState));
			}
		}

		/// <summary>
		/// Value representing the target state of the valve.
		/// </summary>
		[NodeValue(DisplayName = "Target State", ReadOnly = true)]
		public BOSEnum TargetState
		{
			get
			{
				return _targetState;
			}
			set
			{
				_targetState = value;
				OnPropertyChanged(nameof(TargetState));
			}
		}

		/// <summary>
		/// Value representing the current level of the valve.
		/// </summary>
		[NodeValue(DisplayName = "Current Level", ReadOnly = true, FilterPropertyName = nameof(SupportsLevel), FilterPropertyValue = true, Template = "Valve [%]")]
		public byte? CurrentLevel
		{
			get
			{
				return _currentLevel;
			}
			set
			{
				_currentLevel = value;
				OnPropertyChanged(nameof(CurrentLevel));
			}
		}

		/// <summary>
		/// Value representing the target level of the valve.
		/// </summary>
		[NodeValue(DisplayName = "Target Level", ReadOnly = true, FilterPropertyName = nameof(SupportsLevel), FilterPropertyValue = true, Template = "Valve [%]")]
		public byte? TargetLevel
		{
			get
			{
				return _targetLevel;
			}
			set
			{
				_targetLevel = value;
				OnPropertyChanged(nameof(TargetLevel));
			}
		}

		/// <summary>
		/// Gets or sets the level the valve opens to by its own logic.
		/// </summary>
		[NodeSetting(DisplayName = "Default Open Level", FilterPropertyName = nameof(ReportsDefaultOpenLevel), FilterPropertyValue = true)]
		public byte DefaultOpenLevel
		{
			get
			{
				return _defaultOpenLevel;
			}
			set
			{
				// The level is clamped before sending, for example 0 becomes 1 and 150 becomes
				// 100, so the device never receives a value outside 1 to 100.
				WriteAttribute((uint)AttributeId.DefaultOpenLevel, Math.Clamp(value, (byte)1, (byte)100));
				OnPropertyChanged(nameof(DefaultOpenLevel));
			}
		}

		/// <summary>
		/// Value representing the valve fault state.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault", ReadOnly = true, Hidden = true, FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true)]
		public ValveFaultBitmap ValveFault
		{
			get
			{
				return _valveFault;
			}
			set
			{
				// Each fault flag property is computed from this bitmap, so every one of them is
				// raised when it changes.
				_valveFault = value;
				OnPropertyChanged(nameof(IsGeneralFault));
				OnPropertyChanged(nameof(IsBlocked));
				OnPropertyChanged(nameof(IsLeaking));
				OnPropertyChanged(nameof(IsNotConnected));
				OnPropertyChanged(nameof(IsShortCircuit));
				OnPropertyChanged(nameof(IsCurrentExceeded));
				OnPropertyChanged(nameof(ValveFault));
			}
		}

		/// <summary>
		/// Gets whether the valve has an unspecified fault.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: General", ReadOnly = true, Description = "The valve has an unspecified fault", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsGeneralFault
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.GeneralFault);
			}
		}

		/// <summary>
		/// Gets whether the valve is blocked.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: Blocked", ReadOnly = true, Description = "The valve is blocked and cannot move", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsBlocked
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.Blocked);
			}
		}

		/// <summary>
		/// Gets whether the valve is leaking.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: Leaking", ReadOnly = true, Description = "The valve is leaking", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsLeaking
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.Leaking);
			}
		}

		/// <summary>
		/// Gets whether no valve is connected.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: Not Connected", ReadOnly = true, Description = "No valve is connected", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsNotConnected
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.NotConnected);
			}
		}

		/// <summary>
		/// Gets whether the valve has a short circuit.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: Short Circuit", ReadOnly = true, Description = "The valve wiring is short circuited", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsShortCircuit
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.ShortCircuit);
			}
		}

		/// <summary>
		/// Gets whether the valve is exceeding the expected current.
		/// </summary>
		[NodeValue(DisplayName = "Valve Fault: Current Exceeded", ReadOnly = true, Description = "The valve is drawing more current than allowed", FilterPropertyName = nameof(ReportsValveFault), FilterPropertyValue = true, Template = "Alert")]
		public bool IsCurrentExceeded
		{
			get
			{
				return ValveFault.HasFlag(ValveFaultBitmap.CurrentExceeded);
			}
		}

		/// <summary>
		/// Percent the current level can be moved by, only valid while the LevelStep feature is supported.
		/// </summary>
		[NodeSetting(DisplayName = "Level Step", ReadOnly = true, FilterPropertyName = nameof(ReportsLevelStep), FilterPropertyValue = true)]
		public byte LevelStep
		{
			get
			{
				return _levelStep;
			}
			set
			{
				_levelStep = value;
				OnPropertyChanged(nameof(LevelStep));
			}
		}

		/// <summary>
		/// Opens the valve.
		/// </summary>
		[NodeFunction(DisplayName = "Open", Description = "Opens the valve to the target level for the given number of seconds, 0 keeps it open until closed")]
		public void Open(uint openDurationSeconds, byte targetLevelPercent)
		{
			// Zero means no duration on the wire, so the device falls back to DefaultOpenDuration
			// or stays open.
			OpenCommand command = new OpenCommand(openDurationSeconds == 0 ? null : openDurationSeconds, targetLevelPercent);

			SendDeviceCommand(nameof(Open), command);
		}

		/// <summary>
		/// Closes the valve.
		/// </summary>
		[NodeFunction(DisplayName = "Close")]
		public void Close()
		{
			// The command is built with the Closed state value and no duration or level.
			CloseCommand command = new CloseCommand(ValveStateEnum.Closed);

			SendDeviceCommand(nameof(Close), command);
		}

		protected override void SetAttributeCore(uint attributeId, object value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.OpenDuration:
					// A null report is kept as null rather than 0, because 0 seconds and no open
					// operation have different meanings.
					OpenDuration = (value == null) ? null : Convert.ToUInt32(value);
					break;

				case AttributeId.DefaultOpenDuration:
					_defaultOpenDuration = (value == null) ? null : Convert.ToUInt32(value);
					ForcePropertyChange(nameof(DefaultOpenDuration));
					break;

				case AttributeId.AutoCloseTime:
					AutoCloseTimeRaw = Convert.ToUInt64(value);
					break;

				case AttributeId.RemainingDuration:
					RemainingDuration = Convert.ToUInt32(value);
					break;

				case AttributeId.CurrentState:
					// A null state becomes mode -1, so the BOSEnum holds no valid ValveStateEnum
					// value and is not read as the first member.
					CurrentState.Mode = (value == null) ? -1 : Convert.ToInt32(value);
					// The Mode of the existing BOSEnum is changed in place, so the setter does not
					// run and the change is raised explicitly.
					ForcePropertyChange(nameof(CurrentState));
					break;

				case AttributeId.TargetState:
					TargetState.Mode = (value == null) ? -1 : Convert.ToInt32(value);
					ForcePropertyChange(nameof(TargetState));
					break;

				case AttributeId.CurrentLevel:
					CurrentLevel = (value == null) ? null : Convert.ToByte(value);
					break;

				case AttributeId.TargetLevel:
					TargetLevel = (value == null) ? null : Convert.ToByte(value);
					break;

				case AttributeId.DefaultOpenLevel:
					_defaultOpenLevel = Convert.ToByte(value);
					ForcePropertyChange(nameof(DefaultOpenLevel));
					break;

				case AttributeId.ValveFault:
					// The bitmap arrives as a 16-bit number; Convert.ToUInt16 throws if a value
					// does not fit.
					ValveFault = (ValveFaultBitmap)Convert.ToUInt16(value);
					// These raise the flag properties a second time after the setter has already
					// done so; the bitmap itself is raised only by the setter.
					ForcePropertyChange(nameof(IsGeneralFault));
					ForcePropertyChange(nameof(IsBlocked));
					ForcePropertyChange(nameof(IsLeaking));
					ForcePropertyChange(nameof(IsNotConnected));
					ForcePropertyChange(nameof(IsShortCircuit));
					ForcePropertyChange(nameof(IsCurrentExceeded));
					break;

				case AttributeId.LevelStep:
					LevelStep = Convert.ToByte(value);
					break;

				default:
					throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
			}
		}

		public override void HandleEvent(uint eventId, JToken data)
		{
			switch ((EventId)eventId)
			{
				case EventId.ValveStateChanged:
					// Events are only logged and no property is updated; the state and level
					// values change only through attribute reports.
					ValveStateChangedEvent valveStateChangedEvent = data.To<ValveStateChangedEvent>();

					// A payload that cannot be converted is ignored and the event is not logged.
					if (valveStateChangedEvent is not null)
					{
						MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Debug, "Matter Driver", $"Valve state changed to {valveStateChangedEvent.ValveState} (Level: {valveStateChangedEvent.ValveLevel} %, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
					}
					break;

				case EventId.ValveFault:
					ValveFaultEvent valveFaultEvent = data.To<ValveFaultEvent>();

					if (valveFaultEvent is not null)
					{
						MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Warning, "Matter Driver", $"Valve fault: {Helpers.EnumHelper.GetFlagsDescriptionsString(valveFaultEvent.ValveFault)} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
					}
					break;

				default:
					// Unknown events throw like unknown attributes, so a new event id from a later
					// revision shows up as an error.
					throw new Exceptions.MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
			}
		}
	}
}
