using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.ApplicationBasic;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ApplicationBasic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>
    /// Represents an Application Basic cluster.
    /// </summary>
    [Serializable]
    public class ApplicationBasicCluster : ClusterBase
    {
        /// <summary>
        /// Contsructs a new Application Basic Cluster with the provided attribute values.
        /// </summary>
        /// <param name="attributeValueObjects"></param>
        public ApplicationBasicCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ApplicationBasic, "Application Basic", attributeValueObjects) { }

        /// <summary>
        /// Constructs a new Application Basic Cluster.
        /// </summary>
        public ApplicationBasicCluster() { }

        /// <summary>
        /// Determines the maximum revision of the cluster supported by this driver.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Determines the type of this cluster.
        /// </summary>
        [NodeSettingAttribute(
            DisplayName = "Cluster Type",
            Category = "Info",
            ReadOnly = true,
            Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        private string _vendorName = string.Empty;
        /// <summary>
        /// Informs the vendor name of the device.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Vendor Name", ReadOnly = true)]
        public string VendorName
        {
            get => _vendorName;
            set
            {
                _vendorName = value;
                OnPropertyChanged(nameof(VendorName));
            }
        }

        private ushort _vendorId = 0;
        /// <summary>
        /// Informs the vendor ID of the device.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Vendor ID", ReadOnly = true)]
        public ushort VendorID
        {
            get => _vendorId;
            set
            {
                _vendorId = value;
                OnPropertyChanged(nameof(VendorID));
            }
        }

        private string _applicationName = string.Empty;
        /// <summary>
        /// Informs the application name of the device.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Application Name", ReadOnly = true)]
        public string ApplicationName
        {
            get => _applicationName;
            set
            {
                _applicationName = value;
                OnPropertyChanged(nameof(ApplicationName));
            }
        }

        private ushort _productId = 0;
        /// <summary>
        /// Informs the product ID.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Product ID", ReadOnly = true)]
        public ushort ProductID
        {
            get => _productId;
            set
            {
                _productId = value;
                OnPropertyChanged(nameof(ProductID));
            }
        }

        private ApplicationStruct _application;
        /// <summary>
        /// Informs the application of the device.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Application", ReadOnly = true)]
        public ApplicationStruct Application
        {
            get => _application;
            set
            {
                _application = value;
                OnPropertyChanged(nameof(Application));
            }
        }

        private BOSEnum _status = new BOSEnum(typeof(ApplicationStatusEnum));
        /// <summary>
        /// Informs the status of the device.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Status", ReadOnly = true)]
        public BOSEnum Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        private string _applicationVersion = string.Empty;
        /// <summary>
        /// Informs the application version of the curernt application.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Application Version", ReadOnly = true)]
        public string ApplicationVersion
        {
            get => _applicationVersion;
            set
            {
                _applicationVersion = value;
                OnPropertyChanged(nameof(ApplicationVersion));
            }
        }

        private List<ushort> _allowedVendorList = new List<ushort>();
        /// <summary>
        /// Informs a list of vendors that are allowed to communicate with the device.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Allowed Vendor List", ReadOnly = true)]
        public List<ushort> AllowedVendorList
        {
            get => _allowedVendorList;
            set
            {
                _allowedVendorList = value;
                OnPropertyChanged(nameof(AllowedVendorList));
            }
        }

        /// <summary>
        /// Sets a specific cluster attribute.
        /// </summary>
        /// <param name="attributeId">Indicates the attribute to set.</param>
        /// <param name="value">Indicates the value to set.</param>
        /// <exception cref="MatterUnknownAttributeException"></exception>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The attribute ID is cast straight to the private enum, so the device's numeric IDs
            // must match the enum's declaration order; an ID past the last member falls to the
            // default branch and throws.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.VendorName:
                    // A direct string cast, so a reported value of any other type throws an
                    // InvalidCastException rather than being converted.
                    VendorName = (string)value;
                    break;
                case AttributeId.VendorID:
                    // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, for
                    // example 70000 or -1.
                    VendorID = Convert.ToUInt16(value);
                    break;
                case AttributeId.ApplicationName:
                    ApplicationName = (string)value;
                    break;
                case AttributeId.ProductID:
                    ProductID = Convert.ToUInt16(value);
                    break;
                case AttributeId.Application:
                    // The whole struct is rebuilt from the reported object; a null or non-object
                    // value fails the JObject cast path instead of clearing the property.
                    Application = new ApplicationStruct((JObject)value);
                    break;
                case AttributeId.Status:
                    // Only the mode of the existing enum instance is changed, so the setter never
                    // runs and no change notification fires on its own.
                    Status.Mode = Convert.ToInt32(value);
                    // Forces the notification that the in-place Mode update above did not raise
                    // through the property setter.
                    ForcePropertyChange(nameof(Status));
                    break;
                case AttributeId.ApplicationVersion:
                    ApplicationVersion = (string)value;
                    break;
                case AttributeId.AllowedVendorList:
                    // The list is replaced before filling, so a report fully overwrites earlier
                    // vendors rather than merging with them.
                    AllowedVendorList = new List<ushort>();
                    // A null report yields an empty list rather than an exception.
                    var allowedVendorArray = (JArray)value ?? new JArray();
                    foreach (var token in allowedVendorArray)
                    {
                        // Each element must convert to a 16-bit unsigned value; a token outside
                        // that range makes the whole update throw partway through.
                        var vendorId = token.Value<ushort>();
                        // Adding to the new list after assignment raises no further change
                        // notification; observers see the list only at the moment it was still
                        // empty.
                        AllowedVendorList.Add(vendorId);
                    }
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Member order defines the numeric attribute IDs used by the switch above: VendorName is 0
        /// and AllowedVendorList is 7. Reordering or inserting members changes which attribute each
        /// ID maps to.
        /// </summary>
        private enum AttributeId
        {
            VendorName,
            VendorID,
            ApplicationName,
            ProductID,
            Application,
            Status,
            ApplicationVersion,
            AllowedVendorList
        }
    }
}
