/*
 * Generic base for alarm-style clusters whose four bitmap attributes (mask, latch, state and
 * supported) are typed as the enum TAlarmBitmap. Raw attribute values reach SetAttributeCore as
 * numbers and are converted to that enum. They are stored through property setters that also raise
 * changes for the readable description strings shown on the node. Reset and ModifyEnabledAlarms
 * wrap a bitmap in a command model and send it through ClusterBase.SendDeviceCommand. Whether
 * those two functions are visible depends on the FeatureMap bit and the AcceptedCommandList, which
 * the base class fills from global attributes.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.Alarm;
using RenriLia.Matter.Models.Events.Alarm;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Common
{
	public abstract class AlarmBaseCluster<TAlarmBitmap> : ClusterBase where TAlarmBitmap : Enum
	{
		/// <summary>
		/// Cluster-specific attribute IDs. SetAttributeCore casts the raw ID to this enum, so any
		/// ID outside 0 to 3 falls to its default branch and throws.
		/// </summary>
		private enum AttributeId: uint
		{
			Mask = 0x00,
			Latch = 0x01,
			State = 0x02,
			Supported = 0x03,
		}

		/// <summary>
		/// Bit values inside FeatureMap. Only bit 0x01 is read here, through SupportsReset.
		/// </summary>
		[Flags]
		protected enum Features : uint
		{
			[Description("Supports the ability to reset alarms")]
			RESET = 0x01,
		}

		private enum CommandId : uint
		{
			Reset = 0x00,
			ModifyEnabledAlarms = 0x01,
		}

		private enum EventId : uint
		{
			Notify = 0x00,
		}

		/// <summary>
		/// Reinterprets the raw FeatureMap set by the base class from the global attribute. A
		/// FeatureMap of 0x01 gives RESET, and 0x00 gives no flags.
		/// </summary>
		protected Features SupportedFeatures => (Features)FeatureMap;

		[NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
		public override ushort BOSSupportedClusterRevision => 2;
		[NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
		public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();
		[NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
		public override ClusterType ClusterType => ClusterType.Application;
		[NodeSetting(Hidden = true)]
		public bool SupportsReset => SupportedFeatures.HasFlag(Features.RESET);
		/// <summary>
		/// True only when the device listed command ID 1 in its AcceptedCommandList. This value
		/// drives the visibility filter on ModifyEnabledAlarms.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public bool AcceptsModifyEnabledAlarms => HasCommand((uint)CommandId.ModifyEnabledAlarms);

		private TAlarmBitmap _mask;
		[NodeValue(DisplayName = "Mask", ReadOnly = true, Hidden = true)]
		public TAlarmBitmap Mask
		{
			get
			{
				return _mask;
			}
			set
			{
				_mask = value;
				// EnabledAlarms is derived from this field and has no setter of its own, so its
				// change has to be raised here.
				OnPropertyChanged(nameof(EnabledAlarms));
				OnPropertyChanged(nameof(Mask));
			}
		}

		private TAlarmBitmap _latch;
		[NodeValue(DisplayName = "Latch", ReadOnly = true, Hidden = true)]
		public TAlarmBitmap Latch
		{
			get
			{
				return _latch;
			}
			set
			{
				_latch = value;
				OnPropertyChanged(nameof(LatchedAlarms));
				OnPropertyChanged(nameof(Latch));
			}
		}

		private TAlarmBitmap _state;
		[NodeValue(DisplayName = "State", ReadOnly = true, Hidden = true)]
		public TAlarmBitmap State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
				// The hook runs after the field is stored, so overrides see the new State value.
				OnStateChanged();
				OnPropertyChanged(nameof(State));
			}
		}

		private TAlarmBitmap _supported;
		[NodeValue(DisplayName = "Supported", ReadOnly = true, Hidden = true)]
		public TAlarmBitmap Supported
		{
			get
			{
				return _supported;
			}
			set
			{
				_supported = value;
				OnPropertyChanged(nameof(SupportedAlarms));
				OnPropertyChanged(nameof(Supported));
			}
		}

		[NodeSetting(DisplayName = "Enabled Alarms", ReadOnly = true, Description = "Alarms currently enabled on the device")]
		public string EnabledAlarms => Mask.GetFlagsDescriptionsString();
		[NodeSetting(DisplayName = "Latched Alarms", ReadOnly = true, Description = "Alarms that stay raised until reset", FilterPropertyName = nameof(SupportsReset), FilterPropertyValue = true)]
		public string LatchedAlarms => Latch.GetFlagsDescriptionsString();
		[NodeSetting(DisplayName = "Supported Alarms", ReadOnly = true, Description = "Alarms this device can raise")]
		public string SupportedAlarms => Supported.GetFlagsDescriptionsString();

		/// <summary>
		/// Shown only when the RESET feature bit is set. The chosen bits go to the device as a
		/// ResetCommand under the command name Reset.
		/// </summary>
		[NodeFunction(DisplayName = "Reset Alarm", FilterPropertyName = nameof(SupportsReset), FilterPropertyValue = true)]
		public void Reset(TAlarmBitmap alarms)
		{
			ResetCommand<TAlarmBitmap> resetCommand = new ResetCommand<TAlarmBitmap>(alarms);
			SendDeviceCommand(nameof(Reset), resetCommand);
		}

		[NodeFunction(DisplayName = "Modify Enabled Alarms", FilterPropertyName = nameof(AcceptsModifyEnabledAlarms), FilterPropertyValue = true)]
		public void ModifyEnabledAlarms(TAlarmBitmap mask)
		{
			ModifyEnabledAlarms<TAlarmBitmap> modifyEnabledAlarmsCommand = new ModifyEnabledAlarms<TAlarmBitmap>(mask);
			SendDeviceCommand(nameof(ModifyEnabledAlarms), modifyEnabledAlarmsCommand);
		}

		/// <summary>
		/// Only the Notify event (ID 0) is recognised, and its payload is parsed into a
		/// NotifyEvent. Any other event ID throws MatterUnknownClusterEventException, so callers
		/// must be ready for it.
		/// </summary>
		public override void HandleEvent(uint eventId, JToken data)
		{
			NotifyEvent<TAlarmBitmap> notifyEvent;

			switch ((EventId)eventId)
			{
				case EventId.Notify:
					notifyEvent = data.To<NotifyEvent<TAlarmBitmap>>();
					break;

				default:
					throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
			}
		}

		/// <summary>
		/// Empty by default, so subclasses override it to react when State changes.
		/// </summary>
		protected virtual void OnStateChanged() { }

		protected AlarmBaseCluster(ClusterId clusterId, string clusterName, List<AttributeValueObject> attributeValueObjects) : base(clusterId, clusterName, attributeValueObjects) { }

		protected AlarmBaseCluster() { }

		/// <summary>
		/// Each value goes through Convert.ToUInt32 and then Enum.ToObject, so a JSON number 5
		/// becomes the bitmap with bits 0x01 and 0x04 set. A negative or non-numeric value throws
		/// here, and ClusterBase.SetAttribute catches the exception and logs it.
		/// </summary>
		protected override void SetAttributeCore(uint attributeId, object value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.Mask:
					Mask = (TAlarmBitmap)Enum.ToObject(typeof(TAlarmBitmap), Convert.ToUInt32(value));
					ForcePropertyChange(nameof(EnabledAlarms));
					break;

				case AttributeId.Latch:
					Latch = (TAlarmBitmap)Enum.ToObject(typeof(TAlarmBitmap), Convert.ToUInt32(value));
					ForcePropertyChange(nameof(LatchedAlarms));
					break;

				case AttributeId.State:
					State = (TAlarmBitmap)Enum.ToObject(typeof(TAlarmBitmap), Convert.ToUInt32(value));
					OnStateChanged();
					break;

				case AttributeId.Supported:
					Supported = (TAlarmBitmap)Enum.ToObject(typeof(TAlarmBitmap), Convert.ToUInt32(value));
					ForcePropertyChange(nameof(SupportedAlarms));
					break;

				// Unknown IDs throw rather than being ignored, so SetAttribute logs them as failed
				// sets.
				default:
					throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");

			}

		}
	}
}
