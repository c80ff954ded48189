/*
 * Publishes a temperature sensor as an accessory with one service. The service is built from a
 * required current-temperature reference and four optional status references. OnCreate creates all
 * five references and numbers them 9 to 13. OnStartAsync appends them in that order to the
 * inherited ReferenceList after the base start. GetAccessoryData returns null until the
 * temperature reference is set; otherwise it adds a service built from the whole list to the base
 * accessory.
 */
using System;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{

    /// <summary>
    /// Serializable goes with the SerializationInfo constructor; NodeInfo gives the display name,
    /// icon and two semicolon-separated parent entries.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Temperature Sensor", Icon = "TemperatureSensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class TemperatureSensor : HAPDevice
    {
        /// <summary>
        /// Each field is null until OnCreate runs, so calling GetAccessoryData before creation
        /// would fail on the IsSet call.
        /// </summary>
        private CurrentTemperature _CurrentTemperatureReference;
        private StatusActive _StatusActiveReference;
        private StatusFault _StatusFaultReference;
        private StatusTampered _StatusTamperedReference;
        private StatusLowBattery _StatusLowBatteryReference;

        #region public methods
        public TemperatureSensor() { }
        /// <summary>
        /// Passes stored state to the base class; no field of this class is assigned here.
        /// </summary>
        public TemperatureSensor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion

        #region public properties
        /// <summary>
        /// This is the one reference GetAccessoryData checks; the 0 to 100 range is only attribute
        /// text, and nothing in this class checks it.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "Current Temperature", Description =
            "This characteristic describes the current temperature of the environment " +
            "in Celsius irrespective of display units chosen. Minimum value is 0, " +
            "maximum value is 100.")]
        public CurrentTemperature CurrentTemperatureReference
        {
            get => _CurrentTemperatureReference;
            // Each assignment raises a notification under the property name, whether or not the
            // value changed.
            set
            {
                _CurrentTemperatureReference = value;
                OnPropertyChanged(nameof(CurrentTemperatureReference));
            }
        }
        
        /// <summary>
        /// Optional: this reference is listed in the service but never checked before publishing.
        /// </summary>
        [NodeSetting(Category = "Optional", DisplayName = "Status Active", Description =
            "This characteristic describes an accessoryʼs current working status. A value " +
            "of true indicates that the accessory is active and is functioning without " +
            "any errors.")]
        public StatusActive StatusActiveReference
        {
            get => _StatusActiveReference;
            set
            {
                _StatusActiveReference = value;
                OnPropertyChanged(nameof(StatusActiveReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Status Fault", Description =
            "This characteristic describes an accessory which has a fault. A non-zero " +
            "value indicates that the accessory has experienced a fault that may be " +
            "interfering with its intended functionality. A value of 0 indicates that " +
            "there is no fault.\r\n" +
            "0 - No Fault\r\n" +
            "1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => _StatusFaultReference;
            set
            {
                _StatusFaultReference = value;
                OnPropertyChanged(nameof(StatusFaultReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Status Tampered", Description =
            "This characteristic describes an accessory which has been tampered with. A " +
            "status of 1 indicates that the accessory has been tampered with. Value " +
            "should return to 0 when the accessory has been reset to a non - tampered " +
            "state.\r\n" +
            "0 - Accessory is not tampered\r\n" +
            "1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get => _StatusTamperedReference;
            set
            {
                _StatusTamperedReference = value;
                OnPropertyChanged(nameof(StatusTamperedReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Status Low Battery", Description =
            "This characteristic describes an accessoryʼs battery status. A status of 1 " +
            "indicates that the battery level of the accessory is low. Value should " +
            "return to 0 when the battery charges to a level thats above the low " +
            "threshold.\r\n" +
            "0 - Battery level is normal\r\n" +
            "1 - Battery level is low")]
        public StatusLowBattery StatusLowBatteryReference
        {
            get => _StatusLowBatteryReference;
            set
            {
                _StatusLowBatteryReference = value;
                OnPropertyChanged(nameof(StatusLowBatteryReference));
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Base creation runs first; then every reference gets a new object before any Iid is set,
        /// so none of the Iid assignments meets a null.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            CurrentTemperatureReference = new();
            StatusActiveReference = new();
            StatusFaultReference = new();
            StatusTamperedReference = new();
            StatusLowBatteryReference = new();
            
            // Iid values 9 to 13 are distinct within this device and match the order of the
            // ReferenceList additions; the service itself is given 8.
            CurrentTemperatureReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
        }
        
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            
            // These are added only after the base start completes, so the service built later
            // lists them in this order.
            ReferenceList.Add(CurrentTemperatureReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
        }

        #region HAP Methods
        public override HAP.Accessory GetAccessoryData()
        {
            // For example, with all four status values set but no temperature, the method returns
            // null and the status values are not published.
            if (!CurrentTemperatureReference.IsSet())
                return null;

            var accessory = base.GetAccessoryData();

            // A null from the base is passed on too, so callers cannot tell which check failed.
            if (accessory == null)
                return null;

            // The service receives the fixed type string, 8 and every reference in ReferenceList.
            var service = new HAPService("8A", 8, ReferenceList);

            accessory.Services.Add(service);

            return accessory;
        }
        #endregion
        #endregion
    }
}
