/*
 * Sends the Proxy Discovery cluster's discover request and handles its success replies.
 * ProxyDiscoverRequest wraps its three arguments in a ProxyDiscoverRequestCommand and sends it by
 * name through SendDeviceCommand. HandleSuccessResponse reads the command name from the original
 * request and converts the result to ProxyDiscoverResponseCommand when the name matches. The
 * cluster stores no attributes, so every attribute update throws.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Commands.ProxyDiscovery.Request;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Commands.ProxyDiscovery.Response;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class ProxyDiscoveryCluster : ClusterBase
    {


        public ProxyDiscoveryCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ProxyDiscovery, "Proxy Discovery", attributeValueObjects)
        {
        }

        public ProxyDiscoveryCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Commands
        #region Command Responses
        private enum RespondableCommand
        {
            ProxyDiscovery
        }
        #endregion
        #endregion
        #region Functions
        #region ProxyDiscoverRequest
        /// <summary>
        /// The arguments are passed unchanged into the command object, and the string given here
        /// becomes the command name that HandleSuccessResponse later reads back.
        /// </summary>
        public void ProxyDiscoverRequest(UInt64 sourceNodeId, UInt16 numberOfAttributePaths, UInt16 numberOfEventPaths) 
        {
            ProxyDiscoverRequestCommand command = new ProxyDiscoverRequestCommand(sourceNodeId, numberOfAttributePaths, numberOfEventPaths);

            SendDeviceCommand("ProxyDiscoverRequest", command);
        }
        #endregion
        #endregion

        /// <summary>
        /// No attribute ids are defined for this cluster, so every value routed here throws
        /// MatterUnknownAttributeException regardless of its id.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }

        /// <summary>
        /// The command_name argument is the string passed to SendDeviceCommand, and it is compared
        /// with nameof of the RespondableCommand members.
        /// </summary>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
				case nameof(RespondableCommand.ProxyDiscovery):
				{
					// Throws if the result cannot be converted to the ProxyDiscoverResponseCommand
					// model.
					ProxyDiscoverResponseCommand responseValue = successMessage.Result.To<ProxyDiscoverResponseCommand>();
		
					break;
				}
				default:
					// Any command name without a matching RespondableCommand member throws here.
					throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }
    }
}
