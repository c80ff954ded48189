using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models;
using RenriLia.Matter.Models.Commands.Identify.Request;
using RenriLia.Matter.Models.Enums.Identify;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// The server cluster provides an interface to identify itself to the user.
    /// This cluster attempts to provide a mechanism through which a node
    /// can cause a visual or aural indication that it is different from it’s peers.
    /// </summary>
    [Serializable]
    public class IdentifyCluster : ClusterBase
    {
        #region Attributes
        /// <summary>
        /// Time of identification attribute
        /// </summary>
        private ushort _identifyTime;

        /// <summary>
        /// Type of identification attribute
        /// </summary>
        [NodeSetting(DisplayName = "Identify Type", ReadOnly = true)]
        public BOSEnum IdentifyType
        {
            get => _type;
            set
            {
                _type = value;
                OnPropertyChanged(nameof(IdentifyType));
            }
        }

        private BOSEnum _type = new(typeof(IdentifyType));

        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyCluster"/> class. Called by factory.
        /// </summary>
        /// <param name="attributeValueObjects">Attribute values recieved by the commissioner.</param>
        public IdentifyCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Identify, "Identify", attributeValueObjects)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="IdentifyCluster"/> class. Called by FFD
        /// </summary>
        public IdentifyCluster()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether cluster is hidden
        /// </summary>
        public override bool IsHidden => true;

        /// <summary>
        /// Supported revision for Identify Cluster
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 6;

        /// <summary>
        /// Cluster type
        /// </summary>
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        #endregion

        #region NodeSettings

        /// <summary>
        /// Time of attribute value, read only
        /// </summary>
        [NodeSetting(DisplayName = "Identify Time", ReadOnly = true, Hidden = true)]
        public ushort IdentifyTime
        {
            get => _identifyTime;
            set
            {
                _identifyTime = value;
                OnPropertyChanged(nameof(IdentifyTime));
            }
        }
        #endregion

        #region NodeFunctions

        /// <summary>
        /// Cause an blink/beep.
        /// </summary>
        [NodeFunction(DisplayName = "Identify")]
        public void Identify(ushort identifyTime = 3)
        {
            // The default of 3 is taken as a duration in the device's own time unit.
            var command = new IdentifyCommand(identifyTime);
            SendDeviceCommand("Identify", command);
        }

        /// <summary>
        /// Cause an blink/beep.
        /// </summary>
        [NodeFunction(DisplayName = "TriggerEffect", Hidden = true)]
        public void TriggerEffect(EffectIdentifier effectIdentifier, EffectVariant effectVariant)
        {
            var command = new TriggerEffectCommand(effectIdentifier, effectVariant);
            SendDeviceCommand("TriggerEffect", command);
        }

        #endregion

        #region SetAttributes
        /// <summary>
        /// Sets attribute of this cluster
        /// </summary>
        /// <param name="attributeId">ID of attribute</param>
        /// <param name="value">New attribute value</param>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.IdentifyTime:
                    IdentifyTime = Convert.ToUInt16(value);
                    break;

                case AttributeId.IdentifyType:
                    // The type is changed in place on the existing BOSEnum rather than replaced,
                    // so the setter's notification never fires and the change is raised here
                    // instead.
                    IdentifyType.Mode = Convert.ToInt32(value);
                    this.ForcePropertyChange(nameof(IdentifyType));
                    break;

                default:
                    // Only the two listed attribute ids are accepted; anything else throws.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion

        #region AttributesAndCommands

        /// <summary>
        /// Enumerator of cluster attributes. All attributes must be listed here.
        /// </summary>
        enum AttributeId
        {
            /// <summary>
            /// Time attribute.
            /// </summary>
            IdentifyTime,

            /// <summary>
            /// Type attribute.
            /// </summary>
            IdentifyType
        }

        #endregion
    }
}
