/*
 * Exposes the Joint Fabric PKI cluster's three commands as node functions and reads the device's
 * success replies to two of them. The cluster maps no attributes, so every attribute update
 * throws. Each command goes out through SendDeviceCommand under a name string.
 * HandleSuccessResponse later reads the command_name argument from the original request and
 * matches it against literal strings. A name changed in one place but not the other lands in the
 * default branch.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.JointFabricPKI.Response;
using RenriLia.Matter.Models.Commands.JointFabricPKI.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [System.Serializable]
    public class JointFabricPKICluster : ClusterBase
    {
        private enum RespondableCommand
        {
            ICACSR,
            TransferAnchor
        }

        public JointFabricPKICluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.JointFabricPKI, "Joint Fabric PKI", attributeValueObjects)
        { }

        public JointFabricPKICluster() : base() { }

        #region ### Settings ###

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        #endregion

        #region ### Functions ### 

        [NodeFunction(DisplayName = "ICACSR Request")]
        public void ICACSRRequest(string ICACSR)
        {
            ICACSRRequestCommand command = new ICACSRRequestCommand(ICACSR);
            SendDeviceCommand("ICACSRRequest", command);
        }

        [NodeFunction(DisplayName = "Transfer Anchor Request")]
        public void TransferAnchorRequest()
        {
            // TransferAnchorRequest and TransferAnchorComplete carry no arguments, so null is
            // passed as the payload.
            SendDeviceCommand("TransferAnchorRequest", null);
        }

        [NodeFunction(DisplayName = "Transfer Anchor Complete")]
        public void TransferAnchorComplete()
        {
            SendDeviceCommand("TransferAnchorComplete", null);
        }

        #endregion

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // No attribute IDs are mapped here, so every call throws, including one for ID 0.
            throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            string commandName = requestedCommand.GetArgument<string>("command_name");
            // Only ICACSRRequest and TransferAnchorRequest have response types to convert Result
            // into. A success result for TransferAnchorComplete reaches the default branch and
            // throws. A null command name matches no case in a string switch, so it lands there
            // too.
            switch (commandName)
            {
                case "ICACSRRequest":
                    successMessage.Result.To<ICACSRResponseCommand>();
                    break;
                case "TransferAnchorRequest":
                    successMessage.Result.To<TransferAnchorResponseCommand>();
                    break;
                default:
                    throw new MatterUnknownClusterSuccessResultException("No success handler for response to device command " + commandName + ".");
            }
        }
    }
}
