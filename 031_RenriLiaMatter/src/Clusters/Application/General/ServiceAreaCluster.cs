/*
 * Keeps a device's service area state as bindable properties, sends the select-areas and skip-area
 * commands, and decodes their responses. Attribute reports come in through SetAttributeCore, which
 * rebuilds each list from a JSON array and raises property-change notices. A SupportedAreas report
 * also rebuilds the option list of CurrentArea, so a later CurrentArea report picks an entry built
 * from the latest areas. Feature-map bits and HasAttribute/HasCommand checks feed hidden boolean
 * properties that act as display filters for other members. Each command is sent under a name from
 * RespondableCommands, and HandleSuccessResponse switches on that same name to choose the response
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Interfaces;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ServiceArea;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Matter Service Area Cluster
    /// </summary>
    [Serializable]
    public class ServiceAreaCluster
        : ClusterBase
    {
        /// <summary>
        /// Constructor to initialize an instance with attribute values.
        /// </summary>
        /// <param name="attributeValueObjects">List of attribute objects containing attribute IDs and values.</param>
        public ServiceAreaCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ServiceArea, "Service Area", attributeValueObjects)
        {
            // Only this constructor sets the raw end time to zero. Going through the setter raises
            // change notices for both the raw value and the derived EstimatedEndTime. The
            // parameterless constructor leaves the field at its default.
            EstimatedEndTimeRaw = 0;
        }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public ServiceAreaCluster()
            : base()
        {
        }

        /// <summary>
        /// Enum for attribute IDs.
        /// </summary>
        private enum AttributeId
        {
            /// <summary>
            /// SupportedAreas Attribute.
            /// </summary>
            SupportedAreas = 0,

            /// <summary>
            /// SupportedMaps Attribute.
            /// </summary>
            SupportedMaps = 1,

            /// <summary>
            /// SelectedAreas Attribute.
            /// </summary>
            SelectedAreas = 2,

            /// <summary>
            /// CurrentArea Attribute.
            /// </summary>
            CurrentArea = 3,

            /// <summary>
            /// EstimatedEndTime Attribute.
            /// </summary>
            EstimatedEndTime = 4,

            /// <summary>
            /// Progress Attribute.
            /// </summary>
            Progress = 5,
        }

        /// <summary>
        /// Enum for cluster responsable commands.
        /// </summary>
        private enum RespondableCommands
        {
            /// <summary>
            /// The SelectAreas command is used to select areas and optionally, a map ID.
            /// </summary>
            SelectAreas,

            /// <summary>
            /// The SkipArea command enables a client to signal to a device to skip an area identified by AreaList attribute.
            /// </summary>
            SkipArea,
        }

        /// <summary>
        /// Enum for command IDs.
        /// </summary>
        private enum CommandId
        {
            /// <summary>
            /// SkipArea Command.
            /// </summary>
            SkipArea = 0x02,
        }

        /// <summary>
        /// Cluster features.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// Select While Running
            /// </summary>
            [Description("Select While Running")]
            SELRUN = 0b00000001,

            /// <summary>
            /// Progress Reporting
            /// </summary>
            [Description("Progress Reporting")]
            PROG = 0b0000010,

            /// <summary>
            /// Maps
            /// </summary>
            [Description("Maps")]
            MAPS = 0b00000100,
        }

        /// <inheritdoc />
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        /// <summary>
        /// Gets features.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Gets supported features in description string format.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        /// <summary>
        /// Gets the cluster type.
        /// </summary>
        /// <inheritdoc />
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// True when FeatureMap has bit 0b100 set. For example, FeatureMap 5 (0b101) gives true
        /// here but false for progress reporting, which tests bit 0b10.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsMaps => SupportedFeatures.HasFlag(Features.MAPS);

        [NodeSetting(Hidden = true)]
        public bool SupportsProgressReporting => SupportedFeatures.HasFlag(Features.PROG);

        /// <summary>
        /// Depends on whether the device lists attribute 3, not on whether a value has arrived yet.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsCurrentArea => HasAttribute((uint)AttributeId.CurrentArea);

        /// <summary>
        /// Needs both attributes 3 and 4, so a device that lists only EstimatedEndTime still has
        /// the end time filtered out of display.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsEstimatedEndTime => ReportsCurrentArea && HasAttribute((uint)AttributeId.EstimatedEndTime);

        /// <summary>
        /// Tests for command ID 0x02, and the Skip Area function is shown only when it is present.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool AcceptsSkipArea => HasCommand((uint)CommandId.SkipArea);

        /// <summary>
        /// Replaced with a new list on every SupportedAreas report rather than merged.
        /// </summary>
        private List<AreaStruct> _supportedAreas = new();

        /// <summary>
        /// Gets or sets the supported areas.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Areas", ReadOnly = true)]
        public List<AreaStruct> SupportedAreas
        {
            get => _supportedAreas;
            set
            {
                // Assigning a new list raises a change notice. Adding items to the list
                // afterwards, as SetAttributeCore does, raises none by itself.
                _supportedAreas = value;
                OnPropertyChanged(nameof(SupportedAreas));
            }
        }

        /// <summary>
        /// Displayed only when SupportsMaps is true.
        /// </summary>
        private List<MapStruct> _supportedMaps = new();

        /// <summary>
        /// Gets or sets the supported maps to the list of MapStruct.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Maps", ReadOnly = true, FilterPropertyName = nameof(SupportsMaps), FilterPropertyValue = true)]
        public List<MapStruct> SupportedMaps
        {
            get => _supportedMaps;
            set
            {
                _supportedMaps = value;
                OnPropertyChanged(nameof(SupportedMaps));
            }
        }

        /// <summary>
        /// Holds area IDs as plain unsigned integers, in the order reported.
        /// </summary>
        private List<uint> _selectedAreas = new();

        /// <summary>
        /// Gets or sets the selected areas.
        /// </summary>
        [NodeSetting(DisplayName = "Selected Areas", ReadOnly = true)]
        public List<uint> SelectedAreas
        {
            get => _selectedAreas;
            set
            {
                _selectedAreas = value;
                OnPropertyChanged(nameof(SelectedAreas));
            }
        }

        /// <summary>
        /// The same instance is kept and changed in place. SetAttributeCore fills its StatusValues
        /// from SupportedAreas and its Mode from the CurrentArea attribute, then forces a change
        /// notice because the reference never changes.
        /// </summary>
        private BOSEnum _currentArea = new BOSEnum();

        /// <summary>
        /// Gets the current area.
        /// </summary>
        [NodeValue(DisplayName = "Current Area", ReadOnly = true, FilterPropertyName = nameof(ReportsCurrentArea), FilterPropertyValue = true)]
        public BOSEnum CurrentArea
        {
            get => _currentArea;
            set
            {
                _currentArea = value;
                OnPropertyChanged(nameof(CurrentArea));
            }
        }

        /// <summary>
        /// Raw seconds value; EstimatedEndTime converts it through
        /// MatterTimestampHelper.FromEpochSeconds and then to local time.
        /// </summary>
        private uint _estimatedEndTime;

        /// <summary>
        /// Gets or sets the raw estimated end time.
        /// </summary>
        private uint EstimatedEndTimeRaw
        {
            get => _estimatedEndTime;
            set
            {
                _estimatedEndTime = value;
                // EstimatedEndTime is computed and has no setter, so this is the only place its
                // change notice is raised.
                OnPropertyChanged(nameof(EstimatedEndTime));
                OnPropertyChanged(nameof(EstimatedEndTimeRaw));
            }
        }

        /// <summary>
        /// Gets the estimated end time.
        /// </summary>
        [NodeValue(DisplayName = "Estimated End Time", ReadOnly = true, FilterPropertyName = nameof(ReportsEstimatedEndTime), FilterPropertyValue = true)]
        public DateTime? EstimatedEndTime => MatterTimestampHelper.FromEpochSeconds(this.EstimatedEndTimeRaw)?.ToLocalTime();

        /// <summary>
        /// Displayed only when the progress reporting feature bit is set.
        /// </summary>
        private List<ProgressStruct> _progress = new ();

        /// <summary>
        /// Progress
        /// </summary>
        [NodeSetting(DisplayName = "Progress", ReadOnly = true, FilterPropertyName = nameof(SupportsProgressReporting), FilterPropertyValue = true)]
        public List<ProgressStruct> Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        #region Cluster Member Functions

        /// <summary>
        /// Select Areas
        /// </summary>
        /// <param name="selectedAreas">List of areas.</param>
        [NodeFunction(DisplayName = "Select Areas", Hidden = true)]
        public void SelectedAreasCommand(List<uint> selectedAreas)
        {
            // The caller's list is passed to the request as is.
            var command = new RenriLia.Matter.Models.Commands.ServiceArea.Request.SelectedAreasCommand(selectedAreas);
            // The name sent is "SelectAreas", the enum member name, not this method's name. It
            // must match the "SelectAreas" case in HandleSuccessResponse.
            SendDeviceCommand(nameof(RespondableCommands.SelectAreas), command);
        }

        /// <summary>
        /// Skip Area
        /// </summary>
        [NodeFunction(DisplayName = "Skip Area", Hidden = true, FilterPropertyName = nameof(AcceptsSkipArea), FilterPropertyValue = true)]
        public void SkipAreaCommand(uint areaId)
        {
            var command = new RenriLia.Matter.Models.Commands.ServiceArea.Request.SkipAreaCommand(areaId);
            // Sends "SkipArea", which must match its case in HandleSuccessResponse.
            SendDeviceCommand(nameof(RespondableCommands.SkipArea), command);
        }

        #endregion

        #region Command Response Handlers

        /// <inheritdoc />
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // This is the name given to SendDeviceCommand when the request was sent.
            var commandName = requestedCommand.GetArgument<string>("command_name");
            switch (commandName)
            {
                case "SelectAreas":
                    // Decodes the result into the response type, but the decoded object is not
                    // stored or used here.
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ServiceArea.Response.SelectAreasResponseCommand>();
                    break;
                case "SkipArea":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ServiceArea.Response.SkipAreaResponseCommand>();
                    break;
                // Any command name without a case ends up here and throws.
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        #endregion
        #region Cluster Attributes

        /// <inheritdoc />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The cast does not check the value, so an ID outside the enum falls through to the
            // default case.
            var attributeIdAsEnum = (AttributeId)attributeId;
            switch (attributeIdAsEnum)
            {
                case AttributeId.SupportedAreas:
                    {
                        SupportedAreas = new List<AreaStruct>();
                        // Clears the old options so that areas the device no longer reports
                        // disappear from CurrentArea.
                        CurrentArea.StatusValues = new List<EnumItem>();
                        // A null value is treated as an empty array, which leaves both the area
                        // list and the options empty.
                        foreach (var itemValue in (JArray)value ?? new JArray())
                        {
                            var itemAsStruct = new AreaStruct((JObject)itemValue);
                            SupportedAreas.Add(itemAsStruct);
                            // Each area becomes an option keyed by its AreaID. The label is the
                            // location name, or an empty string when there is no location info;
                            // for example, area 7 without location info becomes option (7, "").
                            CurrentArea.StatusValues.Add(new EnumItem((int)itemAsStruct.AreaID, itemAsStruct.AreaInfo.LocationInfo?.LocationName ?? string.Empty));
                        }

                        // The CurrentArea reference did not change, so the notice is forced so the
                        // display picks up the new option list.
                        this.ForcePropertyChange(nameof(CurrentArea));
                        break;
                    }

                case AttributeId.SupportedMaps:
                    {
                        SupportedMaps = new List<MapStruct>();
                        foreach (var itemValue in (JArray)value ?? new JArray())
                        {
                            var itemAsStruct = new MapStruct((JObject)itemValue);
                            SupportedMaps.Add(itemAsStruct);
                        }

                        break;
                    }

                case AttributeId.SelectedAreas:
                    {
                        SelectedAreas = new List<uint>();
                        // Each element is taken as a JValue and read as uint.
                        foreach (JValue itemValue in (JArray)value ?? new JArray())
                        {
                            var itemAsUint = itemValue.Value<uint>();
                            SelectedAreas.Add(itemAsUint);
                        }

                        break;
                    }

                case AttributeId.CurrentArea:
                    {
                        // A null value sets Mode to -1, which matches no area option. A value of 7
                        // instead selects option 7, built from SupportedAreas.
                        CurrentArea.Mode = value != null ? Convert.ToInt32(value) : -1;
                        this.ForcePropertyChange(nameof(CurrentArea));
                        break;
                    }
                case AttributeId.EstimatedEndTime:
                    // Convert.ToUInt32 returns 0 for null, so a null report resets the raw end
                    // time to zero.
                    EstimatedEndTimeRaw = Convert.ToUInt32(value);
                    break;
                case AttributeId.Progress:
                    {
                        // Like the other list attributes, a null value gives an empty list.
                        Progress = new List<ProgressStruct>();
                        foreach (var itemValue in (JArray)value ?? new JArray())
                        {
                            var itemAsStruct = new ProgressStruct((JObject)itemValue);
                            Progress.Add(itemAsStruct);
                        }

                        break;
                    }

                default:
                    // Reached by any attribute ID that has no case above, including IDs outside
                    // the enum.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
