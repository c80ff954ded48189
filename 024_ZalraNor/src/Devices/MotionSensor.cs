/*
 * Describes a motion sensor for accessory discovery as a node with one required reference and four
 * optional status references. OnCreate builds each reference and gives it a fixed Iid.
 * OnStartAsync appends them to the inherited ReferenceList after the base start. GetAccessoryData
 * wraps that list in a single HAPService on the base accessory. Discovery gets null unless Motion
 * Detected reports IsSet and the base class supplies an accessory.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{
    /// <summary>
    /// Node that defines a Motion Sensor Service.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Motion Sensor", Icon = "MotionSensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class MotionSensor : HAPDevice
    {
        #region Fields

        /// <summary>
        /// The one required reference: GetAccessoryData returns null until its IsSet reports true,
        /// so the node is not advertised without it.
        /// </summary>
        private MotionDetected motionDetected;
        /// <summary>
        /// This and the other status fields below are optional. They are created, numbered and
        /// listed like the required one, but GetAccessoryData never checks whether they are set.
        /// </summary>
        private StatusActive statusActive;
        private StatusFault statusFault;
        private StatusTampered statusTampered;
        private StatusLowBattery statusLowBattery;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public MotionSensor()
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        public MotionSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets Motion Detected Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Motion Detected", Category = "\tRequired", Description = "This characteristic indicates if motion (e.g. a person moving) was detected.")]
        public MotionDetected MotionDetectedReference
        {
            get => motionDetected;
            // Writes the field first and then raises OnPropertyChanged, so handlers read the new
            // reference. There is no equality check, so assigning the same instance again still
            // raises the event.
            set
            {
                motionDetected = value;
                OnPropertyChanged(nameof(MotionDetectedReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Active Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Active", Category = "Optional", Description = "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
        public StatusActive StatusActiveReference
        {
            get => statusActive;
            set
            {
                statusActive = value;
                OnPropertyChanged(nameof(StatusActiveReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Fault Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Fault", Category = "Optional", Description = "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n0 - No Fault\r\n1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => statusFault;
            set
            {
                statusFault = value;
                OnPropertyChanged(nameof(StatusFaultReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Tampered Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Tampered", Category = "Optional", Description = "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non - tampered state.\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get => statusTampered;
            set
            {
                statusTampered = value;
                OnPropertyChanged(nameof(StatusTamperedReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Low Battery Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Low Battery", Category = "Optional", Description = "This characteristic describes an accessoryʼs battery status. A status of 1 indicates that the battery level of the accessory is low. Value should return to 0 when the battery charges to a level thats above the low threshold.\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
        public StatusLowBattery StatusLowBatteryReference
        {
            get => statusLowBattery;
            set
            {
                statusLowBattery = value;
                OnPropertyChanged(nameof(StatusLowBatteryReference));
            }
        }

        #endregion

        #region BHomeKitNode Implementation

        /// <summary>
        /// Replaces every reference with a fresh instance through its property, so each assignment
        /// also raises OnPropertyChanged. It then numbers the references in field order.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            MotionDetectedReference = new MotionDetected();
            StatusActiveReference = new StatusActive();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();
            StatusLowBatteryReference = new StatusLowBattery();

            // Iid values run 9 to 13, one per reference, so no two references in this device share
            // a value. They start just above the 8 that GetAccessoryData passes to HAPService.
            MotionDetectedReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
        }

        /// <summary>
        /// Appends to ReferenceList only after the base start has finished. The add order here
        /// becomes the order of the list handed to HAPService during discovery.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The same objects that OnCreate numbered are added, so each entry carries its Iid
            // into the service.
            ReferenceList.Add(MotionDetectedReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
        }

        #endregion

        #region IAccessoryDiscovery Implementation

        public override Accessory GetAccessoryData()
        {
            // The required check runs before the base call, so an unset reference skips
            // base.GetAccessoryData entirely. MotionDetectedReference must be non-null here, or
            // this call throws.
            if (!MotionDetectedReference.IsSet())
            {
                return null;
            }

            Accessory accessory = base.GetAccessoryData();
            // The base class can also decline by returning null, and that null is passed straight
            // through with no service added.
            if (accessory == null)
            {
                return null;
            }

            // One service is built from the whole ReferenceList, optional references included
            // whether set or not. "85" and 8 are passed to the HAPService constructor unchanged.
            HAPService motionSensorService = new HAPService("85", 8, ReferenceList);
            accessory.Services.Add(motionSensorService);

            return accessory;
        }

        #endregion
    }
}
