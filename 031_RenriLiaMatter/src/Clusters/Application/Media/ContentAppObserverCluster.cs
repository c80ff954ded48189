/*
 * Exposes one outgoing command to the node layer and accepts its success reply. ContentAppMessage
 * wraps the data and encoding hint in a request payload and passes it to SendDeviceCommand under
 * the name "ContentAppMessage". HandleSuccessResponse later reads that same name from the
 * request's "command_name" argument and converts the result into ContentAppMessageResponseCommand.
 * The class declares no attributes or events, so SetAttributeCore rejects every attribute ID with
 * MatterUnknownAttributeException.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Commands.ContentAppObserver.Request;
using RenriLia.Matter.Models.Commands.ContentAppObserver.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Clusters.Common;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Exceptions;
namespace RenriLia.Matter.Clusters.Application.Media
{
    [Serializable]
    public class ContentAppObserverCluster : ClusterBase
    {
        /// <summary>
        /// Passes the cluster ID and display name to ClusterBase together with the attribute values
        /// received for this cluster.
        /// </summary>
        public ContentAppObserverCluster(List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0x0510, "Content App Observer", attributeValueObjects) { }

        /// <summary>
        /// Parameterless constructor: it runs ClusterBase's parameterless constructor and sets
        /// nothing here.
        /// </summary>
        public ContentAppObserverCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override RenriLia.Matter.Common.ClusterType ClusterType => RenriLia.Matter.Common.ClusterType.Application;


        #endregion
        

        #region Attributes

        

        

        #endregion

        #region Commands

        [NodeFunction(DisplayName = "Content App Message")]
        public void ContentAppMessage(string data, string encodingHint)
        {
            ContentAppMessageCommand requestPayload = new ContentAppMessageCommand(data, encodingHint);
            SendDeviceCommand("ContentAppMessage", requestPayload);
        }

        #endregion

        #region Events

        

        #endregion


        #region Responses

        

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The name read here must equal the string given to SendDeviceCommand, since the
            // switch matches exact, case-sensitive text.
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                case "ContentAppMessage": successMessage.Result.To<ContentAppMessageResponseCommand>(); break;

                default:
                    // Any other command name ends here with an exception instead of being ignored.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        private enum RespondableCommand
        {
            ContentAppMessage
        }

        #endregion

        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
