/*
 * Keeps a local copy of a device's identity and status attributes (names, IDs, versions,
 * reachability and two struct values) and turns the device's events into log messages. Attribute
 * reports come in through SetAttributeCore, which converts each raw value to the property's type
 * and assigns it; most properties are read-only and their setters just store the value and raise a
 * change notification. NodeLabel and LocalConfigDisabled are writable: their setters send a write
 * to the device, and the local field changes only when the report comes back through
 * SetAttributeCore. HandleEvent decodes JSON event payloads and writes them to the server's device
 * log.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Structs.BasicInformation;
using System;
using System.Collections.Generic;
using RenriLia.Matter.Models.Events.BasicInformation;
using BOSCommon.Log.Common;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
	public class BasicInformationCluster : ClusterBase
	{
		/// <summary>
		/// Exposes the cluster ID as a constant so other code can use it without an instance; the
		/// first constructor passes the same value to the base.
		/// </summary>
		public const ClusterId CLUSTER_ID = ClusterId.BasicInformation;

		#region Fields
		 /// <summary>
		 /// String fields start as empty strings rather than null, and SetAttributeCore keeps
		 /// reported strings that way by turning a null report into string.Empty.
		 /// </summary>
		 private ushort _dataModelRevision;
 		 private string _vendorName = string.Empty;
		 private ushort _vendorId;
 		 private string _productName = string.Empty;
		 private ushort _productId;
 		 private string _nodeLabel = string.Empty;
 		 private string _location = string.Empty;
		 private ushort _hardwareVersion;
 		 private string _hardwareVersionString = string.Empty;
		 private uint _softwareVersion;
 		 private string _softwareVersionString = string.Empty;
 		 private string _manufacturingDate = string.Empty;
 		 private string _partNumber = string.Empty;
 		 private string _productUrl = string.Empty;
 		 private string _productLabel = string.Empty;
 		 private string _serialNumber = string.Empty;
		 private bool _localConfigDisabled;
		 private bool _reachable;
 		 private string _uniqueId = string.Empty;
		 private RenriLia.Matter.Models.Structs.BasicInformation.CapabilityMinimaStruct _capabilityMinima;
		 private RenriLia.Matter.Models.Structs.BasicInformation.ProductAppearanceStruct _productAppearance;
		 private uint _specificationVersion;
		 private ushort _maxPathsPerInvoke;
		 private uint _configurationVersion;
		#endregion

		/// <summary>
		/// Members 0 through 22 follow declaration order, then ConfigurationVersion jumps to 24, so
		/// an incoming ID of 23 has no member and SetAttributeCore throws for it, as it does for
		/// any ID above 24.
		/// </summary>
		public enum AttributeId
		{
			DataModelRevision,
			VendorName,
			VendorId,
			ProductName,
			ProductId,
			NodeLabel,
			Location,
			HardwareVersion,
			HardwareVersionString,
			SoftwareVersion,
			SoftwareVersionString,
			ManufacturingDate,
			PartNumber,
			ProductUrl,
			ProductLabel,
			SerialNumber,
			LocalConfigDisabled,
			Reachable,
			UniqueId,
			CapabilityMinima,
			ProductAppearance,
			SpecificationVersion,
			MaxPathsPerInvoke,
			ConfigurationVersion = 24
		}

		/// <summary>
		/// Implicit values 0 to 3 are matched against the eventId passed to HandleEvent; any other
		/// value throws.
		/// </summary>
		private enum EventId
		{
			StartUp,
			ShutDown,
			Leave,
			ReachableChanged
		}

		public BasicInformationCluster(List<Models.MatterMessageModels.AttributeValueObject> attributeValueObjects) 
			: base(ClusterId.BasicInformation, "Basic Information", attributeValueObjects)
		{
		}

		/// <summary>
		/// Lets a caller supply its own cluster ID and display name while reusing this class's
		/// attribute and event handling.
		/// </summary>
		public BasicInformationCluster(ClusterId clusterId, string name, List<Models.MatterMessageModels.AttributeValueObject> attributeValueObjects) 
			: base(clusterId, name, attributeValueObjects)
		{
		}

		public BasicInformationCluster()
		{
		}

		public override bool IsHidden => true;
	
		/// <summary>
		/// Fixed at 5 for this class, independent of anything the device reports.
		/// </summary>
		[NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
		public override ushort BOSSupportedClusterRevision => 5;
		
		[NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
		public override ClusterType ClusterType => ClusterType.Utility;
		
		[NodeSetting(DisplayName = "Data Model Revision", ReadOnly = true)]
		public ushort DataModelRevision
		{
			get
			{
				return _dataModelRevision;
			}
			set
			{
				_dataModelRevision = value;
				this.OnPropertyChanged(nameof(DataModelRevision));
			}
		}
		[NodeSetting(DisplayName = "Vendor Name", ReadOnly = true)]
		public string VendorName
		{
			get
			{
				return _vendorName;
			}
			set
			{
				_vendorName = value;
				this.OnPropertyChanged(nameof(VendorName));
			}
		}
		[NodeSetting(DisplayName = "Vendor Id", ReadOnly = true)]
		public ushort VendorId
		{
			get
			{
				return _vendorId;
			}
			set
			{
				_vendorId = value;
				this.OnPropertyChanged(nameof(VendorId));
			}
		}
		[NodeSetting(DisplayName = "Product Name", ReadOnly = true)]
		public string ProductName
		{
			get
			{
				return _productName;
			}
			set
			{
				_productName = value;
				this.OnPropertyChanged(nameof(ProductName));
			}
		}
		[NodeSetting(DisplayName = "Product Id", ReadOnly = true)]
		public ushort ProductId
		{
			get
			{
				return _productId;
			}
			set
			{
				_productId = value;
				this.OnPropertyChanged(nameof(ProductId));
			}
		}
		[NodeSetting(DisplayName = "Node Label")]
		public string NodeLabel
		{
			get
			{
				return _nodeLabel;
			}
			set
			{
				// The setter does not store the value: it asks the device to write it, and the
				// getter keeps returning the old label until the report reaches SetAttributeCore,
				// so the notification raised here comes before the actual change.
				WriteAttribute((uint)AttributeId.NodeLabel, value);
				this.OnPropertyChanged(nameof(NodeLabel));
			}
		}
		[NodeSetting(DisplayName = "Location", ReadOnly = true)]
		public string Location
		{
			get
			{
				return _location;
			}
			set
			{
				_location = value;
				this.OnPropertyChanged(nameof(Location));
			}
		}
		[NodeSetting(DisplayName = "Hardware Version", ReadOnly = true)]
		public ushort HardwareVersion
		{
			get
			{
				return _hardwareVersion;
			}
			set
			{
				_hardwareVersion = value;
				this.OnPropertyChanged(nameof(HardwareVersion));
			}
		}
		[NodeSetting(DisplayName = "Hardware Version (string)", ReadOnly = true)]
		public string HardwareVersionString
		{
			get
			{
				return _hardwareVersionString;
			}
			set
			{
				_hardwareVersionString = value;
				this.OnPropertyChanged(nameof(HardwareVersionString));
			}
		}
		[NodeSetting(DisplayName = "Software Version", ReadOnly = true)]
		public uint SoftwareVersion
		{
			get
			{
				return _softwareVersion;
			}
			set
			{
				_softwareVersion = value;
				this.OnPropertyChanged(nameof(SoftwareVersion));
			}
		}
		[NodeSetting(DisplayName = "Software Version (string)", ReadOnly = true)]
		public string SoftwareVersionString
		{
			get
			{
				return _softwareVersionString;
			}
			set
			{
				_softwareVersionString = value;
				this.OnPropertyChanged(nameof(SoftwareVersionString));
			}
		}
		[NodeSetting(DisplayName = "Manufacturing Date", ReadOnly = true)]
		public string ManufacturingDate
		{
			get
			{
				return _manufacturingDate;
			}
			set
			{
				_manufacturingDate = value;
				this.OnPropertyChanged(nameof(ManufacturingDate));
			}
		}
		[NodeSetting(DisplayName = "Part Number", ReadOnly = true)]
		public string PartNumber
		{
			get
			{
				return _partNumber;
			}
			set
			{
				_partNumber = value;
				this.OnPropertyChanged(nameof(PartNumber));
			}
		}
		[NodeSetting(DisplayName = "Product Url", ReadOnly = true)]
		public string ProductUrl
		{
			get
			{
				return _productUrl;
			}
			set
			{
				_productUrl = value;
				this.OnPropertyChanged(nameof(ProductUrl));
			}
		}
		[NodeSetting(DisplayName = "Product Label", ReadOnly = true)]
		public string ProductLabel
		{
			get
			{
				return _productLabel;
			}
			set
			{
				_productLabel = value;
				this.OnPropertyChanged(nameof(ProductLabel));
			}
		}
		[NodeSetting(DisplayName = "Serial Number", ReadOnly = true)]
		public string SerialNumber
		{
			get
			{
				return _serialNumber;
			}
			set
			{
				_serialNumber = value;
				this.OnPropertyChanged(nameof(SerialNumber));
			}
		}
		[NodeSetting(DisplayName = "Local Config Disabled")]
		public bool LocalConfigDisabled
		{
			get
			{
				return _localConfigDisabled;
			}
			set
			{
				// Same write-through pattern as NodeLabel: the local flag is updated only by
				// SetAttributeCore once the device reports it.
				WriteAttribute((uint)AttributeId.LocalConfigDisabled, value);
				this.OnPropertyChanged(nameof(LocalConfigDisabled));
			}
		}
		[NodeSetting(DisplayName = "Reachable", ReadOnly = true)]
		public bool Reachable
		{
			get
			{
				return _reachable;
			}
			set
			{
				_reachable = value;
				this.OnPropertyChanged(nameof(Reachable));
			}
		}
		[NodeSetting(DisplayName = "Unique Id", ReadOnly = true)]
		public string UniqueId
		{
			get
			{
				return _uniqueId;
			}
			set
			{
				_uniqueId = value;
				this.OnPropertyChanged(nameof(UniqueId));
			}
		}
		[NodeSetting(DisplayName = "Capability Minima", ReadOnly = true)]
		public RenriLia.Matter.Models.Structs.BasicInformation.CapabilityMinimaStruct CapabilityMinima
		{
			get
			{
				return _capabilityMinima;
			}
			set
			{
				_capabilityMinima = value;
				this.OnPropertyChanged(nameof(CapabilityMinima));
			}
		}
		[NodeSetting(DisplayName = "Product Apperance", ReadOnly = true)]
		public RenriLia.Matter.Models.Structs.BasicInformation.ProductAppearanceStruct ProductAppearance
		{
			get
			{
				return _productAppearance;
			}
			set
			{
				_productAppearance = value;
				this.OnPropertyChanged(nameof(ProductAppearance));
			}
		}
		[NodeSetting(DisplayName = "Specification Version", ReadOnly = true)]
		public uint SpecificationVersion
		{
			get
			{
				return _specificationVersion;
			}
			set
			{
				_specificationVersion = value;
				this.OnPropertyChanged(nameof(SpecificationVersion));
			}
		}
		[NodeSetting(DisplayName = "Max Paths Per Invoke", ReadOnly = true)]
		public ushort MaxPathsPerInvoke
		{
			get
			{
				return _maxPathsPerInvoke;
			}
			set
			{
				_maxPathsPerInvoke = value;
				this.OnPropertyChanged(nameof(MaxPathsPerInvoke));
			}
		}
		[NodeSetting(DisplayName = "Configuration Version", ReadOnly = true, Description = "Version number of the node's configuration; a larger value indicates a newer configuration")]
		public uint ConfigurationVersion
		{
			get
			{
				return _configurationVersion;
			}
			set
			{
				_configurationVersion = value;
				this.OnPropertyChanged(nameof(ConfigurationVersion));
			}
		}


		#region Methods

		/// <summary>
		/// Each branch logs under the "Matter Driver" source and includes the node and endpoint
		/// IDs; when To&lt;T&gt; returns null for a payload, that event is skipped without a log
		/// line.
		/// </summary>
		public override void HandleEvent(uint eventId, JToken data)
        {
            switch ((EventId)eventId)
            {
                case EventId.StartUp:
                    // To<StartUpEvent> decodes the JSON payload; only its SoftwareVersion goes
                    // into the log line.
                    StartUpEvent startUpEvent = data.To<StartUpEvent>();
                    if (startUpEvent != null)
                    {
                        this.MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Device started up (Software version: {startUpEvent.SoftwareVersion}, Node: {this.MatterNode.Id}, Endpoint: {this.MatterEndpoint.Id}).");
                    }
                    break;
                // ShutDown never reads data, so it logs regardless of what the payload holds.
                case EventId.ShutDown:
                    this.MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Device shut down (Node: {this.MatterNode.Id}, Endpoint: {this.MatterEndpoint.Id}).");
                    break;
                case EventId.Leave:
                    LeaveEvent leaveEvent = data.To<LeaveEvent>();
                    if (leaveEvent != null)
                    {
                        // Leaving a fabric is the only event logged as a warning; the others are
                        // informational.
                        this.MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Device left fabric {leaveEvent.FabricIndex} (Node: {this.MatterNode.Id}, Endpoint: {this.MatterEndpoint.Id}).");
                    }
                    break;
                case EventId.ReachableChanged:
                    ReachableChangedEvent reachableChangedEvent = data.To<ReachableChangedEvent>();
                    if (reachableChangedEvent != null)
                    {
                        this.MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Device reachable: {reachableChangedEvent.ReachableNewValue} (Node: {this.MatterNode.Id}, Endpoint: {this.MatterEndpoint.Id}).");
                    }
                    break;
                default:
                    throw new Exceptions.MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <summary>
        /// Numeric and boolean cases rely on Convert, which maps a null report to 0 or false and
        /// throws OverflowException when a number does not fit, e.g. 70000 for a ushort attribute;
        /// string cases cast directly, so a non-string value throws InvalidCastException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
			{
case AttributeId.DataModelRevision:					DataModelRevision = Convert.ToUInt16(value);					break;
case AttributeId.VendorName:					VendorName = (string)value ?? string.Empty;					break;
case AttributeId.VendorId:					VendorId = Convert.ToUInt16(value);					break;
case AttributeId.ProductName:					ProductName = (string)value ?? string.Empty;					break;
case AttributeId.ProductId:					ProductId = Convert.ToUInt16(value);					break;
// Writes the backing field and calls ForcePropertyChange instead of using the property, because
// the NodeLabel setter would send the reported value straight back to the device through
// WriteAttribute.
case AttributeId.NodeLabel:					_nodeLabel = (string)value ?? string.Empty;					this.ForcePropertyChange(nameof(NodeLabel));					break;
case AttributeId.Location:					Location = (string)value ?? string.Empty;					break;
case AttributeId.HardwareVersion:					HardwareVersion = Convert.ToUInt16(value);					break;
case AttributeId.HardwareVersionString:					HardwareVersionString = (string)value ?? string.Empty;					break;
case AttributeId.SoftwareVersion:					SoftwareVersion = Convert.ToUInt32(value);					break;
case AttributeId.SoftwareVersionString:					SoftwareVersionString = (string)value ?? string.Empty;					break;
case AttributeId.ManufacturingDate:					ManufacturingDate = (string)value ?? string.Empty;					break;
case AttributeId.PartNumber:					PartNumber = (string)value ?? string.Empty;					break;
case AttributeId.ProductUrl:					ProductUrl = (string)value ?? string.Empty;					break;
case AttributeId.ProductLabel:					ProductLabel = (string)value ?? string.Empty;					break;
case AttributeId.SerialNumber:					SerialNumber = (string)value ?? string.Empty;					break;
// Bypasses the setter for the same reason as NodeLabel, so a device report never triggers another
// write.
case AttributeId.LocalConfigDisabled:					_localConfigDisabled = Convert.ToBoolean(value);					this.ForcePropertyChange(nameof(LocalConfigDisabled));					break;
// The new value is also pushed to the endpoint when it is a BridgedDeviceMatterEndpoint; for any
// other endpoint type the cast yields null and only the property changes.
case AttributeId.Reachable:					Reachable = Convert.ToBoolean(value);					(this.MatterEndpoint as BridgedDeviceMatterEndpoint)?.SetReachable(Reachable);					break;
case AttributeId.UniqueId:					UniqueId = (string)value ?? string.Empty;					break;
// The raw value must be a JObject or the cast throws; the struct is built from it and then
// assigned through the setter so the change notification fires, and ProductAppearance below works
// the same way.
case AttributeId.CapabilityMinima:					var capabilityMinima = new CapabilityMinimaStruct((JObject)value);
					CapabilityMinima = capabilityMinima;
					break;
case AttributeId.ProductAppearance:					var productAppearance = new ProductAppearanceStruct((JObject)value);
					ProductAppearance = productAppearance;
					break;
case AttributeId.SpecificationVersion:					SpecificationVersion = Convert.ToUInt32(value);					break;
case AttributeId.MaxPathsPerInvoke:					MaxPathsPerInvoke = Convert.ToUInt16(value);					break;
case AttributeId.ConfigurationVersion:					ConfigurationVersion = Convert.ToUInt32(value);					break;
                default:
					throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
	}
}
