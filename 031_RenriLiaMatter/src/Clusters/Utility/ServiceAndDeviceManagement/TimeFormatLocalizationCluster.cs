/*
 * Mirrors a device's time-format localization attributes as read-only node settings that raise
 * change notifications. Attribute reports arrive at SetAttributeCore by numeric ID, which converts
 * each raw value into the matching typed property. The feature bitmap is shown both as a flags
 * enum and as a description string.
 */
using BOSCommon.Drivers.Matter;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    using BOSCommon.Node.Attributes;
    using Helpers;
    using Models.Enums.TimeFormatLocalization;
    using Models.MatterMessageModels;
    using Common;
    using RenriLia.Matter.Common;
    using System;
    using System.ComponentModel;
    using Exceptions;
    using Newtonsoft.Json.Linq;

    [Serializable]
    public class TimeFormatLocalizationCluster : ClusterBase
    {
        /// <summary>
        /// Numeric IDs this cluster accepts. SetAttributeCore casts incoming IDs to this enum, and
        /// any value not listed here falls to its default branch.
        /// </summary>
        private enum AttributeId
        {
            HourFormat          = 0x0000, // HourFormatEnum
            ActiveCalendarType  = 0x0001, // CalendarTypeEnum
            SupportedCalendarTypes = 0x0002 // CalendarTypeEnum[]
        }

        [Flags]
        private enum Features : uint
        {
            [Description("Calendar Format")]
            CALFMT = 0b00000001,
        }

        /// <summary>
        /// Reinterprets the base's raw feature bitmap as flags. For example, a bitmap of 1 gives
        /// CALFMT and 0 gives no features.
        /// </summary>
        private Features SupportedFeatures => (Features) FeatureMap;

        private HourFormatEnum? hourFormat;
        private CalendarTypeEnum? activeCalendarType;
        private List<CalendarTypeEnum> supportedCalendarTypes = new();

        public TimeFormatLocalizationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.TimeFormatLocalization, "Time Format Localization", attributeValueObjects) { }

        public TimeFormatLocalizationCluster() { }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision { get; } = 1;

        /// <summary>
        /// Computed from SupportedFeatures on each read and has no backing field of its own.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Hour Format", ReadOnly = true)]
        public HourFormatEnum? HourFormat {
            get => hourFormat;
            set
            {
                hourFormat = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Active Calendar Type", ReadOnly = true)]
        public CalendarTypeEnum? ActiveCalendarType {
            get => activeCalendarType;
            set
            {
                activeCalendarType = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Supported Calendar Types", ReadOnly = true)]
        public List<CalendarTypeEnum> SupportedCalendarTypes {
            get => supportedCalendarTypes;
            set
            {
                supportedCalendarTypes = value;
               OnPropertyChanged();
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value) {
            // The cast does not validate the ID. An unknown number such as 5 is still an
            // AttributeId value and reaches the default branch.
            var matterAttributeId = (AttributeId) attributeId;

            switch (matterAttributeId) {
                case AttributeId.HourFormat:
                    // Convert.ToByte returns 0 for a null value, so a null report sets the enum's
                    // zero value rather than null.
                    HourFormat = (HourFormatEnum) Convert.ToByte(value);
                    break;
                case AttributeId.ActiveCalendarType:
                    ActiveCalendarType = (CalendarTypeEnum) Convert.ToByte(value);
                    break;
                case AttributeId.SupportedCalendarTypes:
                    // Assigning the new list raises the change notification while the list is
                    // still empty. The entries added below go into that same list without a
                    // further notification.
                    SupportedCalendarTypes = new();
                    // A null report becomes an empty array, so the property ends up as an empty
                    // list. A value that is not a JArray throws InvalidCastException here.
                    var supportedCalendarTypeJArray = (JArray) value ?? new JArray();
                    foreach (var supportedCalendarType in supportedCalendarTypeJArray) {
                        // Each element is read as a byte before the enum cast, so an element of 1
                        // becomes (CalendarTypeEnum)1.
                        var element = supportedCalendarType.Value<byte>();
                        SupportedCalendarTypes.Add((CalendarTypeEnum) element);
                    }
                    break;
                default:
                    // Reports for IDs not in AttributeId stop here with an exception instead of
                    // being ignored.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
