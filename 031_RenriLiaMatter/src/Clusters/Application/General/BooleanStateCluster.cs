/*
 * Exposes a Matter Boolean State cluster as a node with one read-only boolean value. Device
 * attribute reports enter through SetAttributeCore, which maps attribute 0 onto StateValue. The
 * StateValue setter stores the value and raises a property-change notification so bound views
 * update. HandleEvent accepts the StateChange event ID and throws for any other event ID.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Drivers.Matter;

using System;
using System.Collections.Generic;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class BooleanStateCluster : ClusterBase
    {
        #region ConstructorsPublic

        public BooleanStateCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.BooleanState, "Boolean State", attributeValueObjects)
        {
        }

        public BooleanStateCluster()
        {
            
        }

        #endregion ConstructorsPublic

        #region Public Properties

        /// <inheritdoc/>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision { get; } = 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override RenriLia.Matter.Common.ClusterType ClusterType => RenriLia.Matter.Common.ClusterType.Application;

        /// <summary>
        /// Backing store for StateValue, written only through the StateValue setter, which raises
        /// the change notification.
        /// </summary>
        bool _stateValue;

        [NodeValue(DisplayName = "State", Description = "Represents device boolean state", ReadOnly = true, 
            Template = "Label" )]
        public bool StateValue
        {
            get => _stateValue;
            set { _stateValue = value; OnPropertyChanged(nameof(StateValue)); }
        }   

        enum AttributeId : uint
        {
            StateValue = 0x0000,
        }

        enum EventId : uint
        {
            StateChange = 0x0000,
        }

        public override void HandleEvent(uint eventId, JToken data)
        {
            switch ((EventId)eventId)
            {
                // StateChange is listed so it does not fall into the throwing default branch, and
                // the handler changes no state.
                case EventId.StateChange:
                    break;

                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.StateValue:
                    // Convert.ToBoolean turns a numeric report into true when it is nonzero, so 1
                    // becomes true and 0 becomes false. It parses the strings "True" and "False"
                    // and yields false for null.
                    StateValue = Convert.ToBoolean(value);
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion Public Properties
    }
}
