/*
 * Exposes a device's keypad-input cluster through a single node function, SendKey, which wraps a
 * CEC key code in a SendKeyCommand and passes it to the base class's SendDeviceCommand under the
 * name SendKey. The cluster keeps no attribute state, so every attribute report is rejected.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.KeypadInput.Request;
using RenriLia.Matter.Models.Enums.KeypadInput;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
    [Serializable]
    public class KeypadInputCluster : ClusterBase
    {
        /// <summary>
        /// Bits of the device's feature map, so a FeatureMap of 6 (binary 110) reads as Location
        /// Keys and Number Keys.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description ("Navigation Key Codes")]NV=1 << 0, 
            [Description("Location Keys")]LK=1 << 1, 
            [Description("Number Keys")]NK=1 << 2
        }

        /// <summary>
        /// Casts the raw FeatureMap to these flags as is; bits above bit 2 have no named member
        /// here.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        public KeypadInputCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.Media_KeypadInput, "Keypad Input", attributeValueObjects)
        {
        }

        public KeypadInputCluster() : base()
        {
        }

        //Info
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        //FUNCTIONS
        [NodeFunction(DisplayName = "Send Key")]
        public void SendKey(CecKeyCodeEnum keyCode)
        {
            var command = new SendKeyCommand(keyCode);

            SendDeviceCommand(nameof(SendKey), command);
        }

        //ATTRIBUTE CHANGES
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // No attribute IDs are handled, so any report routed to this cluster throws, whatever
            // its ID or value.
            throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
