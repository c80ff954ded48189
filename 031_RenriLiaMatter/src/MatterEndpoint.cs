/*
 * Represents one Matter endpoint as a node whose child nodes are cluster objects. Construction
 * stores the raw cluster snapshots. Device types, semantic tags and the bridged flag are derived
 * from the Descriptor and BridgedDeviceBasicInformation snapshots on each read. On init the image
 * is set and AddClusterSnapshots turns each snapshot into a cluster child, skipping any already
 * present, so repeated inits do not duplicate children. Identify support goes through the first
 * Identify cluster child. IsHidden hides endpoint 0 and aggregator endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Structs.Descriptor;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Common;
using BOSCommon.Interfaces;
using RenriLia.Matter.Clusters.Application.General;

namespace RenriLia.Matter
{
    [Serializable]
    [NodeInfo(DisplayName = "Matter Endpoint", Icon = "MatterWhite.svg", NodeIcon = true, Info = "Matter endpoint.")]
    public partial class MatterEndpoint : NodeBase, IEndpoint, IHideable
    {
        /// <summary>
        /// Direct cast: it yields null when no parent is found, but it throws if the parent found
        /// is of another type.
        /// </summary>
        public MatterNode MatterNode => (MatterNode)Host.GetParentObject(typeof(MatterNode));

        /// <summary>
        /// Builds a new list from the current child nodes on every read, so changing the returned
        /// list does not add or remove clusters.
        /// </summary>
        public List<ClusterBase> Clusters
        {
            get
            {
                var list = new List<ClusterBase>();
                list.AddRange(Host.GetChildrensNodeObjectsOfType<ClusterBase>());
                return list;
            }
        }

        private List<ClusterDataSnapshot> _initialClusterSnapshots = [];

        public List<ClusterDataSnapshot> InitialClusterSnapshots
        {
            get => _initialClusterSnapshots;
            set
            {
                _initialClusterSnapshots = value;
                // IsBridgeDevice and Tags are computed from these snapshots, so their
                // notifications go out with the replacement.
                OnPropertyChanged(nameof(IsBridgeDevice));
                OnPropertyChanged(nameof(Tags));
                OnPropertyChanged(nameof(InitialClusterSnapshots));
            }
        }

        /// <summary>
        /// Get-only, so only the constructors set it; the parameterless constructor leaves it
        /// false.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool IsGroupEndpoint { get; }

        private ImageReference _image = new();

        [NodeSetting(DisplayName = "Image", Hidden = true)]
        public ImageReference Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        private ushort _id;

        [NodeSetting(DisplayName = "Endpoint Id", Category = "Info", ReadOnly = true)]
        public ushort Id
        {
            get => _id;
            set
            {
                _id = value;
                // IsHidden depends on Id, so it is notified too.
                OnPropertyChanged(nameof(IsHidden));
                OnPropertyChanged(nameof(Id));
            }
        }

        private string _endpointName = string.Empty;

        [NodeSetting(DisplayName = "Endpoint Name", Category = "Info", Hidden = true)]
        public string EndpointName
        {
            get => _endpointName;
            set
            {
                _endpointName = value;
                OnPropertyChanged(nameof(EndpointName));
            }
        }

        [NodeSetting(DisplayName = "Is Bridged Device", Hidden = true)]
        public bool IsBridgeDevice => InitialClusterSnapshots.Any(x => x.Id == ClusterId.BridgedDeviceBasicInformation);

        private List<DeviceType> _endpointDeviceType = [];

        [NodeSetting(DisplayName = "Endpoint Device Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public List<DeviceType> EndpointDeviceType
        {
            get => _endpointDeviceType;
            set
            {
                _endpointDeviceType = value;
                OnPropertyChanged(nameof(IsHidden));
                OnPropertyChanged(nameof(EndpointDeviceType));
            }
        }

        [NodeSetting(DisplayName = "Tags",
            Category = "Info",
            Description = "Semantic tags the device uses to tell this endpoint apart from its siblings.",
            ReadOnly = true)]
        public List<string> Tags => GetEndpointTags();

        /// <summary>
        /// The first Identify cluster among the children; null when Host is null or no such child
        /// exists.
        /// </summary>
        private IdentifyCluster IdentifyCluster => Host?
            .GetChildrensNodeObjectsOfType<ClusterBase>()
            .OfType<IdentifyCluster>()
            .FirstOrDefault();

        /// <summary>
        /// Gates the two members below through FilterPropertyName. An Identify cluster whose type
        /// mode is None counts as no support.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsIdentify => IdentifyCluster is not null && IdentifyCluster.IdentifyType.Mode != (int)Models.Enums.Identify.IdentifyType.None;

        [NodeSetting(
            DisplayName = "Identify Type",
            Category = "Identify",
            Description = "Type of indicator device uses to identify itself with Identify command.",
            ReadOnly = true,
            FilterPropertyName = nameof(SupportsIdentify),
            FilterPropertyValue = true
        )]
        public string IdentifyTypeDescription => IdentifyCluster?.IdentifyType.GetName() ?? "None";

        [NodeFunction(
            DisplayName = "Identify",
            Description = "Identify device by Identify Type (lasts for identifyTimeSeconds).",
            FilterPropertyName = nameof(SupportsIdentify),
            FilterPropertyValue = true
        )]
        public void Identify(ushort identifyTimeSeconds) => IdentifyCluster?.Identify(identifyTimeSeconds);

        /// <summary>
        /// Derives the device types from the Descriptor snapshot. The protected constructor below
        /// takes them as given, together with the image and name, for copying an existing endpoint.
        /// </summary>
        public MatterEndpoint(ushort id, List<ClusterDataSnapshot> clusterSnapshots, bool isGroupEndpoint = false)
        {
            Id = id;
            InitialClusterSnapshots = clusterSnapshots;
            IsGroupEndpoint = isGroupEndpoint;
            EndpointDeviceType = GetEndpointDeviceTypes();
        }

        protected MatterEndpoint(ushort id, List<ClusterDataSnapshot> clusterSnapshots, bool isGroupEndpoint, List<DeviceType> deviceTypes, ImageReference image, string endpointName)
        {
            Id = id;
            InitialClusterSnapshots = clusterSnapshots;
            IsGroupEndpoint = isGroupEndpoint;
            EndpointDeviceType = deviceTypes;
            Image = image;
            EndpointName = endpointName;
        }

        public MatterEndpoint()
        {
        }

        /// <summary>
        /// Base init runs first, then the image, then the cluster children are created from the
        /// snapshots.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            SetImageBasedOnDeviceType();
            AddClusterSnapshots();
        }

        public void AddClusterSnapshots()
        {
            // Ordering on a bool puts true first, so the BridgedDeviceBasicInformation snapshot is
            // turned into a child before all others, and the rest keep their relative order.
            foreach (var snapshot in InitialClusterSnapshots.OrderByDescending(c => c.Id == ClusterId.BridgedDeviceBasicInformation))
            {
                // Unsupported clusters all share the UnknownCluster id, so duplicates among them
                // are told apart by ActualClusterId; known clusters compare by Id.
                var alreadyExists = snapshot.Id == ClusterId.UnknownCluster ?
                    Clusters.OfType<UnknownCluster>().Any(x => x.ActualClusterId == snapshot.ActualClusterId) :
                    Clusters.Any(x => x.Id == snapshot.Id);

                if (alreadyExists)
                    continue;

                // For an unknown snapshot the parser receives the raw cluster id; otherwise it
                // receives the enum value cast to uint.
                var cluster = ClusterParserHelper.ParseCluster(snapshot.Id == ClusterId.UnknownCluster ? snapshot.ActualClusterId!.Value : (uint)snapshot.Id, snapshot.AttributeValueObjects);

                if(cluster is UnknownCluster unknownCluster)
                {
                    // IDs above 0x7FFF get the custom-cluster wording, lower ones the unsupported
                    // wording. Either way the cluster is still added as a child below.
                    var errorMessage = unknownCluster.ActualClusterId > 0x7FFF ? $"{MatterNode!.ProductName} implements a custom cluster with ID: {unknownCluster.ActualClusterId}, these are usually only supported by device manufacturer software." : $"{MatterNode!.ProductName} implements a cluster with ID: {unknownCluster.ActualClusterId}, which we don't support.";
                    MatterNode.MatterServer.LogDebugMessage(DebugLogSourceType.Error, "Device implements unsupported cluster", errorMessage);
                }

                Host.AddSubnode(cluster.Name, cluster);
            }
        }

        public string GetEndpointNameFromClusterSnapshots()
        {
            // Kept when there is neither a product name nor any device type; tags can still be
            // appended.
            var deviceName = "Unknown";

            // SingleOrDefault throws if more than one snapshot carries this id; a missing snapshot
            // or attribute gives null and falls to the device-type branch.
            var nameFromBasicInformationCluster = InitialClusterSnapshots
                .SingleOrDefault(x => x.Id == ClusterId.BridgedDeviceBasicInformation)?
                .GetAttribute<string>(BasicInformationAttributeEnum.ProductName);
            if (!string.IsNullOrEmpty(nameFromBasicInformationCluster))
            {
                deviceName = nameFromBasicInformationCluster;
            }
            else
            {
                var deviceTypes = GetEndpointDeviceTypes();
                if (deviceTypes.Count > 0)
                {
                    // Example: types Aggregator plus a value not defined in the enum give
                    // "Aggregator | UnknownDeviceType".
                    deviceName = string.Join(" | ", deviceTypes.Select(deviceType => Enum.IsDefined(deviceType) ? deviceType.ToString() : "UnknownDeviceType"));
                }
            }

            var tags = GetEndpointTags();
            if (tags.Count > 0)
            {
                // Example: name "Lamp" with tags "Left" and "Right" gives "Lamp (Left, Right)".
                deviceName += $" ({string.Join(", ", tags)})";
            }

            return deviceName;
        }

        public List<DeviceType> GetEndpointDeviceTypes()
        {
            // Returns an empty list when there is no Descriptor snapshot or no device-type array,
            // so callers never get null.
            var descriptorCluster = InitialClusterSnapshots.FirstOrDefault(x => x.Id == ClusterId.Descriptor);
            if (descriptorCluster == null)
            {
                return [];
            }

            if (descriptorCluster.GetAttribute<JArray>(DescriptorAttributeEnum.DeviceTypeList) is not { } jDeviceTypeList)
            {
                return [];
            }

            var deviceTypes = new List<DeviceType>();
            foreach (var jToken in jDeviceTypeList)
            {
                // Each array element is cast to JObject; an element that is not an object throws
                // InvalidCastException.
                var deviceTypeStruct = new DeviceTypeStruct((JObject)jToken);
                deviceTypes.Add(deviceTypeStruct.DeviceType);
            }

            return deviceTypes;
        }

        public List<string> GetEndpointTags()
        {
            var descriptorCluster = InitialClusterSnapshots.FirstOrDefault(x => x.Id == ClusterId.Descriptor);
            if (descriptorCluster == null)
            {
                return [];
            }

            if (descriptorCluster.GetAttribute<JArray>(DescriptorAttributeEnum.TagList) is not { } jTagList)
            {
                return [];
            }

            var tags = new List<string>();
            foreach (var jToken in jTagList)
            {
                // Collects only TagName from each entry, in array order.
                var tagStruct = new SemanticTagStruct((JObject)jToken);
                tags.Add(tagStruct.TagName);
            }

            return tags;
        }

        /// <summary>
        /// Example: endpoint 0 is always hidden; endpoint 3 is hidden only if one of its device
        /// types is Aggregator.
        /// </summary>
        public bool IsHidden => Id == 0 || EndpointDeviceType.Contains(DeviceType.Aggregator);
    }
}
