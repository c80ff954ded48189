/*
 * Exposes the device's Groups cluster as a hidden Utility cluster whose node functions each build
 * a request model and send it with SendDeviceCommand under the matching GroupsCommandId name. When
 * a success reply arrives, HandleSuccessResponse looks up the original request's command_name
 * argument to choose how to treat it. Commands not listed there throw. The only attribute stored
 * is NameSupport, which arrives through SetAttributeCore and is never written back to the device.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Groups;
using RenriLia.Matter.Models.Commands.Groups.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Commands.Groups.Response;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class GroupsCluster : ClusterBase
    {
        #region Private Properties

        /// <summary>
        /// Holds the NameSupport bitmap. It is filled only through the NameSupport setter, which
        /// SetAttributeCore calls on attribute 0.
        /// </summary>
        private NameSupportBitmap _nameSupport;

        #endregion

        #region Device Settings

        /// <summary>
        /// Hide Cluster Type.
        /// </summary>
        public override bool IsHidden => true;

        /// <summary>
        /// Reinterprets the base FeatureMap as the local Features flags. GN (value 1) is the only
        /// bit defined, so a FeatureMap of 1 lists only "Group Names" in FeaturesString.
        /// </summary>
        private Features SupportedFeatures
        {
            get { return (Features)FeatureMap; }
        }

        #endregion


        #region Constructor

        public GroupsCluster(List<AttributeValueObject> attributeValueObjects) :
            base(ClusterId.GROUPS, "Groups", attributeValueObjects)

        {
        }

        public GroupsCluster() { }

        #endregion


        #region BOS Node Settings

        /// <summary>
        /// Supported cluster revision.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 4;

        /// <summary>
        /// Text list of driver specific supported features.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString
        {
            get
            {
                return EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
            }
        }

        /// <summary>
        /// Cluster type.
        /// </summary>
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        #endregion

        #region BOS Cluster Settings
        [NodeSetting(DisplayName = "Name Support", ReadOnly = true)]
        public NameSupportBitmap NameSupport
        {
            get => _nameSupport;
            set
            {
                // Stores the bitmap and notifies. No WriteAttribute is made, so changing this
                // value does not reach the device.
                _nameSupport = value;
                OnPropertyChanged(nameof(NameSupport));
            }
        }
        #endregion

        #region BOS Node Commands

        [NodeFunction(DisplayName = "Add Group")]
        public void AddGroup(ushort groupId, string groupName)
        {
            // The group id and name go into the command model exactly as given. The command name
            // comes from nameof, so it must match the names tested in HandleSuccessResponse.
            var command = new AddGroupCommand(groupId, groupName);
            SendDeviceCommand(nameof(GroupsCommandId.AddGroup), command);
        }

        [NodeFunction(DisplayName = "View Group")]
        public void ViewGroup(ushort groupId)
        {
            var command = new ViewGroupCommand(groupId);
            SendDeviceCommand(nameof(GroupsCommandId.ViewGroup), command);
        }

        [NodeFunction(DisplayName = "Get Group Membership")]
        public void GetGroupMembership(List<ushort> groupList)
        {
            // The list of group ids is handed to the command model unchanged.
            var command = new GetGroupMembershipCommand(groupList);
            SendDeviceCommand(nameof(GroupsCommandId.GetGroupMembership), command);
        }

        [NodeFunction(DisplayName = "Remove Group")]
        public void RemoveGroup(ushort groupId)
        {
            var command = new RemoveGroupCommand(groupId);
            SendDeviceCommand(nameof(GroupsCommandId.RemoveGroup), command);
        }

        [NodeFunction(DisplayName = "Remove All Groups")]
        public void RemoveAllGroups()
        {
            // Uses the SendDeviceCommand overload without a payload, since this command carries no
            // fields.
            SendDeviceCommand(nameof(GroupsCommandId.RemoveAllGroups));
        }

        [NodeFunction(DisplayName = "Add Group If Identifying")]
        public void AddGroupIfIdentifying(ushort groupId, string groupName)
        {
            var command = new AddGroupIfIdentifyingCommand(groupId, groupName);
            SendDeviceCommand(nameof(GroupsCommandId.AddGroupIfIdentifying), command);
        }
        #endregion

        #region BOS Overrides

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The command name is read back from the request's "command_name" argument. It matches
            // the cases below only because each sender used nameof on the same GroupsCommandId
            // members.
            string requestedCommandName = requestedCommand.GetArgument<string>("command_name");

            switch (requestedCommandName)
            {
                case nameof(GroupsCommandId.ViewGroup):
                    successMessage.Result.To<ViewGroupResponseCommand>();
                    break;

                case nameof(GroupsCommandId.GetGroupMembership):
                    successMessage.Result.To<GetGroupMembershipResponseCommand>();
                    break;

                // These commands need no processing of the reply, so a success result simply
                // returns.
                case nameof(GroupsCommandId.AddGroup):
                case nameof(GroupsCommandId.RemoveGroup):
                case nameof(GroupsCommandId.RemoveAllGroups):
                case nameof(GroupsCommandId.AddGroupIfIdentifying):
                    break;

                default:
                    // Any command not listed above throws on a success reply.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {requestedCommandName}.");
            }
        }

        /// <summary>
        /// Only attribute 0 (NameSupport) is handled. Its value is converted with Convert.ToByte,
        /// so a null value becomes 0 and anything over 255 throws OverflowException. Any other id
        /// throws MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.NameSupport:
                    NameSupport = (NameSupportBitmap)Convert.ToByte(value);
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion

        #region Private Enums

        /// <summary>
        /// Each Description text is what FeaturesString shows for the flag when its FeatureMap bit
        /// is set.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Group Names")]
            GN = 1,
        }
        private enum AttributeId { NameSupport = 0x0 }

        private enum RespondableCommand { AddGroup = 0x0, ViewGroup = 0x1, GetGroupMembership= 0x2, RemoveGroup = 0x3 }
        #endregion
    }
}
