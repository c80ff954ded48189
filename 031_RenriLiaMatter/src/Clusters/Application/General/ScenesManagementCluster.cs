using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Interfaces;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.ScenesManagement;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ScenesManagement;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Scene Management
    /// </summary>
    [Serializable]
    public class ScenesManagementCluster :
            ClusterBase
    {
        /// <summary>
        /// Enum for attribute IDs.
        /// </summary>
        private enum AttributeId
        {
            /// <summary>
            /// The Fabric Index of the Last Fabric Index that Invoked a Scene Configuration Change
            /// </summary>
            LastConfiguredBy = 0x00,

            /// <summary>
            /// The number of scenes supported per endpoint and Fabric
            /// </summary>
            SceneTableSize = 0x01,

            /// <summary>
            /// List of each accessing fabric's Scene usage information
            /// </summary>
            FabricSceneInfo = 0x02,
        }

        /// <summary>
        /// Feature bits read from FeatureMap; only bit 0 (scene names) is named here, so other bits
        /// set by a device show no description.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// The Description text is what FeaturesString shows for this flag in the Info
            /// category.
            /// </summary>
            [Description("Scene Names")]
            SN = 0b00000001,
        }

        /// <summary>
        /// Enum for cluster responsable commands.
        /// </summary>
        private enum RespondableCommand
        {
            /// <summary>
            /// The AddScene command Add a scene to the scene table.
            /// </summary>
            AddScene,

            /// <summary>
            /// The ViewScene command is used to query the attributes values corresponding to
            /// an ExtensionFieldSetStruct of the scene corresponding to the SceneID field.
            /// </summary>
            ViewScene,

            /// <summary>
            /// The RemoveScene command is used to remove the scene corresponding to the SceneID
            /// field from the scene table.
            /// </summary>
            RemoveScene,

            /// <summary>
            /// The RemoveAllScenes command is used to remove all scenes corresponding to the
            /// GroupID field from the scene table.
            /// </summary>
            RemoveAllScenes,

            /// <summary>
            /// The StoreScene command Store a scene in the scene table.
            /// </summary>
            StoreScene,

            /// <summary>
            /// The GetSceneMembership command is used to get the scene membership values of a
            /// group.
            /// </summary>
            GetSceneMembership,

            /// <summary>
            /// The CopyScene command is used to copy a scene or a group of scenes to a new scene
            /// or group of scenes.
            /// </summary>
            CopyScene,
        }

        /// <summary>
        /// Constructor to initialize an instance with attribute values.
        /// </summary>
        /// <param name="attributeValueObjects">List of attribute objects containing attribute IDs and values.</param>
        public ScenesManagementCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ScenesManagement, "Scenes Management", attributeValueObjects)
        {
        }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public ScenesManagementCluster()
            : base()
        {
        }
        /// <inheritdoc />
        public override bool IsHidden => true;

        /// <inheritdoc />
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;


        /// <summary>
        /// Gets features.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Gets supported features in description string format.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        /// <summary>
        /// Gets the cluster type.
        /// </summary>
        /// <inheritdoc />
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// Null until the device reports the attribute; SetAttributeCore always stores a number, so
        /// a null reported value would go through Convert.ToUInt64 rather than being kept as null.
        /// </summary>
        private ulong? _lastConfiguredBy;

        /// <summary>
        /// The Fabric Index of the Last Fabric Index that Invoked a Scene Configuration Change
        /// </summary>
        [NodeSetting(DisplayName = "Last Configured By", ReadOnly = true)]
        public ulong? LastConfiguredBy
        {
            // Setters raise OnPropertyChanged every time, even when the value does not change, so
            // the node view refreshes on each report.
            get => _lastConfiguredBy;
            set
            {
                _lastConfiguredBy = value;
                OnPropertyChanged(nameof(LastConfiguredBy));
            }
        }

        /// <summary>
        /// Stays 0 until the device reports the table size; 0 therefore also means "not yet
        /// reported".
        /// </summary>
        private ushort _sceneTableSize;

        /// <summary>
        /// The number of scenes supported per endpoint and Fabric
        /// </summary>
        [NodeSetting(DisplayName = "Scene Table Size", ReadOnly = true)]
        public ushort SceneTableSize
        {
            get => _sceneTableSize;
            set
            {
                _sceneTableSize = value;
                OnPropertyChanged(nameof(SceneTableSize));
            }
        }

        /// <summary>
        /// Starts empty rather than null so the setting can be shown before the first report
        /// arrives.
        /// </summary>
        private List<SceneInfoStruct> _fabricSceneInfo = new List<SceneInfoStruct>();

        /// <summary>
        /// List of each accessing fabric's Scene usage information
        /// </summary>
        [NodeSetting(DisplayName = "Fabric Scene Info", ReadOnly = true)]
        public List<SceneInfoStruct> FabricSceneInfo
        {
            // The list is replaced as a whole on each report; items added through this getter
            // raise no change notification of their own.
            get => _fabricSceneInfo;
            set
            {
                _fabricSceneInfo = value;
                OnPropertyChanged(nameof(FabricSceneInfo));
            }
        }
        #region Cluster Member Functions

        /// <summary>
        /// Add Scene
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        /// <param name="sceneId">The SceneID field is the scene identifier within a group.</param>
        /// <param name="transitionTime">A 32-bit unsigned int field that denotes the amount of time to transition to this scene in milliseconds.</param>
        /// <param name="sceneName">The SceneName is an optional identifier for the scene. If provided, this string SHOULD follow the ZigBee ZCL string type guidelines and use UTF-8 format.</param>
        /// <param name="extensionFieldSetStructs">List of ExtensionFieldSetStruct</param>
        [NodeFunction(DisplayName = "Add Scene")]
        public void AddScene(ushort groupId, byte sceneId, uint transitionTime, string sceneName, List<ExtensionFieldSetStruct> extensionFieldSetStructs)
        {
            // The request goes out under the method name, and HandleSuccessResponse matches the
            // same string through "command_name", so renaming the method would break response
            // handling.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.AddSceneCommand(groupId, sceneId, transitionTime, sceneName, extensionFieldSetStructs);
            SendDeviceCommand(nameof(AddScene), command);
        }

        /// <summary>
        /// View Scene
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        /// <param name="sceneId">The SceneID field is the scene identifier within a group.</param>
        [NodeFunction(DisplayName = "View Scene")]
        public void ViewScene(ushort groupId, byte sceneId)
        {
            // The device's reply is decoded as ViewSceneResponseCommand in HandleSuccessResponse;
            // the decoded result is not stored on this cluster.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.ViewSceneCommand(groupId, sceneId);
            SendDeviceCommand(nameof(ViewScene), command);
        }

        /// <summary>
        /// Remove Scene
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        /// <param name="sceneId">The SceneID field is the scene identifier within a group.</param>
        [NodeFunction(DisplayName = "Remove Scene")]
        public void RemoveScene(ushort groupId, byte sceneId)
        {
            // The command name sent must match the "RemoveScene" case in HandleSuccessResponse.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.RemoveSceneCommand(groupId, sceneId);
            SendDeviceCommand(nameof(RemoveScene), command);
        }

        /// <summary>
        /// Remove All Scenes
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        [NodeFunction(DisplayName = "Remove All Scenes")]
        public void RemoveAllScenes(ushort groupId)
        {
            // A groupId of 0 selects scenes not associated with any group, according to the
            // parameter description.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.RemoveAllScenesCommand(groupId);
            SendDeviceCommand(nameof(RemoveAllScenes), command);
        }

        /// <summary>
        /// Store Scene
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        /// <param name="sceneId">The SceneID field is the scene identifier within a group.</param>
        [NodeFunction(DisplayName = "Store Scene")]
        public void StoreScene(ushort groupId, byte sceneId)
        {
            // The command name sent must match the "StoreScene" case in HandleSuccessResponse.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.StoreSceneCommand(groupId, sceneId);
            SendDeviceCommand(nameof(StoreScene), command);
        }

        /// <summary>
        /// Recall Scene
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        /// <param name="sceneId">The SceneID field is the scene identifier within a group.</param>
        /// <param name="transitionTime">A 32-bit unsigned int field that denotes the amount of time to transition to this scene in milliseconds.</param>
        [NodeFunction(DisplayName = "Recall Scene")]
        public void RecallScene(ushort groupId, byte sceneId, uint transitionTime)
        {
            // The command name sent must match the "RecallScene" case in HandleSuccessResponse;
            // the device replies with a status only, so there is no response to decode.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.RecallSceneCommand(groupId, sceneId, transitionTime);
            SendDeviceCommand(nameof(RecallScene), command);
        }

        /// <summary>
        /// Get Scene Membership
        /// </summary>
        /// <param name="groupId">The GroupID indicates which group the scene belongs to, or 0 if it is not associated with any group.</param>
        [NodeFunction(DisplayName = "Get Scene Membership")]
        public void GetSceneMembership(ushort groupId)
        {
            // The command name sent must match the "GetSceneMembership" case in
            // HandleSuccessResponse.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.GetSceneMembershipCommand(groupId);
            SendDeviceCommand(nameof(GetSceneMembership), command);
        }

        /// <summary>
        /// Copy Scene
        /// </summary>
        /// <param name="mode">The Mode field is a bitmap field indicating actions that take place during the execution of this command.</param>
        /// <param name="groupIdentifierFrom">The GroupIdentifierFrom is the group identifier of the scene to be copied.</param>
        /// <param name="sceneIdentifierFrom">The SceneIdentifierFrom is the scene identifier of the scene to be copied.</param>
        /// <param name="groupIdentifierTo">The GroupIdentifierTo is the group identifier of the copied scene.</param>
        /// <param name="sceneIdentifierTo">The SceneIdentifierTo is the scene identifier of the copied scene.</param>
        [NodeFunction(DisplayName = "Copy Scene")]
        public void CopyScene(CopyModeBitmap mode, ushort groupIdentifierFrom, byte sceneIdentifierFrom, ushort groupIdentifierTo, byte sceneIdentifierTo)
        {
            // Parameters are passed in the order source group, source scene, target group, target
            // scene; swapping them would copy in the wrong direction.
            var command = new RenriLia.Matter.Models.Commands.ScenesManagement.Request.CopySceneCommand(mode, groupIdentifierFrom, sceneIdentifierFrom, groupIdentifierTo, sceneIdentifierTo);
            SendDeviceCommand(nameof(CopyScene), command);
        }
        #endregion

        #region Cluster Attributes

        /// <inheritdoc />
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // Any uint can be cast to the enum; attribute IDs without a case reach the default
            // branch and throw.
            var attributeIdAsEnum = (AttributeId)attributeId;
            switch (attributeIdAsEnum)
            {
                case AttributeId.LastConfiguredBy:
                    // Convert.ToUInt64 turns a null value into 0 rather than null, so a null
                    // report shows as 0.
                    LastConfiguredBy = Convert.ToUInt64(value);
                    break;
                case AttributeId.SceneTableSize:
                    // Convert.ToUInt16 throws OverflowException for values above 65535 or below 0.
                    SceneTableSize = Convert.ToUInt16(value);
                    break;
                case AttributeId.FabricSceneInfo:
                    {
                        // The list is rebuilt from scratch, so the stored value always mirrors the
                        // latest report and never merges with an earlier one.
                        FabricSceneInfo = new List<SceneInfoStruct>();

                        // A null value gives an empty list; an element that is not a JObject
                        // throws InvalidCastException and leaves the list partly filled.
                        foreach (var itemValue in (JArray)value ?? new JArray())
                        {
                            var itemAsStruct = new SceneInfoStruct((JObject)itemValue);
                            FabricSceneInfo.Add(itemAsStruct);
                        }

                        break;
                    }
                default:
                    // Throwing here lets the caller see attributes this cluster does not model.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion

        #region Command Response Handlers

        /// <inheritdoc />
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The name is the one passed to SendDeviceCommand by the member functions above.
            var commandName = requestedCommand.GetArgument<string>("command_name");
            switch (commandName)
            {
                case "AddScene":
                    // Each case only decodes the result into its response type; a payload that
                    // does not fit throws, and the decoded object is not kept.
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.AddSceneResponseCommand>();
                    break;
                case "ViewScene":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.ViewSceneResponseCommand>();
                    break;
                case "RemoveScene":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.RemoveSceneResponseCommand>();
                    break;
                case "RemoveAllScenes":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.RemoveAllScenesResponseCommand>();
                    break;
                case "StoreScene":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.StoreSceneResponseCommand>();
                    break;
                case "GetSceneMembership":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.GetSceneMembershipResponseCommand>();
                    break;
                case "CopyScene":
                    successMessage.Result.To<RenriLia.Matter.Models.Commands.ScenesManagement.Response.CopySceneResponseCommand>();
                    break;
                case "RecallScene":
                    break;
                default:
                    // Reached by any command name without a case.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        #endregion
    }
}
