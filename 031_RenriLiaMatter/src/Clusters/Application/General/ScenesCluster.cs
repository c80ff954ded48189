/*
 * Mirrors a device's scene attributes as read-only node settings on a cluster marked hidden.
 * SetAttributeCore receives each attribute ID with its raw value, converts the value to the
 * matching numeric, boolean, bitmap or list type, and assigns it through a setter that raises a
 * change notification. FeatureMap is reinterpreted as the Features flags, and FeaturesString turns
 * those flags into descriptive text for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Groups;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ScenesManagement;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class ScenesCluster : Common.ClusterBase
    {
        #region Private attributes

        private byte _sceneCount;
        private byte _currentScene;
        private ushort _currentGroup;
        private bool _sceneValid;
        private NameSupportBitmap _nameSupport;
        private ulong? _lastConfiguredBy;
        private ushort _sceneTableSize;
        private List<SceneInfoStruct> _fabricSceneInfo = new();

        /// <summary>
        /// Returns true unconditionally, whatever the device reports.
        /// </summary>
        public override bool IsHidden => true;

        /// <summary>
        /// A direct cast, so any FeatureMap bits without a named Features member are still carried
        /// in the value.
        /// </summary>
        private Features SupportedFeatures => (Features)this.FeatureMap;

        #endregion

        #region Constructors

        public ScenesCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.Scenes, "Scenes", attributeValueObjects)
        {
        }

        public ScenesCluster() { }

        #endregion

        #region Tweakable device properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 5;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(this.SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting(DisplayName = "Scene Count", ReadOnly = true)]
        public byte SceneCount
        {
            get => this._sceneCount;
            set
            {
                this._sceneCount = value;
                this.OnPropertyChanged(nameof(SceneCount));
            }
        }

        [NodeSetting(DisplayName = "Current Scene", ReadOnly = true)]
        public byte CurrentScene
        {
            get => this._currentScene;
            set
            {
                this._currentScene = value;
                this.OnPropertyChanged(nameof(CurrentScene));
            }
        }

        [NodeSetting(DisplayName = "Current Group", ReadOnly = true)]
        public ushort CurrentGroup
        {
            get => this._currentGroup;
            set
            {
                this._currentGroup = value;
                this.OnPropertyChanged(nameof(CurrentGroup));
            }
        }

        [NodeSetting(DisplayName = "Scene Valid", ReadOnly = true)]
        public bool SceneValid
        {
            get => this._sceneValid;
            set
            {
                this._sceneValid = value;
                this.OnPropertyChanged(nameof(SceneValid));
            }
        }

        [NodeSetting(DisplayName = "Name Support", ReadOnly = true)]
        public NameSupportBitmap NameSupport
        {
            get => this._nameSupport;
            set
            {
                this._nameSupport = value;
                this.OnPropertyChanged(nameof(NameSupport));
            }
        }

        [NodeSetting(DisplayName = "Last Configured By", ReadOnly = true)]
        public ulong? LastConfiguredBy
        {
            get => this._lastConfiguredBy;
            set
            {
                this._lastConfiguredBy = value;
                this.OnPropertyChanged(nameof(LastConfiguredBy));
            }
        }

        [NodeSetting(DisplayName = "Scene Table Size", ReadOnly = true)]
        public ushort SceneTableSize
        {
            get => this._sceneTableSize;
            set
            {
                this._sceneTableSize = value;
                this.OnPropertyChanged(nameof(SceneTableSize));
            }
        }

        [NodeSetting(DisplayName = "Fabric Scene Info")]
        public List<SceneInfoStruct> FabricSceneInfo
        {
            get => this._fabricSceneInfo;
            set
            {
                this._fabricSceneInfo = value;
                this.OnPropertyChanged(nameof(FabricSceneInfo));
            }
        }

        #endregion

        #region Attribute handling

        /// <summary>
        /// The uint ID is cast to the private AttributeId enum, whose members run from 0
        /// (SceneCount) to 7 (FabricSceneInfo); any other ID falls to the default branch and
        /// throws.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.SceneCount:
                    // Convert.ToByte yields 0 for a null value and throws OverflowException for a
                    // number outside 0 to 255; the other scalar cases follow the same pattern
                    // within their own type ranges.
                    this.SceneCount = Convert.ToByte(value);
                    break;

                case AttributeId.CurrentScene:
                    this.CurrentScene = Convert.ToByte(value);
                    break;

                case AttributeId.CurrentGroup:
                    this.CurrentGroup = Convert.ToUInt16(value);
                    break;

                case AttributeId.SceneValid:
                    this.SceneValid = Convert.ToBoolean(value);
                    break;

                case AttributeId.NameSupport:
                    // The value is narrowed to a byte first and only then reinterpreted as
                    // NameSupportBitmap, so a value above 255 throws before the cast.
                    this.NameSupport = (NameSupportBitmap)Convert.ToByte(value);
                    break;

                case AttributeId.LastConfiguredBy:
                    this.LastConfiguredBy = Convert.ToUInt64(value);
                    break;

                case AttributeId.SceneTableSize:
                    this.SceneTableSize = Convert.ToUInt16(value);
                    break;

                case AttributeId.FabricSceneInfo:
                    // A new list replaces the old one on each report, so entries never pile up
                    // across updates; a null value leaves the list empty, and an entry that is not
                    // a JSON object throws InvalidCastException.
                    this.FabricSceneInfo = new List<SceneInfoStruct>();
                    foreach (JToken listEntry in ((JArray)value ?? new JArray()))
                    {
                        SceneInfoStruct sceneInfo = new((JObject)listEntry);
                        this.FabricSceneInfo.Add(sceneInfo);
                    }
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion

        #region Private types

        /// <summary>
        /// Members take the implicit values 0 to 7 in declaration order, and these are the IDs
        /// SetAttributeCore matches, so reordering members changes the mapping.
        /// </summary>
        private enum AttributeId : uint
        {
            SceneCount,
            CurrentScene,
            CurrentGroup,
            SceneValid,
            NameSupport,
            LastConfiguredBy,
            SceneTableSize,
            FabricSceneInfo
        }

        /// <summary>
        /// Each member is one bit: SN is 1, EX is 2, TS is 4 and FS is 8; their Description texts
        /// reach EnumHelper through FeaturesString.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Scene Names")] SN = (1 << 0),
            [Description("Explicit")] EX = (1 << 1),
            [Description("Table Size")] TS = (1 << 2),
            [Description("Fabric Scenes")] FS = (1 << 3),
        }

        #endregion
    }
}
