/*
 * Models a door or window contact sensor as a HAP device node with five characteristic references:
 * the required contact state and four status flags. OnCreate creates them and assigns Iids 9 to
 * 13. OnStartAsync appends them to the inherited ReferenceList in that order. GetAccessoryData
 * publishes the list as a single service only after the contact state reports IsSet, and otherwise
 * returns null.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ZalraNor.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Contact Sensor", Icon = @"ContactSensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class ContactSensor : Base.HAPDevice
    {
        #region Private Fields

        /// <summary>
        /// This is the backing field for the required contact state that GetAccessoryData gates on.
        /// The other four fields hold optional status characteristics.
        /// </summary>
        private ContactSensorState _ContactSensorStateReference;
        private StatusActive _StatusActiveReference;
        private StatusFault _StatusFaultReference;
        private StatusTampered _StatusTamperedReference;
        private StatusLowBattery _StatusLowBatteryReference;
        #endregion

        #region Public Properties

        /// <summary>
        /// The meaning is inverted from what the name may suggest: 0 means contact is detected and
        /// 1 means it is not. This is stated in the description; nothing in this class maps or
        /// checks the values.
        /// </summary>
        [NodeSetting(DisplayName = "Contact Sensor State", Category = "\tRequired", Description = "This characteristic describes the state of a door/window contact sensor. A value of 0 indicates that the contact is detected. A value of 1 indicates that the contact is not detected. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Contact is detected\r\n1 - Contact is not detected")]
        public ContactSensorState ContactSensorStateReference
        {
            get => _ContactSensorStateReference;
            set
            {
                _ContactSensorStateReference = value;
                // The notification name must equal the property name, since it is a plain string
                // rather than derived from the property.
                OnPropertyChanged("ContactSensorStateReference");
            }
        }

        [NodeSetting(DisplayName = "Status Active", Category = @"Optional", Description = "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
        public StatusActive StatusActiveReference
        {
            get => _StatusActiveReference;
            set
            {
                _StatusActiveReference = value;
                OnPropertyChanged("StatusActiveReference");
            }
        }

        [NodeSetting(DisplayName = "Status Fault", Category = @"Optional", Description = "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - No Fault\r\n1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => _StatusFaultReference;
            set
            {
                _StatusFaultReference = value;
                OnPropertyChanged("StatusFaultReference");
            }
        }

        [NodeSetting(DisplayName = "Status Tampered", Category = @"Optional", Description = "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non-tampered state. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get => _StatusTamperedReference;
            set
            {
                _StatusTamperedReference = value;
                OnPropertyChanged("StatusTamperedReference");
            }
        }

        [NodeSetting(DisplayName = "Status Low Battery", Category = @"Optional", Description = "This characteristic describes an accessory's battery status. A status of 1 indicates that the battery level of the accessory is low. Value should return to 0 when the battery charges to a level thats above the low threshold. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
        public StatusLowBattery StatusLowBatteryReference
        {
            get => _StatusLowBatteryReference;
            set
            {
                _StatusLowBatteryReference = value;
                OnPropertyChanged("StatusLowBatteryReference");
            }
        }
        #endregion

        #region Public Constructors

        public ContactSensor()
        {
        }

        /// <summary>
        /// Deserialization passes info and ctxt to the base constructor unchanged; the body adds
        /// nothing.
        /// </summary>
        public ContactSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Protected Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            // base.OnCreate runs before this, and the references are created before their Iids are
            // set, since the Iid assignments dereference them.
            ContactSensorStateReference = new ContactSensorState();
            StatusActiveReference = new StatusActive();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();
            StatusLowBatteryReference = new StatusLowBattery();
            // With five characteristics the Iids run from 9 to 13. Adding a characteristic means
            // choosing an Iid not already used here, such as 14, and adding it to OnStartAsync as
            // well.
            ContactSensorStateReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // The references are appended after the base start in Iid order, so the service built
            // later lists the contact state first.
            ReferenceList.Add(ContactSensorStateReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null while IsSet is false for the contact state or the base accessory is null.
        /// Otherwise it returns the base accessory with one service holding all five references
        /// appended.
        /// </summary>
        public override HAP.Accessory GetAccessoryData()
        {
            if (!ContactSensorStateReference.IsSet())
                return null;
            HAP.Accessory accessory = base.GetAccessoryData();
            if (accessory == null)
                return null;
            // The "80" and 8 arguments are fixed for this class; the whole ReferenceList, optional
            // entries included, goes into the service.
            HAPService Service_ContactSensor = new HAPService(@"80", 8, ReferenceList);
            accessory.Services.Add(Service_ContactSensor);
            return accessory;
        }
        #endregion

    }
}
