/*
 * Keeps the last reported state of a resource monitoring cluster for subclasses that supply a
 * concrete cluster ID and name. Incoming attribute values reach SetAttributeCore as a numeric ID
 * plus a raw value. It converts each value and writes it through the public properties so every
 * setter raises a change notification. FeatureMap bits and the attribute and command checks made
 * through HasAttribute and HasCommand feed the hidden flag properties, which the display
 * attributes name as filters for showing values. ResetCondition is the only outgoing path and
 * sends a device command by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.ResourceMonitoring;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ResourceMonitoring;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ResourceMonitoring
{
    /// <summary>
    /// Matter cluster representing support of resource condition monitoring clusters.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/tizen_master/data_model/1.2/clusters/ResourceMonitoring.xml</remarks>
    [Serializable]
    public abstract class ResourceMonitoringCluster : ClusterBase
    {
        #region Nested types

        /// <summary>
        /// Members are the numeric attribute IDs that SetAttributeCore receives as uint. Values 0
        /// through 5 must keep matching the reported IDs, or a value lands on the wrong property or
        /// raises MatterUnknownAttributeException.
        /// </summary>
        private enum AttributeId
        {
            Condition = 0b000,
            DegradationDirection = 0b001,
            ChangeIndication = 0b010,
            InPlaceIndicator = 0b011,
            LastChangedTime = 0b100,
            ReplacementProductList = 0b101,
        }

        private enum CommandId
        {
            ResetCondition = 0b000,
        }

        /// <summary>
        /// Bit flags read from FeatureMap. For example, a FeatureMap of 5 sets CON and REP, so
        /// SupportsCondition and SupportsReplacementProductList are true while WRN stays clear.
        /// Each member's Description is passed to the helper that builds FeaturesString.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// Measures condition
            /// </summary>
            [Description("Condition")]
            CON = 1 << 0,

            /// <summary>
            /// Reports warning
            /// </summary>
            [Description("Warning")]
            WRN = 1 << 1,

            /// <summary>
            /// Has replacement product list
            /// </summary>
            [Description("Replacement Product List")]
            REP = 1 << 2,
        }

        #endregion

        #region Internal variables

        private byte condition;
        private DegradationDirectionEnum degradationDirectionEnum;
        /// <summary>
        /// Created up front so SetAttributeCore can change its Mode in place instead of needing a
        /// new instance.
        /// </summary>
        private BOSEnum changeIndicationEnum = new BOSEnum(typeof(ChangeIndicationEnum));
        private bool inPlaceIndicator;
        private uint? lastChangedTime;
        private List<ReplacementProductStruct> replacementProductList = new List<ReplacementProductStruct>();

        /// <summary>
        /// Recomputed from FeatureMap on every read, so each feature check follows the latest
        /// reported map.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        protected ResourceMonitoringCluster(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects)
            : base(clusterId, name, attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        protected ResourceMonitoringCluster()
        {
        }

        #endregion

        #region Public properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting(Hidden = true)]
        public bool SupportsCondition => SupportedFeatures.HasFlag(Features.CON);

        [NodeSetting(Hidden = true)]
        public bool SupportsReplacementProductList => SupportedFeatures.HasFlag(Features.REP);

        /// <summary>
        /// Unlike the two checks above, this one tests whether the device lists attribute 3 rather
        /// than a feature bit.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsInPlaceIndicator => HasAttribute((uint)AttributeId.InPlaceIndicator);

        [NodeSetting(Hidden = true)]
        public bool AcceptsResetCondition => HasCommand((uint)CommandId.ResetCondition);

        /// <summary>
        /// Shown only when the CON bit is set. Reports outside 0 to 255 make Convert.ToByte in
        /// SetAttributeCore throw OverflowException.
        /// </summary>
        [NodeValue(DisplayName = "Condition", ReadOnly = true, FilterPropertyName = nameof(SupportsCondition), FilterPropertyValue = true, Template = "Percent [%]")]
        public byte Condition
        {
            get => condition;
            set
            {
                condition = value;
                OnPropertyChanged(nameof(Condition));
            }
        }

        [NodeSetting(DisplayName = "Degradation Direction", ReadOnly = true, FilterPropertyName = nameof(SupportsCondition), FilterPropertyValue = true)]
        public DegradationDirectionEnum DegradationDirectionEnum
        {
            get => degradationDirectionEnum;
            set
            {
                degradationDirectionEnum = value;
                OnPropertyChanged(nameof(DegradationDirectionEnum));
            }
        }

        [NodeValue(DisplayName = "Change Indication", ReadOnly = true)]
        public BOSEnum ChangeIndicationEnum
        {
            get => changeIndicationEnum;
            set
            {
                changeIndicationEnum = value;
                OnPropertyChanged(nameof(ChangeIndicationEnum));
            }
        }

        [NodeValue(DisplayName = "In Place Indicator", ReadOnly = true, FilterPropertyName = nameof(ReportsInPlaceIndicator), FilterPropertyValue = true, Template = "Label")]
        public bool InPlaceIndicator
        {
            get => inPlaceIndicator;
            set
            {
                inPlaceIndicator = value;
                OnPropertyChanged(nameof(InPlaceIndicator));
            }
        }

        [NodeSetting(DisplayName = "Last Change Time", ReadOnly = true, Hidden = true)]
        public uint? LastChangedTime
        {
            get => lastChangedTime;
            set
            {
                lastChangedTime = value;
                OnPropertyChanged(nameof(LastChangedTime));
            }
        }

        [NodeSetting(DisplayName = "Replacement Product List", ReadOnly = true, FilterPropertyName = nameof(SupportsReplacementProductList), FilterPropertyValue = true)]
        public List<ReplacementProductStruct> ReplacementProductList
        {
            get => replacementProductList;

            set
            {
                replacementProductList = value;
                OnPropertyChanged(nameof(ReplacementProductList));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Reset all condition in cluster
        /// </summary>
        [NodeFunction(DisplayName = "Reset Condition", FilterPropertyName = nameof(AcceptsResetCondition), FilterPropertyValue = true)]
        public void ResetCondition()
        {
            // The command name comes from nameof, so renaming this method also changes the name
            // passed to SendDeviceCommand.
            SendDeviceCommand(nameof(ResetCondition));
        }

        #endregion 

        #region Protected methods

        /// <inheritdoc />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // An ID with no enum member still casts without error, falls to the default branch and
            // throws.
            AttributeId id = (AttributeId)attributeId;

            switch (id)
            {
                case AttributeId.Condition:
                    Condition = Convert.ToByte(value);
                    break;

                case AttributeId.DegradationDirection:
                    // Any byte is accepted, including values with no named
                    // DegradationDirectionEnum member, because an enum cast does not check range.
                    DegradationDirectionEnum = (DegradationDirectionEnum)Convert.ToByte(value);
                    break;

                case AttributeId.ChangeIndication:
                    // Mutates the existing BOSEnum rather than assigning a new one, so the
                    // property setter never runs and ForcePropertyChange must announce the change.
                    // A null value sets Mode to 0.
                    ChangeIndicationEnum.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(ChangeIndicationEnum));
                    break;

                case AttributeId.InPlaceIndicator:
                    // A null value becomes false, as Convert.ToBoolean treats null.
                    InPlaceIndicator = Convert.ToBoolean(value);
                    break;

                case AttributeId.LastChangedTime:
                    // Null stays null, meaning no time is reported, instead of becoming 0.
                    LastChangedTime = value != null ? Convert.ToUInt32(value) : null;
                    break;

                case AttributeId.ReplacementProductList:
                    // The new list is assigned, with its notification, before any items are added.
                    // A null value leaves the list empty, and any element that is not a JSON
                    // object makes the cast throw InvalidCastException.
                    ReplacementProductList = new List<ReplacementProductStruct>();
                    foreach (var item in (Newtonsoft.Json.Linq.JArray)value ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var itemArray = new ReplacementProductStruct((Newtonsoft.Json.Linq.JObject)item);
                        ReplacementProductList.Add(itemArray);
                    }

                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
