/*
 * Adds the descriptive values of a bridged device (product, vendor, location, versions, serial
 * number) and a reachability flag to a Matter endpoint node. All of them are shown as read-only
 * node settings or values. The copy constructor hands the source endpoint's id, snapshots, group
 * flag, device types, image and name to the protected base constructor. SetBasicInfoFromCluster
 * then fills the descriptive properties from the BridgedDeviceBasicInformation snapshot, falling
 * back to empty strings and false. Every setter raises a change notification for its own property,
 * so the node UI sees each update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;

namespace RenriLia.Matter
{
    [Serializable]
    [NodeInfo(DisplayName = "Bridged Matter Endpoint", Icon = "MatterWhite.svg", NodeIcon = true, Info = "Bridged Matter endpoint.")]
    public class BridgedDeviceMatterEndpoint : MatterEndpoint
    {
        /// <summary>
        /// Copies only what the base endpoint holds; the bridged-info strings, the reachability
        /// flag and PartsList start at their defaults until SetBasicInfoFromCluster or the setters
        /// fill them.
        /// </summary>
        public BridgedDeviceMatterEndpoint(MatterEndpoint sourceEndpoint)
            : base(sourceEndpoint.Id, sourceEndpoint.InitialClusterSnapshots, sourceEndpoint.IsGroupEndpoint, sourceEndpoint.EndpointDeviceType, sourceEndpoint.Image, sourceEndpoint.EndpointName)
        {
        }

        /// <summary>
        /// Leaves every field at its initializer: empty strings, an unreachable flag and an empty
        /// parts list.
        /// </summary>
        public BridgedDeviceMatterEndpoint()
        {
        }

        private string _productName = string.Empty;

        [NodeSetting(DisplayName = "Product Name", Description = "The name of the product.", Category = "Bridged Device Info", ReadOnly = true)]
        public string ProductName
        {
            get => _productName;
            set
            {
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        private string _productLabel = string.Empty;

        [NodeSetting(DisplayName = "Product Label", Description = "A user-friendly label for the product.", Category = "Bridged Device Info", ReadOnly = true)]
        public string ProductLabel
        {
            get => _productLabel;
            set
            {
                _productLabel = value;
                OnPropertyChanged(nameof(ProductLabel));
            }
        }

        private string _vendorName = string.Empty;

        [NodeSetting(DisplayName = "Vendor Name", Description = "The name of the product vendor.", Category = "Bridged Device Info", ReadOnly = true)]
        public string VendorName
        {
            get => _vendorName;
            set
            {
                _vendorName = value;
                OnPropertyChanged(nameof(VendorName));
            }
        }

        private string _location = string.Empty;

        [NodeSetting(DisplayName = "Location", Description = "The physical location of the node.", Category = "Bridged Device Info", ReadOnly = true)]
        public string Location
        {
            get => _location;
            set
            {
                _location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        private string _productUrl = string.Empty;

        [NodeSetting(DisplayName = "Product Url", Description = "The URL for product-related information.", Category = "Bridged Device Info", ReadOnly = true)]
        public string ProductUrl
        {
            get => _productUrl;
            set
            {
                _productUrl = value;
                OnPropertyChanged(nameof(ProductUrl));
            }
        }

        private string _softwareVersionString = string.Empty;

        [NodeSetting(DisplayName = "Software Version", Description = "The current software version of the node.", Category = "Bridged Device Info", ReadOnly = true)]
        public string SoftwareVersionString
        {
            get => _softwareVersionString;
            set
            {
                _softwareVersionString = value;
                OnPropertyChanged(nameof(SoftwareVersionString));
            }
        }

        private string _hardwareVersionString = string.Empty;

        [NodeSetting(DisplayName = "Hardware Version", Description = "The hardware version of the node.", Category = "Bridged Device Info", ReadOnly = true)]
        public string HardwareVersionString
        {
            get => _hardwareVersionString;
            set
            {
                _hardwareVersionString = value;
                OnPropertyChanged(nameof(HardwareVersionString));
            }
        }

        private string _serialNumberString = string.Empty;

        [NodeSetting(DisplayName = "Serial Number", Description = "The serial number of the node.", Category = "Bridged Device Info", ReadOnly = true)]
        public string SerialNumberString
        {
            get => _serialNumberString;
            set
            {
                _serialNumberString = value;
                OnPropertyChanged(nameof(SerialNumberString));
            }
        }

        private bool _reachable;

        [NodeValue(DisplayName = "Reachable", Description = "Indicates whether the node is currently reachable.", ReadOnly = true, Template = "Label")]
        public bool Reachable
        {
            get
            {
                // Host can be null before the node is attached, and then matterNode is null and
                // the getter yields false. A device reported reachable behind a parent node that
                // is not Available also reads as false.
                var matterNode = Host?.GetParentObject(typeof(MatterNode)) as MatterNode;
                return _reachable && (matterNode?.Available ?? false);
            }
            set
            {
                // Stores only the device-reported flag; the parent's availability is applied each
                // time the getter is read, not here.
                _reachable = value;
                OnPropertyChanged(nameof(Reachable));
            }
        }


        /// <summary>
        /// Starts as an empty list. The setter notifies only when the whole list is replaced;
        /// adding to or removing from the list in place raises no change event.
        /// </summary>
        private List<ushort> _partsList = [];

        [NodeSetting(Hidden = true)]
        public List<ushort> PartsList
        {
            get => _partsList;
            set
            {
                _partsList = value;
                OnPropertyChanged(nameof(PartsList));
            }
        }

        public void SetBasicInfoFromCluster()
        {
            // SingleOrDefault throws if two snapshots carry this cluster id. When none does, the
            // method returns and every property keeps its previous value.
            var basicInformation = InitialClusterSnapshots.SingleOrDefault(x => x.Id == ClusterId.BridgedDeviceBasicInformation);
            if (basicInformation == null)
                return;

            // Each read passes an empty-string default, so a missing attribute clears the property
            // rather than leaving an older value.
            ProductName = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.ProductName, string.Empty);
            ProductLabel = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.ProductLabel, string.Empty);
            ProductUrl = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.ProductUrl, string.Empty);
            VendorName = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.VendorName, string.Empty);
            Location = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.Location, string.Empty);
            SoftwareVersionString = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.SoftwareVersionString, string.Empty);
            HardwareVersionString = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.HardwareVersionString, string.Empty);
            SerialNumberString = basicInformation.GetAttribute<string>(BasicInformationAttributeEnum.SerialNumber, string.Empty);
            // Goes through the setter, so the same notification fires as for a SetReachable call.
            Reachable = basicInformation.GetAttribute<bool>(BasicInformationAttributeEnum.Reachable, false);
        }

        /// <summary>
        /// Method form of the Reachable setter; only the stored flag changes, and the getter still
        /// requires the parent node to be available.
        /// </summary>
        public void SetReachable(bool reachable)
        {
            Reachable = reachable;
        }
    }
}
