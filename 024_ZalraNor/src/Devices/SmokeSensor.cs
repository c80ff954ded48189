/*
 * Publishes a smoke sensor as an accessory with one service. The service is built from a required
 * smoke-detected reference and four optional status references. OnCreate creates the references
 * and gives them fixed Iid values. OnStartAsync then appends them to the inherited ReferenceList
 * once the base start has finished. GetAccessoryData wraps that list in one service on the base
 * accessory, and returns null until the smoke-detected reference reports itself set.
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
    /// Serializable works with the SerializationInfo constructor below, and NodeInfo names two
    /// semicolon-separated parent entries under which this node may be placed.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Smoke Sensor", Icon = "SmokeSensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class SmokeSensor : HAPDevice
    {
        /// <summary>
        /// Backing fields for the five references; they stay null until OnCreate assigns them, so
        /// OnCreate must run before GetAccessoryData calls IsSet on one.
        /// </summary>
        private SmokeDetected _SmokeDetectedReference;
        private StatusActive _StatusActiveReference;
        private StatusFault _StatusFaultReference;
        private StatusTampered _StatusTamperedReference;
        private StatusLowBattery _StatusLowBatteryReference;

        #region public methods
        public SmokeSensor() { }
        /// <summary>
        /// Deserialization constructor; it passes the stored state to the base class and assigns
        /// nothing in this class.
        /// </summary>
        public SmokeSensor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion

        #region public properties
        /// <summary>
        /// Required is backed by code: GetAccessoryData checks this reference alone, so the four
        /// Optional ones never block publishing.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "Smoke Detected", Description =
            "This characteristic indicates if a sensor detects abnormal levels of smoke. A value of 1 indicates that smoke levels are abnormal. Value should return to 0 when smoke levels are normal. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Smoke is not detected\r\n" +
            "1 - Smoke is detected")]
        public SmokeDetected SmokeDetectedReference
        {
            get => _SmokeDetectedReference;
            // Every assignment, including the one in OnCreate, raises a change notification under
            // the property name, even if the same object is assigned again.
            set
            {
                _SmokeDetectedReference = value;
                OnPropertyChanged(nameof(SmokeDetectedReference));
            }
        }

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
        /// The base creation runs first, then each reference gets a fresh object, so none is null
        /// when the start or HAP methods reach it.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            SmokeDetectedReference = new();
            StatusActiveReference = new();
            StatusFaultReference = new();
            StatusTamperedReference = new();
            StatusLowBatteryReference = new();

            // Iid values run 9 to 13 in the same order as the references are later added to
            // ReferenceList; each is distinct here, and the service below is given 8.
            SmokeDetectedReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
        }
        
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            
            // The order of these calls is the order of the references in the list that
            // GetAccessoryData hands to the service.
            ReferenceList.Add(SmokeDetectedReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
        }

        #region HAP Methods
        public override HAP.Accessory GetAccessoryData()
        {
            // An unset status value still lets the accessory through, but an unset smoke reading
            // returns null before the base accessory is even requested.
            if (!SmokeDetectedReference.IsSet())
                return null;

            var accessory = base.GetAccessoryData();

            if (accessory == null)
                return null;

            // The service takes the fixed type string, 8 and the whole ReferenceList, so every
            // reference added in OnStartAsync is part of it.
            var service = new HAPService("87", 8, ReferenceList);

            accessory.Services.Add(service);

            return accessory;
        }
        #endregion
        #endregion
    }
}
