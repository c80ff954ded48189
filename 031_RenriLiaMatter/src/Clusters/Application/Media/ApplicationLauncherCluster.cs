using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.ApplicationLauncher.Response;
using RenriLia.Matter.Models.Commands.ContentLauncher.Response;
using LauncherResponseCommand = RenriLia.Matter.Models.Commands.ApplicationLauncher.Response.LauncherResponseCommand;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ApplicationLauncher;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>
    /// Represents an Application Launcher cluster.
    /// </summary>
    [Serializable]
    public class ApplicationLauncherCluster : ClusterBase
    {
        /// <summary>
        /// Constructs a new Applicatiion Launcher Cluster with the provided attribute values.
        /// </summary>
        /// <param name="attributeValueObjects"></param>
        public ApplicationLauncherCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ApplicationLauncher, "Application Launcher", attributeValueObjects) { }

        /// <summary>
        /// Constructs a new Application Launcher Cluster.
        /// </summary>
        public ApplicationLauncherCluster() { }

        /// <summary>
        /// The raw feature map is reinterpreted as flags; bits with no matching member still pass
        /// through the cast.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        /// <summary>
        /// Determines the maximum revision of the cluster supported by this driver.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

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

        private List<ushort> _catalogList = new List<ushort>();
        /// <summary>
        /// Informs a list of catalogs by their vendor ID that the device supports launching application under.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Catalog List", ReadOnly = true)]
        public List<ushort> CatalogList
        {
            get => _catalogList;
            set
            {
                _catalogList = value;
                OnPropertyChanged(nameof(CatalogList));
            }
        }

        private string _currentApp = string.Empty;
        /// <summary>
        /// Informs the currently running app.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Current App", ReadOnly = true)]
        public string CurrentApp
        {
            get => _currentApp;
            set
            {
                _currentApp = value;
                OnPropertyChanged(nameof(CurrentApp));
            }
        }

        /// <summary>
        /// Sends a command to the target Matter device's Launch App method.
        /// </summary>
        /// <param name="application">The application to launch.</param>
        /// <param name="data">App-defined platform-specific data for this action.</param>
        [NodeFunction(DisplayName = "Launch App", Hidden = true)]
        public void LaunchApp(ApplicationStruct application, string data)
        {
            // The request type is fully qualified because a response namespace for a different
            // launcher is also imported.
            var requestParams = new Models.Commands.ApplicationLauncher.Request.LaunchAppCommand(application, data);

            // The command name string must match the name later read back as "command_name" in
            // HandleSuccessResponse.
            SendDeviceCommand("LaunchApp", requestParams);
        }

        /// <summary>
        /// Sends a command to the Stop App method.
        /// </summary>
        /// <param name="application">The application to stop.</param>
        [NodeFunction(DisplayName = "Stop App", Hidden = true)]
        public void StopApp(ApplicationStruct application)
        {
            var requestParams = new Models.Commands.ApplicationLauncher.Request.StopAppCommand(application);

            SendDeviceCommand("StopApp", requestParams);
        }

        /// <summary>
        /// Sends a command to the Hide App method.
        /// </summary>
        /// <param name="application">The application to hide.</param>
        [NodeFunction(DisplayName = "Hide App", Hidden = true)]
        public void HideApp(ApplicationStruct application)
        {
            var requestParams = new Models.Commands.ApplicationLauncher.Request.HideAppCommand(application);

            SendDeviceCommand("HideApp", requestParams);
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
                case AttributeId.CatalogList:
                    // The catalog list is replaced on every report, so earlier entries never
                    // persist; the additions below raise no further change notification.
                    CatalogList = new List<ushort>();
                    // A null report leaves an empty catalog list.
                    var catalogArray = (JArray)value ?? new JArray();
                    foreach (var token in catalogArray)
                    {
                        // Each element must be a plain JValue; a nested object or array makes this
                        // cast throw.
                        var v = (JValue)token;

                        CatalogList.Add(v.Value<ushort>());
                    }
                    break;
                case AttributeId.CurrentApp:
                    // A null report is treated as no running app rather than as an error.
                    var currentApp = value != null ? new ApplicationEPStruct((JObject)value) : null;
                    // Only the application ID string is kept; a missing struct, missing
                    // application or null ID all collapse to an empty string.
                    CurrentApp = currentApp?.Application?.ApplicationID ?? string.Empty;
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Informs the Node of a cluster's client-generated command response.
        /// </summary>
        /// <param name="successMessage">Represents the Matter node's success response to the request.</param>
        /// <param name="requestedCommand">Represents the command request that warranted the Matter node's response.</param>
        /// <exception cref="MatterUnknownClusterSuccessResultException"></exception>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The response is routed by the command name recorded on the original request, not by
            // the content of the result.
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                // Matches the names sent for LaunchApp, StopApp and HideApp, and the literal name
                // "Launcher"; the response is parsed, which fails on a malformed result, but
                // nothing from it is stored.
                case "LaunchApp":
                case "StopApp":
                case "HideApp":
                case nameof(RespondableCommand.Launcher):
                    var response = successMessage.Result.To<LauncherResponseCommand>();
                    break;
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <summary>
        /// Member order defines the numeric attribute IDs: CatalogList is 0 and CurrentApp is 1.
        /// </summary>
        private enum AttributeId
        {
            CatalogList,
            CurrentApp,
        }

        [Flags]
        private enum Features
        {
            [Description("Application Platform")]
            AP = 0x1,
        }

        private enum RespondableCommand
        {
            /// <summary>
            /// Its name is compared as a string against the request's command name, so renaming it
            /// changes which responses are accepted.
            /// </summary>
            Launcher
        }
    }
}
