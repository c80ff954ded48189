/*
 * Holds the Valid Proxies cluster's ValidProxyList attribute and sends its get-proxies request.
 * SetAttributeCore rebuilds the list from a JArray of JObjects as ValidProxyStruct items and
 * raises a change notification. GetValidProxiesRequest sends a command with no payload by name
 * through SendDeviceCommand. HandleSuccessResponse reads that name back from the original request
 * and converts the result to GetValidProxiesResponseCommand when it matches a RespondableCommand
 * member. Other attribute ids and command names throw.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Commands.ValidProxies;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Commands;
using RenriLia.Matter.Models.Structs.ValidProxies;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class ValidProxiesCluster : ClusterBase
    {


        public ValidProxiesCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ValidProxies, "Valid Proxies", attributeValueObjects)
        {
        }

        public ValidProxiesCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Attributes
        /// <summary>
        /// ValidProxyList is implicitly 0, the only attribute id SetAttributeCore accepts.
        /// </summary>
        private enum AttributeId
        {
            ValidProxyList
        }

        #region ValidProxyList
        public List<ValidProxyStruct> ValidProxyList
        {
            get => validProxyList;
            set
            {
                validProxyList = value;
                
                OnPropertyChanged(nameof(ValidProxyList));
            }
        }
        private List<ValidProxyStruct> validProxyList = new List<ValidProxyStruct>();
        #endregion
        #endregion
        #region Commands
        #region Command Responses
        private enum RespondableCommand
        {
            GetValidProxy
        }
        #endregion
        #endregion

        #region Functions
        #region GetValidProxiesRequest
        /// <summary>
        /// Only the command name is sent, because this request carries no arguments.
        /// </summary>
        [NodeFunction(DisplayName = "Get Valid Proxies Request")]
        public void GetValidProxiesRequest()
        {
            SendDeviceCommand("GetValidProxiesRequest");
        }
        #endregion
        #endregion

        /// <summary>
        /// A null value produces an empty list. A non-array value, or an element that is not a
        /// JObject, throws InvalidCastException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attributeMatch = (AttributeId)attributeId;

            switch (attributeMatch)
            {
                case AttributeId.ValidProxyList:
                {
                    // Each update starts from a new list, so proxies from an earlier report are
                    // dropped rather than merged.
                    ValidProxyList = new List<ValidProxyStruct>();
                
                    foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
                    {
                        ValidProxyStruct listItem = new ValidProxyStruct(listItemRaw);
                        
                        ValidProxyList.Add(listItem);
                    }

                    break;
                }
                default:
                    // Every attribute id other than 0 reaches this branch.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// The name read from the request's command_name argument is compared against nameof of the
        /// RespondableCommand members.
        /// </summary>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                case nameof(RespondableCommand.GetValidProxy):
                {
                    // Throws if the result cannot be converted to the
                    // GetValidProxiesResponseCommand model.
                    GetValidProxiesResponseCommand responseValue = successMessage.Result.To<GetValidProxiesResponseCommand>();
		
                    break;
                }
                default:
                    // Any command name with no matching RespondableCommand member throws here.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }
    }
}
