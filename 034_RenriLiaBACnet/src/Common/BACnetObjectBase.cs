/*
 * Base for a node that mirrors one object on a BACnet device. It finds its device through Host,
 * registers which properties to read when started, and turns property lists that are read or
 * notified into its own settings and present value. Batch reads arrive through
 * UpdateReportedValues, which first drops a present value that the write tracker rejects and then
 * hands the rest to UpdateValues, whose present value goes to the subclass's SetPresentValue.
 * Subscriptions follow ReadType and COVSubscriptionId, where -1 means none is held. Values to be
 * written are coerced to the type named by ValueTag, which is learned from the last present value
 * read.
 */
using BOSCommon.Data.Events;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using RenriLia.BACnet.Driver;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.BACnet.Common
{
    [Serializable]
    public abstract class BACnetObjectBase : BOSCommon.Node.Common.NodeBase
    {
        /// <summary>
        /// Looked up through Host on each access, so it is null whenever Host is null.
        /// </summary>
        public BACnetDevice BacnetDevice => (BACnetDevice)Host?.GetParentObject(typeof(BACnetDevice));

        /// <summary>
        /// Used only by driver. UI will not editable value anyway.
        /// </summary>
        [NonSerialized]
        private bool _COVSubscriptionPending;

        private BACnetReadType _readType;
        private int _ObjectInstance;
        private BacnetObjectTypes _ObjectType;
        private string _ObjectName;
        private string _Description;
        private BacnetApplicationTags _ValueTag;
        /// <summary>
        /// -1 means no subscription is held; OnCreate sets it, and both OnStopAsync and ReadType
        /// check for it before unsubscribing.
        /// </summary>
        private int _COVSubscriptionId;

        /// <summary>
        /// The backing field is not serialized, so a deserialized object starts with this false;
        /// setting it still raises a change notification like the stored settings do.
        /// </summary>
        public bool COVSubscriptionPending
        {
            get
            {
                return _COVSubscriptionPending;
            }
            set
            {
                _COVSubscriptionPending = value;
                OnPropertyChanged("COVSubscriptionPending");
            }
        }

        /// <summary>
        /// Per-object list of properties to read, filled in OnStartAsync here and in subclasses and
        /// then trimmed as reads are reported.
        /// </summary>
        public BACnetPropertyReadHandler BACnetPropertyReader = new BACnetPropertyReadHandler();

        /// <summary>
        /// Snapshot of the present value that the program last wrote, kept until the device reports it
        /// back. Used to steer the process programs away from stale or out of order feedback.
        ///
        /// Not stored as node settings, and not kept between runs: the value the device reports then
        /// is still "the last one we wrote" but the device may have changed since, so what was
        /// written here would only be stale. After a driver restart the bus starts out undisturbed.
        /// </summary>
        internal PresentValueWrites PresentValueWrites { get; } = new PresentValueWrites();

        protected BACnetObjectBase()
        {
        }

        protected BACnetObjectBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Starts with no subscription, so a stop or a change of read type will not try to
            // cancel one that was never made.
            COVSubscriptionId = -1;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Name and description are fetched once and then dropped from the list, while present
            // value stays listed for every later read.
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_DESCRIPTION);
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_OBJECT_NAME);
            BACnetPropertyReader.AddReadProperty(BacnetPropertyIds.PROP_PRESENT_VALUE);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Only an object that holds a subscription id unsubscribes, and only when the device
            // chain leads to a BACnetDriver.
            if (COVSubscriptionId != -1)
            {
                if (BacnetDevice?.BACnet?.Driver is BACnetDriver driver)
                    driver.COVUnsubscribe(this);
            }
        }

        [NodeSetting(DisplayName = "Object Instance", ReadOnly = false)]
        public int ObjectInstance
        {
            get { return _ObjectInstance; }
            set
            {
                _ObjectInstance = value;
                OnPropertyChanged("ObjectInstance");
            }
        }

        [NodeSetting(DisplayName = "Object Type", ReadOnly = true)]
        public BacnetObjectTypes ObjectType
        {
            get { return _ObjectType; }
            set
            {
                _ObjectType = value;
                OnPropertyChanged("ObjectType");
            }
        }

        [NodeSetting(DisplayName = "Object Name", ReadOnly = true)]
        public string ObjectName
        {
            get { return _ObjectName; }
            set
            {
                _ObjectName = value;
                OnPropertyChanged("ObjectName");
            }
        }

        [NodeSetting(DisplayName = "Description", ReadOnly = true)]
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        [NodeSetting(DisplayName = "Value Tag", ReadOnly = true, Hidden = false)]
        public BacnetApplicationTags ValueTag
        {
            get { return _ValueTag; }
            set
            {
                _ValueTag = value;
                OnPropertyChanged("ValueTag");
            }
        }

        [NodeSetting(DisplayName = "COV Subscription Id", Description = "Used for SubscribeCOV service. Positive value indicates that this object sent a subscribe request with this id.", ReadOnly = true)]
        public int COVSubscriptionId
        {
            get { return _COVSubscriptionId; }
            set
            {
                _COVSubscriptionId = value;
                OnPropertyChanged("COVSubscriptionId");
            }
        }

        [NodeSetting(DisplayName = "Read Type", Description = "Defines how value is read. MinuteRead reads value every minute. CyclicalRead reads one value per time that is defined in main BACnet node. SubscribeCOV receives notifications of changes from BACnet device. SubscribeCOV should be used when possible to minimize network traffic.", Category = "Status")]
        public BACnetReadType ReadType
        {
            get
            {
                return _readType;
            }
            set
            {
                // Setting the same type again does nothing, so no duplicate subscribe is sent.
                if (_readType != value)
                {
                    // While the link is down or the device is offline, only the setting changes
                    // and nothing is sent. A switch between two non-COV types sends nothing
                    // either.
                    if ((BacnetDevice?.BACnet?.Connected ?? false) && (BacnetDevice?.Online ?? false))
                    {
                        // Leaving SubscribeCOV cancels the subscription if one is held, and
                        // entering it from any other type requests one.
                        if (_readType == BACnetReadType.SubscribeCOV)
                        {
                            if (BacnetDevice?.BACnet?.Driver is BACnetDriver driver)
                            {
                                if (COVSubscriptionId != -1)
                                    driver.COVUnsubscribe(this);
                            }
                        }
                        else if (value == BACnetReadType.SubscribeCOV)
                        {
                            if (BacnetDevice?.BACnet?.Driver is BACnetDriver driver)
                            {
                                driver.COVSubscribe(this);
                            }
                        }
                    }

                    // Stored after the driver calls, so during those calls ReadType still returns
                    // the old type.
                    _readType = value;
                    OnPropertyChanged("ReadType");
                }
            }
        }

        [NodeFunction(DisplayName = "Read", Description = "Send read request.")]
        public void Read()
        {
            BacnetDevice.BACnet.ReadProperty(this);
        }

        [NodeFunction(DisplayName = "Clear Value")]
        public void ClearValue()
        {
            // Writes an empty BacnetValue to Present_Value, then reads back so the node shows what
            // the device holds afterwards.
            BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, new BacnetValue());
            Read();
        }

        /// <summary>
        /// Applies a batch read from the device, dropping a Present_Value sighting that was taken
        /// before a write to this object had been carried out, so that the program behind the
        /// object keeps thinking what it wrote.
        ///
        /// <param name="sampledAt">Driver relative time at which the request that read these values was sent.</param>
        /// </summary>
        internal void UpdateReportedValues(List<BacnetPropertyValue> values, TimeSpan sampledAt)
        {
            // Only the first Present_Value entry is checked, and FindIndex gives -1 when the batch
            // has none.
            int presentValue = values.FindIndex(x => x.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE);

            if (presentValue >= 0)
            {
                var sampled = values[presentValue].value;

                // An entry whose value list is null or empty passes through untouched. When the
                // tracker rejects the first value, the entry is removed from the caller's own
                // list. For example, a batch of Object_Name and Present_Value still updates the
                // name while the present value keeps what was written.
                if (sampled is { Count: >= 1 } && !PresentValueWrites.Accepts(sampled[0].Value, sampledAt))
                {
                    values.RemoveAt(presentValue);

                    BacnetDevice?.WriteDebug(DebugLogSourceType.Driver, "Present value skipped", $"{Host?.Name}: sampled before a write to it settled.");
                }
            }

            // Runs even after a removal, so the other properties in the same batch still apply.
            UpdateValues(values);
        }

        public virtual void UpdateValues(List<BacnetPropertyValue> values)
        {
            foreach (BacnetPropertyValue value in values)
            {
                // A property with no value list is skipped, and for the rest only the first
                // element is used.
                if (value.value == null)
                    continue;

                if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_DESCRIPTION)
                {
                    string description = value.value[0].Value.ToString();

                    // Assigned only when different, so an unchanged reading raises no change
                    // notification.
                    if (Description != description)
                    {
                        Description = description;
                    }
                }
                else if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OBJECT_NAME)
                {
                    string name = value.value[0].Value.ToString();

                    if (ObjectName != name)
                    {
                        ObjectName = name;
                    }
                }
                else if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE)
                {
                    // The tag is stored before SetPresentValue, so ValueTag matches the value the
                    // subclass receives and later writes through GetBACnetValue use it.
                    BacnetApplicationTags tag = value.value[0].Tag;

                    if (ValueTag != tag)
                    {
                        ValueTag = tag;
                    }

                    SetPresentValue(value.value[0].Value);
                }
            }
        }

        /// <summary>
        /// Each subclass stores the raw value in its own typed form.
        /// </summary>
        public abstract void SetPresentValue(object newValue);

        public BacnetAddress GetAddress() => BacnetDevice?.GetAddress();

        /// <summary>
        /// Builds the id from the stored type, with ObjectInstance cast to uint.
        /// </summary>
        public BacnetObjectId GetId() => new BacnetObjectId(ObjectType, (uint)ObjectInstance);

        /// <summary>
        /// Builds a value for writing, tagged with the tag last read from the device and coerced to
        /// match it.
        /// </summary>
        protected BacnetValue GetBACnetValue(object value) => new BacnetValue(ValueTag, ConvertValue(value));

        private object ConvertValue(object value)
        {
            // Example: with ValueTag REAL an int 21 becomes the float 21.0, and with ENUMERATED a
            // 3 becomes 3u. Convert throws when the input cannot be coerced.
            switch (ValueTag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    return Convert.ToString(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    return Convert.ToBoolean(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    return Convert.ToUInt32(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    return Convert.ToInt32(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    // Converted through double, then narrowed to float.
                    return (float)Convert.ToDouble(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    return Convert.ToDouble(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    return Convert.ToUInt32(value);

                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                    // Bit strings are parsed from the value's string form.
                    return BacnetBitString.Parse(Convert.ToString(value));
            }

            // Any tag not listed sends the value as it was given.
            return value;
        }

        public override void MinuteTick(DateTime time)
        {
            base.MinuteTick(time);

            // No polling while the link is down or the device is offline.
            if (!BacnetDevice.BACnet.Connected || !BacnetDevice.Online)
                return;

            // Only MinuteRead objects poll here, once per minute tick; every other read type does
            // nothing in this method.
            if (ReadType == BACnetReadType.MinuteRead)
            {
                BacnetDevice.BACnet.PollProperty(this);
            }
        }
    }
}
