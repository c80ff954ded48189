/*
 * Represents one remote BACnet device as a node under the BACnet node, which it finds through Host
 * and uses for all network requests. It holds the device's discovered identity and capability
 * values, an editable address, and live Online and LastSeen state. Changing the address or going
 * online can start further work: a device-info lookup while DeviceId is still 0, and a COV
 * subscription of all child objects through the driver. AddBACnetObjects turns discovered object
 * details into typed child nodes and skips any already present. UpdateObject later routes received
 * property values to the matching child, and ConvertSettings moves older saved address settings
 * into DeviceBacnetAddress.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using RenriLia.BACnet.Driver;
using RenriLia.BACnet.Values;

namespace RenriLia.BACnet.Common
{
    [Serializable]
    [NodeInfo(DisplayName = "Device", Icon = "Slave.svg", Info = "BACnet device.",
        Description = "BACnet device.", Parents = "RenriLia.BACnet.BACnet, RenriLia.BACnet")]
    public class BACnetDevice : NodeBase, IConvertSettings
    {
        /// <summary>
        /// Gets the BACnet library reference.
        /// </summary>
        public BACnet BACnet => (BACnet)Host?.GetParentObject(typeof(BACnet));

        /// <summary>
        /// Initializes a BACnet device instance.
        /// </summary>
        public BACnetDevice()
        { }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public BACnetDevice(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Gives a new node an empty address object, which later code relies on, since SetAddress,
        /// UpdateOnlineStatus and GetAddress call it without a null check.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Assigning through the property setter raises a change notification. It can also
            // start a device-info lookup if Host is already set at this point.
            DeviceBacnetAddress = new BACnetAddress();
        }

        #region Data

        /// <summary>
        /// Zero means the device ID is not known yet. UpdateDeviceInformationFromManualAddress and
        /// GetBACnetObjects then ask the BACnet node to look up the device information by address
        /// instead.
        /// </summary>
        private int _deviceId;

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        [NodeSetting("Device Id", ReadOnly = true)]
        public int DeviceId
        {
            get => _deviceId;
            set
            {
                _deviceId = value;
                OnPropertyChanged(nameof(DeviceId));
            }
        }

        private int _vendorId;

        /// <summary>
        /// Gets or sets the vendor ID.
        /// </summary>
        [NodeSetting("Vendor Id", ReadOnly = true)]
        public int VendorId
        {
            get => _vendorId;
            set
            {
                _vendorId = value;
                OnPropertyChanged(nameof(VendorId));
            }
        }

        private int _maxAPDU;

        /// <summary>
        /// Gets or sets the maximum APDU size.
        /// </summary>
        [NodeSetting("Max APDU", ReadOnly = true)]
        public int MaxAPDU
        {
            get => _maxAPDU;
            set
            {
                _maxAPDU = value;
                OnPropertyChanged(nameof(MaxAPDU));
            }
        }

        private BacnetSegmentations _segmentation;

        /// <summary>
        /// Gets or sets the segmentation.
        /// </summary>
        [NodeSetting("Segmentation", ReadOnly = true)]
        public BacnetSegmentations Segmentation
        {
            get => _segmentation;
            set
            {
                _segmentation = value;
                OnPropertyChanged(nameof(Segmentation));
            }
        }

        private bool _supportsCOVSubscription;

        /// <summary>
        /// Gets or sets the information if device supports subscription using BACnet COV.
        /// </summary>
        [NodeSetting("Supports COV Subscription", ReadOnly = true)]
        public bool SupportsCOVSubscription
        {
            get => _supportsCOVSubscription;
            set
            {
                _supportsCOVSubscription = value;
                OnPropertyChanged(nameof(SupportsCOVSubscription));
            }
        }

        private bool _supportsReadProperty;

        /// <summary>
        /// Gets or sets the information if device supports BACnet read property.
        /// </summary>
        [NodeSetting("Supports Read Property", ReadOnly = true)]
        public bool SupportsReadProperty
        {
            get => _supportsReadProperty;
            set
            {
                _supportsReadProperty = value;
                OnPropertyChanged(nameof(SupportsReadProperty));
            }
        }

        private bool _supportsReadPropertyMultiple;

        /// <summary>
        /// Gets or sets the information if device supports BACnet read property multiple.
        /// </summary>
        [NodeSetting("Supports Read Property Multiple", ReadOnly = true)]
        public bool SupportsReadPropertyMultiple
        {
            get => _supportsReadPropertyMultiple;
            set
            {
                _supportsReadPropertyMultiple = value;
                OnPropertyChanged(nameof(SupportsReadPropertyMultiple));
            }
        }

        private bool _supportsWriteProperty;

        /// <summary>
        /// Gets or sets the information if device supports BACnet write property.
        /// </summary>
        [NodeSetting("Supports Write Property", ReadOnly = true)]
        public bool SupportsWriteProperty
        {
            get => _supportsWriteProperty;
            set
            {
                _supportsWriteProperty = value;
                OnPropertyChanged(nameof(SupportsWriteProperty));
            }
        }

        private bool _supportsWritePropertyMultiple;

        /// <summary>
        /// Gets or sets the information if device supports BACnet write property multiple.
        /// </summary>
        [NodeSetting("Supports Write Property Multiple", ReadOnly = true)]
        public bool SupportsWritePropertyMultiple
        {
            get => _supportsWritePropertyMultiple;
            set
            {
                _supportsWritePropertyMultiple = value;
                OnPropertyChanged(nameof(SupportsWritePropertyMultiple));
            }
        }

        private BACnetAddress _deviceBacnetAddress;

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <remarks>Manually inserted address to communicate with BACnet device.</remarks>
        [NodeSetting("Address", Editor = "Devices.BACnet.BACnetAddressEditor")]
        public BACnetAddress DeviceBacnetAddress
        {
            get => _deviceBacnetAddress;
            set
            {
                // The field is replaced here, but SetAddress changes the existing object in place
                // and never reaches this setter.
                _deviceBacnetAddress = value;

                OnPropertyChanged(nameof(DeviceBacnetAddress));

                // Runs after the notification. It only queries the device when Host is set, the
                // new value is non-null and DeviceId is still 0, so a device with a known ID is
                // not looked up again.
                UpdateDeviceInformationFromManualAddress();
            }
        }

        /// <summary>
        /// A fixed label shown by the import editor; nothing in this class reads the value.
        /// </summary>
        private string _importValue = "Import BACnet Objects ->";

        /// <summary>
        /// Gets or sets the import label.
        /// </summary>
        /// <remarks>This is property only to trigger import dialog.</remarks>
        [NodeSetting("Import BACnet Objects", Category = "Import", Description =
                 "Adds selected BACnet objects as BOS nodes.", ReadOnly = true,
                 Editor = "Devices.BACnet.BACnetImportEditor")]
        public string ImportBACnetObjects
        {
            get => _importValue;
            set
            {
                _importValue = value;

                OnPropertyChanged(nameof(ImportBACnetObjects));
            }
        }

        private bool _online;

        /// <summary>
        /// Gets or sets the online status.
        /// </summary>
        [NodeValue("Online", "Online status of a device.", Template = "Label", ReadOnly = true)]
        public bool Online
        {
            get => _online;
            set
            {
                _online = value;
                OnPropertyChanged(nameof(Online));
            }
        }

        private DateTime _lastSeen;

        /// <summary>
        /// Gets or sets the last time seen.
        /// </summary>
        [NodeValue("Last Time Seen", "Last time device sent a message.", ReadOnly = true)]
        public DateTime LastSeen
        {
            get => _lastSeen;
            set
            {
                _lastSeen = value;
                OnPropertyChanged(nameof(LastSeen));
            }
        }

        #endregion

        /// <summary>
        /// Updating online status and related values.
        /// </summary>
        /// <param name="online">Online status value.</param>
        /// <param name="sentToBacnetAddress">Bacnet address for which we are getting change status.</param>
        public void UpdateOnlineStatus(bool online, BacnetAddress sentToBacnetAddress = null)
        {
            // Logging, the address check and subscription happen only when the state really
            // changes. A repeated report of the same state only refreshes LastSeen when it is
            // online.
            if (Online != online)
            {
                // A report tagged with an address the device no longer uses is dropped so it
                // cannot change the state. Calls without an address, such as the one in
                // SetAddress, always apply.
                if (sentToBacnetAddress != null && !DeviceBacnetAddress.Equals(sentToBacnetAddress))
                {
                    WriteDebug(DebugLogSourceType.Shape, "Online status change skipped due to address change",
                        $"Sent to: {sentToBacnetAddress}, Current: {DeviceBacnetAddress}");
                    return;
                }

                // Set before subscribing, so the node already shows online when subscription
                // begins.
                Online = online;
                WriteDebug(DebugLogSourceType.Shape, "Online status change", online.ToString());

                // Subscription runs only on an offline-to-online change. For example, three online
                // reports in a row give one COVSubscribeAllDeviceObjects call and three LastSeen
                // updates.
                if (online)
                {
                    // The cast yields null if the parent's driver is of another type, and then
                    // subscription is skipped. It is also skipped while the driver is
                    // disconnecting.
                    var driver = BACnet?.Driver as BACnetDriver;
                    if (driver != null && !driver.Disconnecting)
                        driver.COVSubscribeAllDeviceObjects(this);
                }
            }

            // Going offline leaves LastSeen at the last online report, so it keeps showing when
            // the device was last heard from.
            if (online)
                LastSeen = DateTime.Now;
        }

        /// <summary>
        /// Writes the property.
        /// </summary>
        /// <param name="bacnetObject">The bacnet object.</param>
        /// <param name="propertyId">The property id.</param>
        /// <param name="value">The value.</param>
        public void WriteProperty(BACnetObjectBase bacnetObject, BacnetPropertyIds propertyId, BacnetValue value)
        {
            // Passes the write to the parent BACnet node, which does the network work.
            BACnet.WriteProperty(bacnetObject, propertyId, value);
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <returns>Retruns BACnet device address.</returns>
        public BacnetAddress GetAddress()
        {
            // Converts the stored wrapper into the library address that the parent's request
            // methods take.
            return DeviceBacnetAddress.GetAddress();
        }

        /// <summary>
        /// Sets the BACnet-Address of the device.
        /// </summary>
        /// <param name="adr"></param>
        /// <returns>true if address changed</returns>
        public bool SetAddress(BacnetAddress adr)
        {
            // Returns false with no side effects when the address is unchanged, so callers can
            // call this on every message without resetting the state.
            if (!DeviceBacnetAddress.Equals(adr))
            {
                // The device is marked offline before the address changes. No address is passed,
                // so the address check in UpdateOnlineStatus cannot skip this. It must report
                // online again at the new address.
                UpdateOnlineStatus(false);
                // Changes the existing object in place, so the property setter does not run. That
                // skips its notification and its device-info lookup, which is why a change event
                // is forced next.
                DeviceBacnetAddress.SetAddress(adr);
                //Force change property event, because we cant be sure if property was changed earlier
                Host?.ForcePropertyChange(nameof(DeviceBacnetAddress));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates device information if address was manually updated.
        /// </summary>
        private void UpdateDeviceInformationFromManualAddress()
        {
            // No lookup when the node is not attached, when the address is null, or when the
            // device ID is already known.
            if (Host == null || DeviceBacnetAddress == null || DeviceId != 0)
            {
                return;
            }

            BACnet?.GetBACnetDeviceInfoWithoutId(this);
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="values">The values.</param>
        /// <param name="receivedAt">time value received (DateTime.Now.TimeOfDay)</param>
        public void UpdateObject(BacnetObjectId objectId, List<BacnetPropertyValue> values, TimeSpan receivedAt)
        {
            // Matches a child by object type and instance. With no match the values are dropped;
            // with two matches SingleOrDefault throws. The duplicate check in AddBACnetObjects
            // keeps each pair unique.
            GetObjects().SingleOrDefault(x => x.ObjectType == objectId.Type && x.ObjectInstance == objectId.Instance)?.UpdateReportedValues(values, receivedAt);
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        public List<BACnetObjectBase> GetObjects()
        {
            //if host null return new list
            if (Host == null)
            {
                // A detached node has no children to search, so it returns an empty list instead
                // of failing.
                return new List<BACnetObjectBase>();
            }

            var listToReturn = new List<BACnetObjectBase>();

            // Searches all descendants, not only direct children. A new list is built on each
            // call, so callers may change it freely.
            listToReturn.AddRange(Host.GetDescendantsNodeObjectsOfType<BACnetObjectBase>());

            return listToReturn;
        }

        /// <inheritdoc/>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            //For compatibility reasons. Version back then
            if (input.FirstOrDefault(x => x.Name == "DeviceBacnetAddress") == null)
            {
                // Old settings stored the address as separate values. This conversion runs only
                // when no DeviceBacnetAddress entry exists yet.
                var gotIPAddress = input.FirstOrDefault(x => x.Name == "IPAddress")?.Value;
                var gotPort = input.FirstOrDefault(x => x.Name == "Port")?.Value;

                // Needs both a string host and a boxed int port. They are joined as "host:port",
                // for example port 47808 gives a text ending in ":47808".
                if (gotIPAddress is string IP && gotPort is int port)
                {
                    var newAddress = new BacnetAddress(BacnetAddressTypes.IP, $"{IP}:{port}");

                    var bacnetAddress = new BACnetAddress();
                    bacnetAddress.SetAddress(newAddress);
                    // The new entry is added next to the old ones; the old entries stay in the
                    // list.
                    input.Add(new NodeSettingData("DeviceBacnetAddress", bacnetAddress));
                    // Returns early, so a complete IP and port pair wins over an MS/TP Address
                    // entry.
                    return input;
                }

                // Without a usable IP pair, an int Address entry becomes an MS/TP address on
                // network 0.
                var gotAddress = input.FirstOrDefault(x => x.Name == "Address")?.Value;

                if (gotAddress is int address)
                {
                    // BitConverter.GetBytes gives the int's four bytes in machine byte order; on a
                    // little-endian machine 5 becomes 05 00 00 00.
                    var newAddress = new BacnetAddress(BacnetAddressTypes.MSTP, 0,
                        BitConverter.GetBytes(address));

                    var bacnetAddress = new BACnetAddress();
                    bacnetAddress.SetAddress(newAddress);
                    input.Add(new NodeSettingData("DeviceBacnetAddress", bacnetAddress));
                }
            }

            // If neither old form matches, or the new entry already exists, the input is returned
            // unchanged.
            return input;
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public IList<BacnetValue> GetBACnetObjects()
        {
            // An unknown device ID is looked up first, then the parent is asked for the object
            // list.
            if (DeviceId == 0)
            {
                BACnet.GetBACnetDeviceInfoWithoutId(this);
            }

            return BACnet.GetObjectList(this);
        }

        /// <summary>
        /// Gets the number of BACnet objects.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public int GetNumberOfObjects()
        {
            // Gives the count the import editor can use with GetObjectBasicInfo, one index at a
            // time.
            return BACnet.GetNumberOfObjects(this);
        }

        /// <summary>
        /// Gets the list of basic info of BACnet objects.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public IList<BacnetValue> GetObjectBasicInfo(int objectIndex)
        {
            // The index is passed through unchecked to the parent BACnet node.
            return BACnet.GetObjectBasicInfo(this, objectIndex);
        }

        /// <summary>
        /// Gets exisitng objects in the BACnet device node.
        /// </summary>
        /// <returns>Object list</returns>
        [NodeFunction(Hidden = true)]
        public List<BACnetObjectBase> GetExistingObjects()
        {
            // Same result as GetObjects, but with no guard for a detached node.
            var listToReturn = new List<BACnetObjectBase>();

            listToReturn.AddRange(Host.GetDescendantsNodeObjectsOfType<BACnetObjectBase>());

            return listToReturn;
        }

        /// <summary>
        /// Gets the list of properties of BACnet object.
        /// </summary>
        /// <param name="objectType">Type of the BACnet object.</param>
        /// <param name="objectInstance">The instance of the BACnet object.</param>
        /// <returns>List of BACnet object properties.</returns>
        [NodeFunction(Hidden = true)]
        public List<BacnetPropertyValue> GetBACnetObjectProperties(BacnetObjectTypes objectType, uint objectInstance)
        {
            // A null result from the normal request causes one retry with the no-segmentation
            // variant. Its result, which may also be null, is returned.
            var properties = BACnet.GetObjectProperties(GetAddress(), objectType, objectInstance);

            if (properties == null)
            {
                properties = BACnet.GetObjectPropertiesNoSegmentation(GetAddress(), objectType, objectInstance);
            }

            return properties;
        }

        /// <summary>
        /// Creates node values objects for a bacnet device node.
        /// </summary>
        /// <param name="bacnetObjects">List of BACnet object details.</param>
        [NodeFunction(Hidden = true)]
        public void AddBACnetObjects(List<BACnetObjectDetails> bacnetObjects)
        {
            // Sorting builds a new list ordered by object type, then by the details' Id. The
            // caller's list is left unchanged.
            if (BACnet.EnableSorting)
            {
                List<BACnetObjectDetails> objectList = new List<BACnetObjectDetails>();

                objectList.AddRange(bacnetObjects.OrderBy(x => x.Type).ThenBy(x => x.Id));

                bacnetObjects = objectList;
            }

            foreach (var bacnetObject in bacnetObjects)
            {
                BACnetObjectBase valueObject = null;

                // Each supported standard object type maps to its own node class. Other standard
                // types leave valueObject null and are skipped below.
                switch (bacnetObject.ObjectId.Type)
                {
                    case BacnetObjectTypes.OBJECT_ANALOG_INPUT:
                        {
                            valueObject = new AnalogInput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_ANALOG_VALUE:
                        {
                            valueObject = new AnalogValue();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_ANALOG_OUTPUT:
                        {
                            valueObject = new AnalogOutput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_BINARY_VALUE:
                        {
                            valueObject = new BinaryValue();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_BINARY_INPUT:
                        {
                            valueObject = new BinaryInput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_BINARY_OUTPUT:
                        {
                            valueObject = new BinaryOutput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE:
                        {
                            valueObject = new MultiStateValue();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_MULTI_STATE_INPUT:
                        {
                            valueObject = new MultiStateInput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_MULTI_STATE_OUTPUT:
                        {
                            valueObject = new MultiStateOutput();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE:
                        {
                            valueObject = new CharacterStringValue();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_BITSTRING_VALUE:
                        {
                            valueObject = new BitStringValue();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_CALENDAR:
                        {
                            valueObject = new Calendar();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS:
                        {
                            valueObject = new NotificationClass();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_SCHEDULE:
                        {
                            valueObject = new Schedule();
                            break;
                        }
                    case BacnetObjectTypes.OBJECT_STRUCTURED_VIEW:
                        {
                            valueObject = new StructuredView();
                            break;
                        }
                    //Handle proprietary objects
                    default:
                        {
                            //Proprietary object types
                            if (bacnetObject.ObjectId.Type >= (BacnetObjectTypes)128 && bacnetObject.ObjectId.Type <= (BacnetObjectTypes)1023)
                            {
                                // Type numbers from 128 to 1023 are the BACnet range for
                                // proprietary object types. They become ProprietaryUnknown for now
                                // and may get a concrete class once their present value is
                                // checked.
                                valueObject = new ProprietaryUnknown();
                            }

                            break;
                        }
                }

                if (valueObject != null)
                {
                    // Type and instance are set first because the duplicate check and the tag
                    // below both use them.
                    valueObject.ObjectType = bacnetObject.ObjectId.Type;
                    valueObject.ObjectInstance = (int)bacnetObject.ObjectId.Instance;

                    var existingnNodes = new List<BACnetObjectBase>();
                    // An object already present anywhere under this device, with the same type and
                    // instance, is neither added again nor updated.
                    existingnNodes.AddRange(Host.GetDescendantsNodeObjectsOfType<BACnetObjectBase>().ToList().Where(x =>
                        x.ObjectType == bacnetObject.ObjectId.Type && x.ObjectInstance == (int)bacnetObject.ObjectId.Instance));

                    if (existingnNodes.Count == 0)
                    {
                        // For a proprietary object, the node class is chosen from the tag of the
                        // first present value. For example, a REAL value gives AnalogOutput, a
                        // BOOLEAN gives BinaryOutput, and an ENUMERATED gives MultiStateValue.
                        if (valueObject is ProprietaryUnknown)
                        {
                            // With no present-value property, the default entry has a null value
                            // list, so the object stays ProprietaryUnknown.
                            var propertyValue = bacnetObject.ObjectProperties.SingleOrDefault(x =>
                                x.property.propertyIdentifier == (byte)BacnetPropertyIds.PROP_PRESENT_VALUE);

                            if (propertyValue.value != null && propertyValue.value.Count > 0)
                            {
                                BACnetObjectBase temp;

                                switch (propertyValue.value[0].Tag)
                                {
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                                        {
                                            temp = new BinaryOutput();
                                            break;
                                        }
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                                        {
                                            temp = new MultiStateValue();
                                            break;
                                        }
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                                        {
                                            temp = new AnalogOutput();
                                            break;
                                        }
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                                        {
                                            temp = new CharacterStringValue();
                                            break;
                                        }
                                    default:
                                        {
                                            temp = new ProprietaryUnknown();
                                            break;
                                        }
                                }

                                // The replacement node is new, so it takes over the type and
                                // instance already set on valueObject.
                                temp.ObjectInstance = valueObject.ObjectInstance;
                                temp.ObjectType = valueObject.ObjectType;
                                valueObject = temp;
                            }
                        }

                        // The default tag is the enum name without its prefix plus the instance.
                        // For example, ANALOG_INPUT instance 3 gives "ANALOG_INPUT:3". A
                        // proprietary type with no enum name prints as its number, such as
                        // "130:7".
                        var valueName = bacnetObject.ObjectId.Type.ToString();

                        if (valueName.StartsWith("OBJECT_", StringComparison.Ordinal))
                            valueName = valueName.Substring("OBJECT_".Length, valueName.Length - "OBJECT_".Length);

                        var valueTag = $"{valueName}:{valueObject.ObjectInstance}";

                        // In any naming mode except ObjectIdentifier, the object's name property
                        // is tried first.
                        if (BACnet.GeneratedNodeNames != NameDisplayEnum.ObjectIdentifier)
                        {
                            var nodeName = string.Empty;

                            var nameProperty = bacnetObject.ObjectProperties.SingleOrDefault(x =>
                                x.property.propertyIdentifier == (byte)BacnetPropertyIds.PROP_OBJECT_NAME);

                            if (nameProperty.value != null && nameProperty.value.Count > 0)
                            {
                                // Only the first element of the name property is used, as its
                                // string form.
                                nodeName = nameProperty.value[0].Value.ToString();
                            }

                            // An empty or missing name keeps the identifier tag in every naming
                            // mode.
                            if (!string.IsNullOrEmpty(nodeName))
                            {
                                if (BACnet.GeneratedNodeNames == NameDisplayEnum.Name)
                                {
                                    valueTag = nodeName;
                                }
                                else if (BACnet.GeneratedNodeNames == NameDisplayEnum.Both)
                                {
                                    // Both mode puts the object node's string form in parentheses
                                    // after the device-reported name.
                                    valueTag = $"{nodeName} ({valueObject})";
                                }
                            }
                        }

                        // The child is attached under this device's host. It is then filled from
                        // the discovered properties, so it starts with the values read at import.
                        Host.AddSubnode(valueTag, valueObject);

                        valueObject.UpdateValues(bacnetObject.ObjectProperties);
                    }
                }
            }
        }
    }
}
