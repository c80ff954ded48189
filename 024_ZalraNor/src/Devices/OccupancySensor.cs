/*
 * Describes an occupancy sensor for accessory discovery as a node with one required reference and
 * four optional status references. The flow is fixed: OnCreate builds and numbers the references,
 * then OnStartAsync adds them to the inherited ReferenceList. GetAccessoryData later publishes
 * that list as one HAPService. Every reference is held in a private field behind a property whose
 * setter raises OnPropertyChanged. Discovery sees null until Occupancy Detected is set.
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
    /// Node that defines a Occupancy Sensor Service.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Occupancy Sensor", Icon = "OccupancySensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class OccupancySensor : HAPDevice
    {
        #region Fields

        /// <summary>
        /// The only reference whose IsSet decides whether GetAccessoryData produces an accessory at
        /// all.
        /// </summary>
        private OccupancyDetected occupancyDetected;
        /// <summary>
        /// Optional status reference. It is listed and numbered like the others, but no method here
        /// tests it before publishing.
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
        public OccupancySensor()
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        public OccupancySensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets Occupancy Detected Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Occupancy Detected", Category = "\tRequired", Description = "This characteristic indicates if occupancy was detected (e.g. a person present). A value of 1 indicates occupancy is detected. Value should return to 0 when occupancy is not detected. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Occupancy is not detected\r\n1 - Occupancy is detected")]
        public OccupancyDetected OccupancyDetectedReference
        {
            get => occupancyDetected;
            // Assigns and then notifies under the property's own name. The same reference assigned
            // twice notifies twice, because no comparison is made.
            set
            {
                occupancyDetected = value;
                OnPropertyChanged(nameof(OccupancyDetectedReference));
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
        /// Calls base.OnCreate before building anything, then gives each property a new instance.
        /// Any reference assigned earlier is replaced, and each replacement raises
        /// OnPropertyChanged.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            OccupancyDetectedReference = new OccupancyDetected();
            StatusActiveReference = new StatusActive();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();
            StatusLowBatteryReference = new StatusLowBattery();

            // Assigned in field order as 9, 10, 11, 12 and 13. For example, StatusTampered gets 12
            // because it is the fourth reference after Occupancy Detected at 9.
            OccupancyDetectedReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
        }

        /// <summary>
        /// Runs the base start first, then adds the five references. GetAccessoryData relies on
        /// this having run, since it passes ReferenceList without adding to it.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Append order matches the Iid order from OnCreate, so the list runs from 9 up to 13.
            ReferenceList.Add(OccupancyDetectedReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
        }

        #endregion

        #region IAccessoryDiscovery Implementation

        public override Accessory GetAccessoryData()
        {
            // If Occupancy Detected is not set, null is returned at once and the base accessory is
            // never requested.
            if (!OccupancyDetectedReference.IsSet())
            {
                return null;
            }

            Accessory accessory = base.GetAccessoryData();
            // A null from the base class ends discovery for this node too, before any service is
            // attached.
            if (accessory == null)
            {
                return null;
            }

            // The entire ReferenceList goes into a single service with the string "86" and 8.
            // Optional references are not filtered here by IsSet.
            HAPService occupancySensorService = new HAPService("86", 8, ReferenceList);
            accessory.Services.Add(occupancySensorService);

            // The returned accessory is the base accessory with this one extra entry appended to
            // its Services.
            return accessory;
        }

        #endregion
    }
}
