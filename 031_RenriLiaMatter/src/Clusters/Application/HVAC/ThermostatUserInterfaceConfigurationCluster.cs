/*
 * Keeps a local copy of three thermostat display and keypad settings and sends changes to the
 * device. Each property getter returns a cached field, and each setter writes the new value to the
 * device as one byte but leaves that field alone. The fields change only when SetAttributeCore
 * receives an attribute value, and only then are listeners notified of the stored value. So a read
 * right after a set returns the old value until the device's value is passed to SetAttributeCore.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Enums.ThermostatUIConfiguration;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.HVAC
{
	/// <summary>
	/// Lets the unit display and keypad of a thermostat be configured.
	/// </summary>
	[Serializable]
	public class ThermostatUserInterfaceConfigurationCluster : ClusterBase
	{
		/// <summary>
		/// Matter Thermostat User Interface Configuration cluster attributes.
		/// </summary>
		private enum AttributeId : uint
		{
			/// <summary>
			/// SetAttributeCore casts incoming attribute IDs to this enum, so any ID other than
			/// these three reaches its default branch and throws.
			/// </summary>
			TemperatureDisplayMode = 0x0000,
			KeypadLockout = 0x0001,
			ScheduleProgrammingVisibility = 0x0002
		}

		/// <summary>
		/// These three fields are assigned only in SetAttributeCore, so they hold the last values
		/// given to it, not the last values set through the properties.
		/// </summary>
		private TemperatureDisplayModeEnum _temperatureDisplayMode;
		private KeypadLockoutEnum _keypadLockout;
		private ScheduleProgrammingVisibilityEnum _scheduleProgrammingVisibility;

		public ThermostatUserInterfaceConfigurationCluster() : base()
		{

		}

		public ThermostatUserInterfaceConfigurationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ThermostatUserInterfaceConfiguration, "Thermostat User Interface Configuration", attributeValueObjects)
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
				return 2;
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
		/// Gets or sets the units shown on the thermostat's own screen.
		/// </summary>
		[NodeSetting(DisplayName = "Temperature Display Mode", Description = "Units shown on the thermostat's own screen.")]
		public TemperatureDisplayModeEnum TemperatureDisplayMode
		{
			get
			{
				return _temperatureDisplayMode;
			}
			set
			{
				// The enum is cast to byte before writing, so every member must fit in 0 to 255.
				// The backing field still holds the previous value when the change notification on
				// the next line fires.
				WriteAttribute((uint)AttributeId.TemperatureDisplayMode, (byte)value);
				OnPropertyChanged(nameof(TemperatureDisplayMode));
			}
		}

		/// <summary>
		/// Gets or sets what the keypad is allowed to operate.
		/// </summary>
		[NodeSetting(DisplayName = "Keypad Lockout", Description = "How much of the thermostat is operable from its own keypad.")]
		public KeypadLockoutEnum KeypadLockout
		{
			get
			{
				return _keypadLockout;
			}
			set
			{
				WriteAttribute((uint)AttributeId.KeypadLockout, (byte)value);
				OnPropertyChanged(nameof(KeypadLockout));
			}
		}

		/// <summary>
		/// Gets or sets whether the weekly schedule programming is shown.
		/// </summary>
		[NodeSetting(DisplayName = "Schedule Programming Visibility", Description = "Hides weekly schedule programming on the thermostat itself. The schedule keeps running either way.")]
		public ScheduleProgrammingVisibilityEnum ScheduleProgrammingVisibility
		{
			get
			{
				return _scheduleProgrammingVisibility;
			}
			set
			{
				WriteAttribute((uint)AttributeId.ScheduleProgrammingVisibility, (byte)value);
				OnPropertyChanged(nameof(ScheduleProgrammingVisibility));
			}
		}

		protected override void SetAttributeCore(uint attributeId, object value)
		{
			// For example, attributeId 1 casts to KeypadLockout and updates only _keypadLockout,
			// leaving the other two fields untouched.
			switch ((AttributeId)attributeId)
			{
				case AttributeId.TemperatureDisplayMode:
					// Convert.ToByte accepts any numeric type, such as a long from parsed data,
					// but throws OverflowException outside 0 to 255. The resulting byte is cast to
					// the enum without checking that it names a defined member.
					_temperatureDisplayMode = (TemperatureDisplayModeEnum)Convert.ToByte(value);
					// The notification follows the assignment so that listeners reading the
					// property get the new value.
					ForcePropertyChange(nameof(TemperatureDisplayMode));
					break;

				case AttributeId.KeypadLockout:
					_keypadLockout = (KeypadLockoutEnum)Convert.ToByte(value);
					ForcePropertyChange(nameof(KeypadLockout));
					break;

				case AttributeId.ScheduleProgrammingVisibility:
					_scheduleProgrammingVisibility = (ScheduleProgrammingVisibilityEnum)Convert.ToByte(value);
					ForcePropertyChange(nameof(ScheduleProgrammingVisibility));
					break;

				default:
					// Unknown IDs throw instead of being ignored, so the caller learns that the
					// attribute is not handled here.
					throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
			}
		}
	}
}
