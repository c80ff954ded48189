/*
 * Models a device's media-input cluster: it keeps the device's list of inputs and the currently
 * selected one, and offers functions to select, rename, show and hide inputs by passing commands
 * to the base class's SendDeviceCommand. Attribute reports reach SetAttributeCore, where the
 * InputList report rebuilds both the InputList property and the option list of the CurrentInput
 * enum, and the CurrentInput report only sets which option is selected. Because CurrentInput is
 * one BOSEnum object changed in place, the selected mode is shown against whatever option names
 * the latest InputList report supplied.
 */
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.MediaInput.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.MediaInput;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Application.Media
{
    [Serializable]
    public class MediaInputCluster : ClusterBase
    {
        private enum AttributeId
        {
            InputList=0x0000,
            CurrentInput=0x0001
        }

        [Flags]
        private enum Features
        {
            [Description("Name Updates")] NU=1 << 0
        }

        private Features SupportedFeatures => (Features)FeatureMap;

        private List<InputInfoStruct> inputList = new List<InputInfoStruct>();

        /// <summary>
        /// SetAttributeCore changes this object's StatusValues and Mode rather than assigning a new
        /// BOSEnum.
        /// </summary>
        private BOSEnum currentInput = new BOSEnum();

        public MediaInputCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.Media_MediaInput, "Media Input", attributeValueObjects)
        {
        }

        public MediaInputCluster() : base()
        {
        }

        //Info
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        //SETTINGS
        [NodeSetting(DisplayName = "Input List", ReadOnly = true)]
        public List<InputInfoStruct> InputList
        {
            get => inputList;
            set
            {
                inputList = value;
                OnPropertyChanged(nameof(InputList));
            }
        }

        [NodeValue(DisplayName = "Current Input", ReadOnly = true)]
        public BOSEnum CurrentInput
        {
            get => currentInput;
            set
            {
                currentInput = value;
                OnPropertyChanged(nameof(CurrentInput));
            }
        }

        //FUNCTIONS
        [NodeFunction(DisplayName = "SelectInput")]
        public void SelectInput(byte index)
        {
            var command = new SelectInputCommand(index);

            SendDeviceCommand("SelectInput", command);
        }

        [NodeFunction(DisplayName = "Show Input Status")]
        public void ShowInputStatus()
        {
            SendDeviceCommand("ShowInputStatus", null);
        }

        [NodeFunction(DisplayName = "Hide Input Status")]
        public void HideInputStatus()
        {
            SendDeviceCommand("HideInputStatus", null);
        }

        [NodeFunction(DisplayName = "Rename Input")]
        public void RenameInput(byte index, string name)
        {
            var command = new RenameInputCommand(index, name);

            SendDeviceCommand("RenameInput", command);
        }

        //ATTRIBUTE CHANGES
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId id = (AttributeId)attributeId;

            switch (id)
            {
                case AttributeId.InputList:
                    List<InputInfoStruct> newInputList = [];
                    // Options are cleared before the loop so removed inputs disappear; if an entry
                    // is not a JObject the cast below throws part way, leaving StatusValues partly
                    // rebuilt while InputList still holds the previous list.
                    CurrentInput.StatusValues = [];

                    foreach (JToken itemJToken in (JArray)value ?? new JArray())
                    {
                        InputInfoStruct inputInfo = new InputInfoStruct((JObject)itemJToken);
                        newInputList.Add(inputInfo);
                        // Each input becomes an option keyed by its Index with its Name as label,
                        // so an input with index 1 named TV lets Mode 1 display TV.
                        CurrentInput.StatusValues.Add(new EnumItem(inputInfo.Index, inputInfo.Name));
                    }

                    // Assigned only after the whole loop succeeds, so the InputList setter
                    // announces a complete list.
                    InputList = newInputList;

                    // The setter of CurrentInput never ran because only its contents changed, so
                    // its change is raised explicitly.
                    ForcePropertyChange(nameof(CurrentInput));

                    break;
                case AttributeId.CurrentInput:
                    // Convert.ToInt32 accepts the boxed number whatever its integral type; null
                    // yields 0 and a value beyond the int range throws OverflowException. A report
                    // of 2 selects the option whose index is 2.
                    CurrentInput.Mode = Convert.ToInt32(value);

                    ForcePropertyChange(nameof(CurrentInput));
                    break;
                default:
                    throw new MatterUnknownAttributeException(
                        $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
