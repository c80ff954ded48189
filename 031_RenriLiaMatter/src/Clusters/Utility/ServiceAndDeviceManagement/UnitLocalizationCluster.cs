/*
 * Holds a device's unit localization state, meaning the temperature display unit and the list of
 * units it accepts, as observable read-only node settings. Raw attribute reports come in through
 * SetAttributeCore, which sends each attribute ID to its property. Every property setter raises a
 * change notification with the property's name. The feature map is read through a private flags
 * enum to build a readable feature description.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.UnitLocalization;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class UnitLocalizationCluster : ClusterBase
    {
        public UnitLocalizationCluster()
        {
            SupportedTemperatureUnits = new List<TempUnitEnum>();
        }

        /// <summary>
        /// Passes cluster ID 0x002D, the display name and the incoming attribute values to the
        /// base. Both constructors start SupportedTemperatureUnits as an empty list, so it is not
        /// null after construction.
        /// </summary>
        public UnitLocalizationCluster(System.Collections.Generic.List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0x002D, "Unit Localization", attributeValueObjects)
        {
            SupportedTemperatureUnits = new List<TempUnitEnum>();
        }

        #region Bitmap Enums

        /// <summary>
        /// Bit 0 of the feature map marks temperature unit support. For example, a FeatureMap of 1
        /// maps to TEMP and 0 maps to no flags.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// Unit Localization - Temperature Unit
            /// </summary>
            [Description("Temperature Unit")] TEMP          = (1 << 0)
        }

        /// <summary>
        /// FeatureMap is narrowed to int before the flags cast, so only its bit pattern matters.
        /// FeaturesString hands the result to EnumHelper to build the readable text.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        #endregion

        #region Attribute Access Machinery

        /// <summary>
        /// Attribute IDs as reported by the device; SetAttributeCore handles both of them and
        /// throws for any other ID.
        /// </summary>
        private enum AttributeId : uint
        {
            TemperatureUnit               = 0x0000,
            SupportedTemperatureUnits     = 0x0001
        }
        #endregion


        #region Public Attributes

        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        /// <summary>
        /// A string containing a human-readable descriptions of the enabled features of this cluster, as per its feature map.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        /// <summary>
        /// Current temperature display unit on the node.
        /// </summary>
        TempUnitEnum? _temperatureUnit;
        [NodeSettingAttribute(DisplayName = "Temperature Unit", ReadOnly = true)]
        public TempUnitEnum? TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                _temperatureUnit = value;
                OnPropertyChanged(nameof(TemperatureUnit));
            }
        }

        /// <summary>
        /// Units the device accepts when writing the Temperature Unit attribute.
        /// </summary>
        List<TempUnitEnum> _supportedTemperatureUnits;
        [NodeSettingAttribute(DisplayName = "Supported Temperature Units", ReadOnly = true, Description = "Units the device accepts when writing the Temperature Unit attribute")]
        public List<TempUnitEnum> SupportedTemperatureUnits
        {
            get { return _supportedTemperatureUnits; }
            set
            {
                _supportedTemperatureUnits = value;
                OnPropertyChanged(nameof(SupportedTemperatureUnits));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Converts one raw attribute value and assigns it through the matching property so
        /// listeners are notified. The uint ID is cast to AttributeId without a range check, so an
        /// unknown ID falls through to the default case.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.TemperatureUnit:
                    // Takes any value that Convert.ToByte accepts, and a number above 255 makes it
                    // throw OverflowException. The byte is cast to the enum without checking that
                    // it names a defined unit.
                    TemperatureUnit = (TempUnitEnum)Convert.ToByte(value);
                    break;

                case AttributeId.SupportedTemperatureUnits:
                    // The list is rebuilt rather than appended to, so each report replaces the
                    // earlier units instead of adding to them.
                    SupportedTemperatureUnits = new List<TempUnitEnum>();
                    // A null value yields an empty list, and a non-null value that is not a JArray
                    // throws InvalidCastException.
                    foreach (JToken supportedTemperatureUnits in (JArray)(value ?? new JArray()))
                    {
                        // Each element must convert to a byte, so a token of 1 becomes
                        // (TempUnitEnum)1. Repeated entries within one array are all kept.
                        TempUnitEnum unit = (TempUnitEnum)supportedTemperatureUnits.Value<byte>();
                        SupportedTemperatureUnits.Add(unit);
                    }
                    break;

                // Reached for every ID other than 0x0000 and 0x0001, so the caller gets an
                // exception instead of a silently ignored value.
                default:
                    throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
