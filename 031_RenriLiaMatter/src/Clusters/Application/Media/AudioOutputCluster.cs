using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.AudioOutput;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>
    /// Represents an Audio Output cluster.
    /// </summary>
    [Serializable]
    public class AudioOutputCluster : ClusterBase
    {
        /// <summary>
        /// Constructs a new Audio Output Cluster with the provided attribute values.
        /// </summary>
        /// <param name="attributeValueObjects"></param>
        public AudioOutputCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.AudioOutput, "Audio Output", attributeValueObjects) { }

        /// <summary>
        /// Constructs a new Audio Output Cluster.
        /// </summary>
        public AudioOutputCluster() { }

        /// <summary>
        /// Unknown feature bits pass through the cast without error.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        /// <summary>
        /// Determines the maximum revision of the cluster supported by this driver.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Determines the supported features of this cluster.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Determines the type of this cluster.
        /// </summary>
        [NodeSettingAttribute(
            DisplayName = "Cluster Type",
            Category = "Info",
            ReadOnly = true,
            Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        private List<OutputInfoStruct> _outputList = new List<OutputInfoStruct>();
        /// <summary>
        /// Informs the output list supported by the media.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Output List", ReadOnly = true)]
        public List<OutputInfoStruct> OutputList
        {
            get => _outputList;
            set
            {
                _outputList = value;
                OnPropertyChanged(nameof(OutputList));
            }
        }

        private BOSEnum _currentOutput = new BOSEnum();
        /// <summary>
        /// Informs the current output by the media.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Current Output", ReadOnly = true)]
        public BOSEnum CurrentOutput
        {
            get => _currentOutput;
            set
            {
                _currentOutput = value;
                OnPropertyChanged(nameof(CurrentOutput));
            }
        }

        /// <summary>
        /// Sends a command to the Select Output method.
        /// </summary>
        /// <param name="index">The index of the output as defined in the Output List attribute.</param>
        [NodeFunctionAttribute(DisplayName = "Select Output")]
        public void SelectOutput(byte index)
        {
            // Index is the output's own Index field from the output list, not its position in the
            // list.
            var requestParams = new Models.Commands.AudioOutput.Request.SelectOutputCommand(index);

            SendDeviceCommand("SelectOutput", requestParams);
        }

        /// <summary>
        /// Sends a command to the Rename Output method.
        /// </summary>
        /// <param name="index">The index of the output as defined in the Output List attribute.</param>
        /// <param name="name">The new name for the input.</param>
        [NodeFunctionAttribute(DisplayName = "Rename Output")]
        public void RenameOutput(byte index, string name)
        {
            var requestParams = new Models.Commands.AudioOutput.Request.RenameOutputCommand(index, name);

            SendDeviceCommand("RenameOutput", requestParams);
        }

        /// <summary>
        /// Sets a specific cluster attribute, as reported by the matter device.
        /// </summary>
        /// <param name="attributeId">Indicates the attribute to set.</param>
        /// <param name="value">Indicates the value to set.</param>
        /// <exception cref="MatterUnknownAttributeException"></exception>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.OutputList:
                    // Both the output list and the enum's choices are rebuilt together, so the two
                    // always describe the same outputs after a report.
                    OutputList = new List<OutputInfoStruct>();
                    // The choices are replaced in place on the existing enum, so its current Mode
                    // is kept even if that index no longer exists in the new list.
                    CurrentOutput.StatusValues = new List<EnumItem>();
                    var outputs = (JArray)value ?? new JArray();
                    foreach (var token in outputs)
                    {
                        var output = new OutputInfoStruct((JObject)token);

                        OutputList.Add(output);

                        // Each output becomes a choice keyed by its device index; an output with
                        // index 2 named "Optical" becomes choice 2 labelled "Optical".
                        CurrentOutput.StatusValues.Add(new EnumItem((int)output.Index, output.Name));
                    }

                    // Needed because the choices changed inside the same BOSEnum instance, which
                    // the setter would not report.
                    ForcePropertyChange(nameof(CurrentOutput));
                    break;
                case AttributeId.CurrentOutput:
                    // Only the mode changes; it is not checked against the indexes in the output
                    // list.
                    CurrentOutput.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(CurrentOutput));
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Member order defines the numeric attribute IDs: OutputList is 0 and CurrentOutput is 1.
        /// </summary>
        private enum AttributeId
        {
            OutputList,
            CurrentOutput,
        }

        [Flags]
        private enum Features
        {
            [Description("Name Updates")]
            NU = 0x1
        }
    }
}
