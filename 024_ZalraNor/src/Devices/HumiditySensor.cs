/*
 * Presents a humidity sensor as a HAPDevice node with one required reference, current relative
 * humidity, and four optional status references: active, fault, tampered and low battery. OnCreate
 * creates all five through their setters and numbers them 9 to 13. OnStartAsync appends them in
 * that order to ReferenceList after the base start. GetAccessoryData produces an Accessory only
 * when the humidity reference reports IsSet, adding a single HAPService over the list. Setters
 * replace the stored reference and raise a change notification, and the other steps use whichever
 * object each property holds when they run.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

namespace ZalraNor.Devices
{
    /// <summary>
    /// HomeKit HumiditySensor.
    /// Defined in HomeKit Developer Guide.
    /// It includes required references and optional references.
    /// </summary>
    [NodeInfo(DisplayName = "Humidity Sensor", Icon = "HumiditySensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class HumiditySensor : HAPDevice
    {
        #region Required Service Properties

        /// <summary>
        /// Humidity Sensor Current Relative Humidity Reference.
        /// </summary>
        private CurrentRelativeHumidity currentRelativeHumidity;

        /// <summary>
        /// Current Relative Humidity Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Current Relative Humidity", Category = "\tRequired", Description = "This characteristic describes the current relative humidity of the accessoryʼs environment. The value is expressed as a percentage(%). Minimum value is 0, maximum value is 100.")]
        public CurrentRelativeHumidity CurrentRelativeHumidityReference
        {
            get
            {
                return this.currentRelativeHumidity;
            }
            set
            {
                // The setter stores any value, null included, and always raises a notification
                // naming this property. Replacing the reference after start does not update
                // ReferenceList. The four status properties follow the same pattern.
                this.currentRelativeHumidity = value;
                this.OnPropertyChanged(nameof(this.CurrentRelativeHumidityReference));
            }
        }
        #endregion

        #region Optional Service Properties

        /// <summary>
        /// Humidity Sensor Status Active Reference .
        /// </summary>
        private StatusActive statusActive;

        /// <summary>
        /// Humidity Sensor Status Fault Reference .
        /// </summary>
        private StatusFault statusFault;

        /// <summary>
        /// Humidity Sensor Status Tampered Reference .
        /// </summary>
        private StatusTampered statusTampered;

        /// <summary>
        /// Humidity Sensor Status Low Battery Reference .
        /// </summary>
        private StatusLowBattery statusLowBattery;

        /// <summary>
        /// Status Active Reference .
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Status Active", Category = "Optional", Description = "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
        public StatusActive StatusActiveReference
        {
            get
            {
                return this.statusActive;
            }
            set
            {
                this.statusActive = value;
                this.OnPropertyChanged(nameof(this.StatusActiveReference));
            }
        }

        /// <summary>
        /// Status Fault Reference .
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Status Fault", Category = "Optional", Description = "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n0 - No Fault\r\n1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get
            {
                return this.statusFault;
            }
            set
            {
                // The description calls any non-zero value a fault but lists only 0 and 1. This
                // setter checks no value either way.
                this.statusFault = value;
                this.OnPropertyChanged(nameof(this.StatusFaultReference));
            }
        }

        /// <summary>
        /// Status Tampered Reference .
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Status Tampered", Category = "Optional", Description = "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non - tampered state.\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get
            {
                return this.statusTampered;
            }
            set
            {
                this.statusTampered = value;
                this.OnPropertyChanged(nameof(this.StatusTamperedReference));
            }
        }

        /// <summary>
        /// Status Low Battery Reference .
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Status Low Battery", Category = "Optional", Description = "This characteristic describes an accessoryʼs battery status. A status of 1 indicates that the battery level of the accessory is low. Value should return to 0 when the battery charges to a level thats above the low threshold.\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
        public StatusLowBattery StatusLowBatteryReference
        {
            get
            {
                return this.statusLowBattery;
            }
            set
            {
                // Optional here means only that GetAccessoryData does not test it. OnCreate
                // creates it and OnStartAsync lists it, so it is part of the HAPService whether or
                // not it reports IsSet.
                this.statusLowBattery = value;
                this.OnPropertyChanged(nameof(this.StatusLowBatteryReference));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public HumiditySensor()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Binary Deserialization Constructor.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public HumiditySensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // Nothing to do.
        }
        #endregion

        /// <summary>
        /// On Create Override.
        /// Initialize the references.
        /// </summary>
        protected override void OnCreate()
        {
            // The base initialisation runs before any reference exists. Each of the five
            // constructions then passes through its setter and raises a notification.
            base.OnCreate();
            this.CurrentRelativeHumidityReference = new CurrentRelativeHumidity();
            this.StatusActiveReference = new StatusActive();
            this.StatusFaultReference = new StatusFault();
            this.StatusTamperedReference = new StatusTampered();
            this.StatusLowBatteryReference = new StatusLowBattery();

            // Numbering follows construction so that no Iid is set on a null field. The numbers 9
            // to 13 are in the same order as the ReferenceList entries.
            this.CurrentRelativeHumidityReference.Iid = 9;
            this.StatusActiveReference.Iid = 10;
            this.StatusFaultReference.Iid = 11;
            this.StatusTamperedReference.Iid = 12;
            this.StatusLowBatteryReference.Iid = 13;
        }

        /// <summary>
        /// OnStartAsync Override.
        /// </summary>
        /// <returns>Task.</returns>
        protected override async Task OnStartAsync()
        {
            // The base start is awaited before the five references are appended, so any base
            // entries in ReferenceList come first.
            await base.OnStartAsync();
            this.ReferenceList.Add(this.CurrentRelativeHumidityReference);
            this.ReferenceList.Add(this.StatusActiveReference);
            this.ReferenceList.Add(this.StatusFaultReference);
            this.ReferenceList.Add(this.StatusTamperedReference);
            this.ReferenceList.Add(this.StatusLowBatteryReference);
        }

        /// <summary>
        /// Virtual method that gets the Accessory data format.
        /// </summary>
        /// <returns>Accessory Data.</returns>
        public override Accessory GetAccessoryData()
        {
            // All required references must be set.
            if (this.CurrentRelativeHumidityReference.IsSet() == false)
            {
                // Current humidity is the only reference tested. If all four status references are
                // set but humidity is not, null is returned and the base is never called.
                return null;
            }
            // A null Accessory from the base is passed back unchanged, without adding a service.
            Accessory accessoryData = base.GetAccessoryData();
            if (accessoryData == null)
            {
                return null;
            }

            // A single service is built over the whole ReferenceList, status references included
            // whether set or not, and appended to the base Accessory's Services.
            HAPService service = new HAPService("82", 8u, this.ReferenceList);
            accessoryData.Services.Add(service);
            return accessoryData;
        }
    }
}
