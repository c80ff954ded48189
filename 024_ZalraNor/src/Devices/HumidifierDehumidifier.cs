/*
 * Represents a humidity-control unit as a HAPDevice node holding ten characteristic references.
 * Four of them are required: Active, current relative humidity, and the current and target
 * humidifier-dehumidifier states. OnCreate builds each reference through its setter and numbers
 * them 9 to 18. OnStartAsync appends them in that order to the inherited ReferenceList once the
 * base start completes. GetAccessoryData yields null until all four required references report
 * IsSet, then adds one HAPService over ReferenceList to the Accessory from the base. Each setter
 * swaps the stored object and announces the change, and the later stages read the properties as
 * they stand.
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
    /// HomeKit HumidifierDehumidifier.
    /// Defined in HomeKit Developer Guide.
    /// HumidifierDehumidifier represents a device which has a capability to humidify or dehumidify current humidity towards target humidity. This device is supposed to be standalone device.
    /// HumidifierDehumidifier device can represents a device like a humidity control device. 
    /// HumidifierDehumidifier cannot control temperature. 
    /// </summary>
    [NodeInfo(DisplayName = "Humidifier Dehumidifier", Icon = "Humidifier.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class HumidifierDehumidifier : HAPDevice
    {
        #region Required Service Properties

        /// <summary>
        /// Humidity Control Active Reference.
        /// </summary>
        private Active active;

        /// <summary>
        /// Humidity Control Current Relative Humidity Reference.
        /// </summary>
        private CurrentRelativeHumidity currentRelativeHumidity;

        /// <summary>
        /// Humidity Control Current Humidifier Dehumidifier State Reference.
        /// </summary>
        private CurrentHumidifierDehumidifierState currentHumidifierDehumidifierState;

        /// <summary>
        /// Humidity Control Target Humidifier Dehumidifier State Reference.
        /// </summary>
        private TargetHumidifierDehumidifierState targetHumidifierDehumidifierState;

        /// <summary>
        /// Active Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Active", Category = "\tRequired", Description = "The Active characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Inactive\r\n1 - Active")]
        public Active ActiveReference
        {
            get
            {
                return this.active;
            }
            set
            {
                // The field is replaced unconditionally, including with null or the object already
                // held, and a change notification naming ActiveReference follows every assignment.
                // The nine other reference properties behave the same way.
                this.active = value;
                this.OnPropertyChanged(nameof(this.ActiveReference));
            }
        }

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
                // HumiditySensor also uses this reference type as its single required reference,
                // but the objects are separate. Each device's OnCreate makes its own
                // CurrentRelativeHumidity, with Iid 10 here and Iid 9 there.
                this.currentRelativeHumidity = value;
                this.OnPropertyChanged(nameof(this.CurrentRelativeHumidityReference));
            }
        }

        /// <summary>
        /// Current Humidifier Dehumidifier State Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Current Humidifier Dehumidifier State", Category = "\tRequired", Description = "This characteristic describes the current state of a humidifier or/and a dehumidifier. Minimum value is 0, maximum value is 3. Meaning of values:\r\n0 - Inactive\r\n1 - Idle\r\n2 - Humidifying\r\n3 - Dehumidifying")]
        public CurrentHumidifierDehumidifierState CurrentHumidifierDehumidifierStateReference
        {
            get
            {
                return this.currentHumidifierDehumidifierState;
            }
            set
            {
                // The description gives the current state as 0 to 3, while the target state below
                // is 0 to 2. This setter enforces neither range and does not look inside the
                // reference.
                this.currentHumidifierDehumidifierState = value;
                this.OnPropertyChanged(nameof(this.CurrentHumidifierDehumidifierStateReference));
            }
        }

        /// <summary>
        /// Target Humidifier Dehumidifier State Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Target Humidifier Dehumidifier State", Category = "\tRequired", Description = "This characteristic describes the target state of a humidifier or/and a dehumidifier. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Humidifier or Dehumidifier\r\n1 - Humidifier\r\n2 - Dehumidifier")]
        public TargetHumidifierDehumidifierState TargetHumidifierDehumidifierStateReference
        {
            get
            {
                return this.targetHumidifierDehumidifierState;
            }
            set
            {
                // Assigning here changes only the field. ReferenceList keeps the object
                // OnStartAsync appended, so replacing a reference after start leaves the list
                // pointing at the earlier one.
                this.targetHumidifierDehumidifierState = value;
                this.OnPropertyChanged(nameof(this.TargetHumidifierDehumidifierStateReference));
            }
        }
        #endregion

        #region Optional Service Properties

        /// <summary>
        /// Humidity Control Relative Humidity Dehumidifier Threshold Reference.
        /// </summary>
        private RelativeHumidityDehumidifierThreshold relativeHumidityDehumidifierThreshold;

        /// <summary>
        /// Humidity Control Relative Humidity Humidifier Threshold Reference.
        /// </summary>
        private RelativeHumidityHumidifierThreshold relativeHumidityHumidifierThreshold;

        /// <summary>
        /// Humidity Control Rotation Speed Reference.
        /// </summary>
        private RotationSpeed rotationSpeed;

        /// <summary>
        /// Humidity Control Swing Mode Reference.
        /// </summary>
        private SwingMode swingMode;

        /// <summary>
        /// Humidity Control Water Level Reference.
        /// </summary>
        private WaterLevel waterLevel;

        /// <summary>
        /// Humidity Control Lock Physical Controls Reference.
        /// </summary>
        private LockPhysicalControls lockPhysicalControls;

        /// <summary>
        /// Relative Humidity Dehumidifier Threshold Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Relative Humidity Dehumidifier Threshold", Category = "Optional", Description = "This characteristic describes the relative humidity dehumidifier threshold. The value of this characteristic represents the maximum relative humidity that must be reached before dehumidifier is turned on. Minimum value is 0, maximum value is 100.")]
        public RelativeHumidityDehumidifierThreshold RelativeHumidityDehumidifierThresholdReference
        {
            get
            {
                return this.relativeHumidityDehumidifierThreshold;
            }
            set
            {
                // The dehumidifier threshold is described as a maximum and the humidifier
                // threshold as a minimum, both 0 to 100. This class never compares the two or
                // checks either against the current humidity.
                this.relativeHumidityDehumidifierThreshold = value;
                this.OnPropertyChanged(nameof(this.RelativeHumidityDehumidifierThresholdReference));
            }
        }

        /// <summary>
        /// Relative Humidity Humidifier Threshold Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Relative Humidity Humidifier Threshold", Category = "Optional", Description = "This characteristic describes the relative humidity humidifier threshold. The value of this characteristic represents the minimum relative humidity that must be reached before humidifier is turned on. Minimum value is 0, maximum value is 100.")]
        public RelativeHumidityHumidifierThreshold RelativeHumidityHumidifierThresholdReference
        {
            get
            {
                return this.relativeHumidityHumidifierThreshold;
            }
            set
            {
                this.relativeHumidityHumidifierThreshold = value;
                this.OnPropertyChanged(nameof(this.RelativeHumidityHumidifierThresholdReference));
            }
        }

        /// <summary>
        /// Rotation Speed Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Rotation Speed", Category = "Optional", Description = "This characteristic describes the rotation speed of a fan. Minimum value is 0, maximum value is 100.")]
        public RotationSpeed RotationSpeedReference
        {
            get
            {
                return this.rotationSpeed;
            }
            set
            {
                // Rotation speed receives Iid 15 in this class but 13 in HeaterCooler, so each
                // device numbers its references by its own ordering rather than by reference type.
                this.rotationSpeed = value;
                this.OnPropertyChanged(nameof(this.RotationSpeedReference));
            }
        }

        /// <summary>
        /// Swing Mode Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Swing Mode", Category = "Optional", Description = "This characteristic describes if swing mode is enabled. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Swing Disabled\r\n1 - Swing Enabled\r\n")]
        public SwingMode SwingModeReference
        {
            get
            {
                return this.swingMode;
            }
            set
            {
                this.swingMode = value;
                this.OnPropertyChanged(nameof(this.SwingModeReference));
            }
        }

        /// <summary>
        /// Water Level Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Water Level", Category = "Optional", Description = "This characteristic describes the current water level in percentage. Minimum value is 0, maximum value is 100.")]
        public WaterLevel WaterLevelReference
        {
            get
            {
                return this.waterLevel;
            }
            set
            {
                // Like every optional reference here, the water level is left out of the IsSet
                // test in GetAccessoryData. OnCreate always creates it and OnStartAsync always
                // lists it, so it reaches the HAPService whether or not it reports IsSet.
                this.waterLevel = value;
                this.OnPropertyChanged(nameof(this.WaterLevelReference));
            }
        }

        /// <summary>
        /// Lock Physical Controls Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Lock Physical Controls", Category = "Optional", Description = "This characteristic describes a way to lock a set of physical controls on an accessory (e.g. child lock). Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Control Lock Disabled\r\n1 - Control Lock Enabled\r\n")]
        public LockPhysicalControls LockPhysicalControlsReference
        {
            get
            {
                return this.lockPhysicalControls;
            }
            set
            {
                this.lockPhysicalControls = value;
                this.OnPropertyChanged(nameof(this.LockPhysicalControlsReference));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public HumidifierDehumidifier()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Binary Deserialization Constructor.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public HumidifierDehumidifier(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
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
            // The base initialisation completes first. Each of the ten constructions then goes
            // through a property setter, so every reference is announced as it is created.
            base.OnCreate();
            this.ActiveReference = new Active();
            this.CurrentRelativeHumidityReference = new CurrentRelativeHumidity();
            this.CurrentHumidifierDehumidifierStateReference = new CurrentHumidifierDehumidifierState();
            this.TargetHumidifierDehumidifierStateReference = new TargetHumidifierDehumidifierState();
            this.RelativeHumidityDehumidifierThresholdReference = new RelativeHumidityDehumidifierThreshold();
            this.RelativeHumidityHumidifierThresholdReference = new RelativeHumidityHumidifierThreshold();
            this.RotationSpeedReference = new RotationSpeed();
            this.SwingModeReference = new SwingMode();
            this.WaterLevelReference = new WaterLevel();
            this.LockPhysicalControlsReference = new LockPhysicalControls();

            // Numbering happens only after all ten objects exist, because setting Iid on a field
            // that is still null would throw. The sequence 9 to 18 matches the order in which
            // OnStartAsync appends the references.
            this.ActiveReference.Iid = 9;
            this.CurrentRelativeHumidityReference.Iid = 10;
            this.CurrentHumidifierDehumidifierStateReference.Iid = 11;
            this.TargetHumidifierDehumidifierStateReference.Iid = 12;
            this.RelativeHumidityDehumidifierThresholdReference.Iid = 13;
            this.RelativeHumidityHumidifierThresholdReference.Iid = 14;
            this.RotationSpeedReference.Iid = 15;
            this.SwingModeReference.Iid = 16;
            this.WaterLevelReference.Iid = 17;
            this.LockPhysicalControlsReference.Iid = 18;
        }

        /// <summary>
        /// OnStartAsync Override.
        /// </summary>
        /// <returns>Task.</returns>
        protected override async Task OnStartAsync()
        {
            // The base start is awaited first, so any entries it adds to ReferenceList precede
            // this device's references.
            await base.OnStartAsync();
            // Ten Add calls, in Iid order, with optional references included unconditionally.
            // Nothing here tests IsSet or skips an object already present.
            this.ReferenceList.Add(this.ActiveReference);
            this.ReferenceList.Add(this.CurrentRelativeHumidityReference);
            this.ReferenceList.Add(this.CurrentHumidifierDehumidifierStateReference);
            this.ReferenceList.Add(this.TargetHumidifierDehumidifierStateReference);
            this.ReferenceList.Add(this.RelativeHumidityDehumidifierThresholdReference);
            this.ReferenceList.Add(this.RelativeHumidityHumidifierThresholdReference);
            this.ReferenceList.Add(this.RotationSpeedReference);
            this.ReferenceList.Add(this.SwingModeReference);
            this.ReferenceList.Add(this.WaterLevelReference);
            this.ReferenceList.Add(this.LockPhysicalControlsReference);
        }

        /// <summary>
        /// Virtual method that gets the Accessory data format.
        /// </summary>
        /// <returns>Accessory Data.</returns>
        public override Accessory GetAccessoryData()
        {
            // All required references must be set.
            if (this.ActiveReference.IsSet() == false ||
                this.CurrentRelativeHumidityReference.IsSet() == false ||
                this.CurrentHumidifierDehumidifierStateReference.IsSet() == false ||
                this.TargetHumidifierDehumidifierStateReference.IsSet() == false)
            {
                // The || chain stops at the first unset reference. For example, with Active and
                // current humidity set but the current state unset, the target state is never
                // queried and null comes back without the base being consulted.
                return null;
            }
            // The base is reached only once all four required references report IsSet. If it
            // yields null, that null is returned and no service is built.
            Accessory accessoryData = base.GetAccessoryData();
            if (accessoryData == null)
            {
                return null;
            }

            // One service is created over the full ReferenceList, including optional references
            // that were never set, and appended to the Services of the Accessory the base
            // supplied.
            HAPService service = new HAPService("BD", 8u, this.ReferenceList);
            accessoryData.Services.Add(service);
            return accessoryData;
        }
    }
}
