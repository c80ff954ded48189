/*
 * Wraps a heating-and-cooling unit as a HAPDevice node that holds ten characteristic references,
 * four of which GetAccessoryData treats as required. OnCreate builds every reference and gives
 * each a fixed Iid from 9 to 18. OnStartAsync waits for the base start, then appends the same ten
 * references to the inherited ReferenceList in the same order. GetAccessoryData produces nothing
 * until the four required references report IsSet; it then asks the base for an Accessory and adds
 * one HAPService built over ReferenceList. Each property setter replaces its reference and raises
 * a change notification, and the later steps read whatever object each property holds at that
 * time.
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
    /// HomeKit HeaterCooler.
    /// Defined in HomeKit Developer Guide.
    /// HeaterCooler represents a device which supports heating and cooling. This device is supposed to be standalone device. 
    /// HeaterCooler device can represents a device like an air conditioner. 
    /// </summary>
    [NodeInfo(DisplayName = "Heater Cooler", Icon = "HeaterCooler.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class HeaterCooler : HAPDevice
    {
        #region Required Service Properties

        /// <summary>
        /// AC Active Reference.
        /// </summary>
        private Active active;

        /// <summary>
        /// AC Current Temperature Reference.
        /// </summary>
        private CurrentTemperature currentTemperature;

        /// <summary>
        /// AC Current Heater Cooler State Reference.
        /// </summary>
        private CurrentHeaterCoolerState currentHeaterCoolerState;

        /// <summary>
        /// AC Target Heater Cooler State Reference.
        /// </summary>
        private TargetHeaterCoolerState targetHeaterCoolerState;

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
                // The setter stores the new reference with no null check or equality test and
                // always raises OnPropertyChanged with this property's own name, so reassigning
                // the same object still produces a notification. Every other reference property in
                // this class follows the same pattern.
                this.active = value;
                this.OnPropertyChanged(nameof(this.ActiveReference));
            }
        }

        /// <summary>
        /// Current Temperature Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Current Temperature", Category = "\tRequired", Description = "This characteristic describes the current temperature of the environment in Celsius irrespective of display units chosen. Minimum value is 0, maximum value is 100.")]
        public CurrentTemperature CurrentTemperatureReference
        {
            get
            {
                return this.currentTemperature;
            }
            set
            {
                // Only the field changes here, and ReferenceList is not touched. After
                // OnStartAsync has run, the list still holds the object it appended, so the list
                // and this property can then refer to different objects.
                this.currentTemperature = value;
                this.OnPropertyChanged(nameof(this.CurrentTemperatureReference));
            }
        }

        /// <summary>
        /// Current Heater Cooler State Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Current Heater Cooler State", Category = "\tRequired", Description = "This characteristic describes the current state of a heater cooler. Minimum value is 0, maximum value is 3. Meaning of values:\r\n0 - Inactive\r\n1 - Idle\r\n2 - Heating\r\n3 - Cooling")]
        public CurrentHeaterCoolerState CurrentHeaterCoolerStateReference
        {
            get
            {
                return this.currentHeaterCoolerState;
            }
            set
            {
                // The range 0 to 3 in the NodeSetting description is attribute text only; this
                // setter checks neither the reference nor any value it carries.
                this.currentHeaterCoolerState = value;
                this.OnPropertyChanged(nameof(this.CurrentHeaterCoolerStateReference));
            }
        }

        /// <summary>
        /// Target Heater Cooler State Reference.
        /// Required.
        /// </summary>
        [NodeSetting(DisplayName = "Target Heater Cooler State", Category = "\tRequired", Description = "This characteristic describes the target state of a heater cooler. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Auto\r\n1 - Heat\r\n2 - Cool")]
        public TargetHeaterCoolerState TargetHeaterCoolerStateReference
        {
            get
            {
                return this.targetHeaterCoolerState;
            }
            set
            {
                // The target state is described as 0 to 2, one step narrower than the current
                // state's 0 to 3. Nothing in this class relates the two or checks either range.
                this.targetHeaterCoolerState = value;
                this.OnPropertyChanged(nameof(this.TargetHeaterCoolerStateReference));
            }
        }
        #endregion

        #region Optional Service Properties

        /// <summary>
        /// AC Rotation Speed Reference.
        /// </summary>
        private RotationSpeed rotationSpeed;

        /// <summary>
        /// AC Temperature Display Units Reference.
        /// </summary>
        private TemperatureDisplayUnits temperatureDisplayUnits;

        /// <summary>
        /// AC Swing Mode.
        /// </summary>
        private SwingMode swingMode;

        /// <summary>
        /// Cooling Threshold Temperature.
        /// </summary>
        private CoolingThresholdTemperature coolingThresholdTemperature;

        /// <summary>
        /// AC Heating Threshold Temperature Reference.
        /// </summary>
        private HeatingThresholdTemperature heatingThresholdTemperature;

        /// <summary>
        /// AC Lock Physical Controls Reference.
        /// </summary>
        private LockPhysicalControls lockPhysicalControls;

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
                // This reference is optional only in that GetAccessoryData does not test it.
                // OnCreate still creates it and OnStartAsync still appends it, so it is passed
                // into the HAPService whether or not it reports IsSet.
                this.rotationSpeed = value;
                this.OnPropertyChanged(nameof(this.RotationSpeedReference));
            }
        }

        /// <summary>
        /// Temperature Display Units Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Temperature Display Units", Category = "Optional", Description = "This characteristic describes units of temperature used for presentation purposes. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Celsius\r\n1 - Fahrenheit\r\n")]
        public TemperatureDisplayUnits TemperatureDisplayUnitsReference
        {
            get
            {
                return this.temperatureDisplayUnits;
            }
            set
            {
                this.temperatureDisplayUnits = value;
                this.OnPropertyChanged(nameof(this.TemperatureDisplayUnitsReference));
            }
        }

        /// <summary>
        /// AC Swing Mode Reference.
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
        /// AC Cooling Threshold Temperature Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Cooling Threshold Temperature", Category = "Optional", Description = "This characteristic describes the cooling threshold in Celsius for accessories that support simultaneous heating and cooling.The value of this characteristic represents the maximum temperature that must be reached before cooling is turned on. Minimum value is 10, maximum value is 35.")]
        public CoolingThresholdTemperature CoolingThresholdTemperatureReference
        {
            get
            {
                return this.coolingThresholdTemperature;
            }
            set
            {
                // The cooling threshold is described as 10 to 35 and the heating threshold as 0 to
                // 25. Neither setter compares the two, so nothing here keeps heating at or below
                // cooling.
                this.coolingThresholdTemperature = value;
                this.OnPropertyChanged(nameof(this.CoolingThresholdTemperatureReference));
            }
        }

        /// <summary>
        /// AC Heating Threshold Temperature Reference.
        /// Optional.
        /// </summary>
        [NodeSetting(DisplayName = "Heating Threshold Temperature", Category = "Optional", Description = "This characteristic describes the heating threshold in Celsius for accessories that support simultaneous heating and cooling. The value of this characteristic represents the minimum temperature that must be reached before heating is turned on. Minimum value is 0, maximum value is 25.")]
        public HeatingThresholdTemperature HeatingThresholdTemperatureReference
        {
            get
            {
                return this.heatingThresholdTemperature;
            }
            set
            {
                this.heatingThresholdTemperature = value;
                this.OnPropertyChanged(nameof(this.HeatingThresholdTemperatureReference));
            }
        }

        /// <summary>
        /// AC Lock Physical Controls Reference.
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
        public HeaterCooler()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Binary Deserialization Constructor.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public HeaterCooler(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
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
            // The base initialisation runs first. The ten references below are then created
            // through their property setters, so each assignment also raises its change
            // notification, ten in all.
            base.OnCreate();
            this.ActiveReference = new Active();
            this.CurrentTemperatureReference = new CurrentTemperature();
            this.CurrentHeaterCoolerStateReference = new CurrentHeaterCoolerState();
            this.TargetHeaterCoolerStateReference = new TargetHeaterCoolerState();
            this.RotationSpeedReference = new RotationSpeed();
            this.TemperatureDisplayUnitsReference = new TemperatureDisplayUnits();
            this.SwingModeReference = new SwingMode();
            this.CoolingThresholdTemperatureReference = new CoolingThresholdTemperature();
            this.HeatingThresholdTemperatureReference = new HeatingThresholdTemperature();
            this.LockPhysicalControlsReference = new LockPhysicalControls();

            // The Iid values are assigned only after every reference exists. Moving these lines
            // above the constructions would dereference null fields on an instance made with the
            // parameterless constructor. The numbers run 9 to 18 in the same order OnStartAsync
            // later uses, and because each property holds a fresh object, no two references share
            // an Iid.
            this.ActiveReference.Iid = 9;
            this.CurrentTemperatureReference.Iid = 10;
            this.CurrentHeaterCoolerStateReference.Iid = 11;
            this.TargetHeaterCoolerStateReference.Iid = 12;
            this.RotationSpeedReference.Iid = 13;
            this.TemperatureDisplayUnitsReference.Iid = 14;
            this.SwingModeReference.Iid = 15;
            this.CoolingThresholdTemperatureReference.Iid = 16;
            this.HeatingThresholdTemperatureReference.Iid = 17;
            this.LockPhysicalControlsReference.Iid = 18;
        }

        /// <summary>
        /// OnStartAsync Override.
        /// </summary>
        /// <returns>Task.</returns>
        protected override async Task OnStartAsync()
        {
            // The base start is awaited before anything is appended, so any entries the base
            // places into ReferenceList come ahead of these ten.
            await base.OnStartAsync();
            // The references are appended in Iid order, 9 to 18, optional ones included. No step
            // here checks IsSet or whether an object is already in the list.
            this.ReferenceList.Add(this.ActiveReference);
            this.ReferenceList.Add(this.CurrentTemperatureReference);
            this.ReferenceList.Add(this.CurrentHeaterCoolerStateReference);
            this.ReferenceList.Add(this.TargetHeaterCoolerStateReference);
            this.ReferenceList.Add(this.RotationSpeedReference);
            this.ReferenceList.Add(this.TemperatureDisplayUnitsReference);
            this.ReferenceList.Add(this.SwingModeReference);
            this.ReferenceList.Add(this.CoolingThresholdTemperatureReference);
            this.ReferenceList.Add(this.HeatingThresholdTemperatureReference);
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
                this.CurrentTemperatureReference.IsSet() == false ||
                this.CurrentHeaterCoolerStateReference.IsSet() == false ||
                this.TargetHeaterCoolerStateReference.IsSet() == false)
            {
                // Null is returned before base.GetAccessoryData is ever called. The || chain stops
                // at the first unset reference: with Active set but CurrentTemperature unset, the
                // two state references are never queried and the caller gets no Accessory.
                return null;
            }
            
            // This is reached only when all four required references report IsSet. A null from the
            // base is passed straight back without building a service.
            Accessory accessoryData = base.GetAccessoryData();
            if (accessoryData == null)
            {
                return null;
            }

            // A single service is built over the whole ReferenceList, not just the references that
            // are set. It is appended to the Services of the Accessory the base returned, so the
            // result carries whatever services the base already added plus this one.
            HAPService service = new HAPService("BC", 8u, this.ReferenceList);
            accessoryData.Services.Add(service);
            return accessoryData;
        }
    }
}
