using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.TargetNavigator.Request;
using RenriLia.Matter.Models.Events.TargetNavigator;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.TargetNavigator;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>Supports the ability to select items based on content that is currently being displayed.</summary>
    [Serializable]
    public class TargetNavigatorCluster : ClusterBase
    {
        #region Interactive attributes

        #region TargetList

        /// <summary>
        /// Represents a list of TargetInfo items available on this Node for navigation. Each entry in the list is a unique TargetInfo item with
        /// the Identifier field representing the index in the list. Each item in the list SHALL be unique, however a TargetInfo Name FIELD MAY
        /// be duplicated within the list.
        /// </summary>
        [NodeSetting(DisplayName = "Target List", ReadOnly = true)]
        public List<TargetInfoStruct> TargetList
        {
            get => targetList;
            set
            {
                targetList = value;
                OnPropertyChanged(nameof(TargetList));
            }
        }

        /// <summary>
        /// Starts empty rather than null, so the list can be read before the first report arrives.
        /// </summary>
        private List<TargetInfoStruct> targetList = new List<TargetInfoStruct>();
        #endregion

        #region CurrentTarget

        /// <summary>
        /// The Identifier field of the currently targeted TargetInfo item.
        /// This attribute SHALL be set to the Identifier field of the TargetInfo item that is currently selected on the Client minus 1. As an example, a
        /// Client attribute value of 1 would represent the TargetInfo with an Identifier field of 0 and a Client attribute value of 2 would represent
        /// the TargetInfo with an Identifier field of 1 and so on.
        /// This attribute SHALL be updated whenever the user changes their selection.
        /// </summary>
        [NodeValue(DisplayName = "Current Target", ReadOnly = true)]
        public BOSEnum CurrentTarget
        {
            get => currentTarget;
            set
            {
                currentTarget = value;
                OnPropertyChanged(nameof(CurrentTarget));
            }
        }

        /// <summary>
        /// No enum type is attached; the selectable entries are built from TargetList whenever that
        /// list is reported.
        /// </summary>
        private BOSEnum currentTarget = new BOSEnum();
        #endregion
        
        #endregion

        private enum AttributeId
        {
            TargetList,
            CurrentTarget
        }

        private enum EventId
        {
            TargetUpdated
        }
        
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;
        
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        public TargetNavigatorCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.TargetNavigator, "Target Navigator", attributeValueObjects)
        {
        }
        
        /// <summary>
        /// Constructor for serialization and converter
        /// </summary>
        public TargetNavigatorCluster() { }

        #region Commands
        
        /// <summary>
        /// NavigateTarget
        /// This command requests that the media device navigate to the specified target.
        /// </summary>
        [NodeFunction(DisplayName = "Navigate Target")]
        public void NavigateTarget(byte target, string data)
        {
            // The target is a byte, so only identifiers 0 to 255 can be requested.
            var payload = new NavigateTargetCommand(target, data);
            SendDeviceCommand(nameof(NavigateTarget), payload);
        }
        
        #endregion
        
        /// <inheritdoc cref="ClusterBase.HandleEvent" />
        public override void HandleEvent(uint eventId, JToken data)
        {
            switch (eventId)
            {
                case (uint)EventId.TargetUpdated:
                    // The event is parsed to surface malformed data but its contents are otherwise
                    // ignored.
                    var targetUpdatedEvent = data.To<TargetUpdatedEvent>();
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
        
        /// <inheritdoc cref="ClusterBase.SetAttributeCore" />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            var attributeEnumValue = (AttributeId)attributeId;

            switch (attributeEnumValue)
            {
                case AttributeId.TargetList:
                    // The list and the selectable values are rebuilt together so that every
                    // Identifier in TargetList has a display name in CurrentTarget. A null value
                    // clears both.
                    TargetList = new List<TargetInfoStruct>();
                    CurrentTarget.StatusValues = new List<EnumItem>();

                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var target = new TargetInfoStruct((JObject)item);
                        TargetList.Add(target);

                        // The Identifier becomes the entry's numeric value and Name its label.
                        // Names may repeat, but identifiers are taken to be unique for the lookup.
                        CurrentTarget.StatusValues.Add(new EnumItem((int)target.Identifier, target.Name));
                    }

                    // StatusValues changed on the same BOSEnum object, so an explicit notice is
                    // needed for views to pick up the new choices.
                    ForcePropertyChange(nameof(CurrentTarget));

                    break;
                case AttributeId.CurrentTarget:
                    // The reported value is stored as it is; if it matches no Identifier from the
                    // last TargetList, no label exists for it.
                    CurrentTarget.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(CurrentTarget));
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
