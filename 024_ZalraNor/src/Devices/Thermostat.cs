/*
 * Publishes a thermostat as an accessory with one service built from nine references. Five are
 * required: current and target heating/cooling state, current and target temperature, and display
 * units. The other four are optional thresholds and humidity values. OnCreate creates all nine and
 * numbers them 9 to 17. OnStartAsync appends them in that order to the inherited ReferenceList
 * after the base start. GetAccessoryData publishes the service only when all five required
 * references report themselves set.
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
    /// Serializable matches the SerializationInfo constructor below; NodeInfo sets the display
    /// name, icon and two semicolon-separated parent entries.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat", Icon = "GeneralThermostat.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Thermostat : HAPDevice
    {
        /// <summary>
        /// Backing fields for the nine references, all null until OnCreate assigns them.
        /// </summary>
        private CurrentHeatingCoolingState _CurrentHeatingCoolingStateReference;
        private TargetHeatingCoolingState _TargetHeatingCoolingStateReference;
        private CurrentTemperature _CurrentTemperatureReference;
        private TargetTemperature _TargetTemperatureReference;
        private TemperatureDisplayUnits _TemperatureDisplayUnitsReference;
        private CoolingThresholdTemperature _CoolingThresholdTemperatureReference;
        private CurrentRelativeHumidity _CurrentRelativeHumidityReference;
        private HeatingThresholdTemperature _HeatingThresholdTemperatureReference;
        private TargetRelativeHumidity _TargetRelativeHumidityReference;

        #region public methods
        public Thermostat() { }
        /// <summary>
        /// The deserialization constructor passes state to the base class only; no field here is
        /// assigned.
        /// </summary>
        public Thermostat(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion

        #region public properties
        /// <summary>
        /// Each of the five properties in the Required category is among the references
        /// GetAccessoryData checks, so leaving any of them unset withholds the accessory.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "Current Heating Cooling State", Description =
            "This characteristic describes the current mode of an accessory that supports cooling or heating its environment. Minimum value is 0, maximum value is 2. Meaning of values:\r\n" +
            "0 - Off.\r\n" +
            "1 - Heat. The Heater is currently on.\r\n" +
            "2 - Cool. Cooler is currently on.")]
        public CurrentHeatingCoolingState CurrentHeatingCoolingStateReference
        {
            get => _CurrentHeatingCoolingStateReference;
            set
            {
                _CurrentHeatingCoolingStateReference = value;
                OnPropertyChanged(nameof(CurrentHeatingCoolingStateReference));
            }
        }

        /// <summary>
        /// The property is named TargetHeatingCoolingReference, unlike its field and type, and the
        /// change notification uses this property name.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "Target Heating Cooling", Description =
            "This characteristic describes the target mode of an accessory that supports heating/cooling. Minimum value is 0, maximum value is 3. Meaning of values:\r\n" +
            "0 - Off.\r\n" +
            "1 - Heat. If the current temperature is below the target temperature then turn on heating.\r\n" +
            "2 - Cool. If the current temperature is above the target temperature then turn on cooling.\r\n" +
            "3 - Auto. Turn on heating or cooling to maintain temperature within the heating and cooling threshold of the target temperature.")]
        public TargetHeatingCoolingState TargetHeatingCoolingReference
        {
            get => _TargetHeatingCoolingStateReference;
            set
            {
                _TargetHeatingCoolingStateReference = value;
                // nameof ties the notification to the property name, so renaming the property
                // renames the notified name with it.
                OnPropertyChanged(nameof(TargetHeatingCoolingReference));
            }
        }

        [NodeSetting(Category = "	Required", DisplayName = "Current Temperature", Description =
            "This characteristic describes the current temperature of the environment in Celsius irrespective of display units chosen. Minimum value is 0, maximum value is 100.")]
        public CurrentTemperature CurrentTemperatureReference
        {
            get => _CurrentTemperatureReference;
            set
            {
                _CurrentTemperatureReference = value;
                OnPropertyChanged(nameof(CurrentTemperatureReference));
            }
        }

        /// <summary>
        /// The 10.0 to 38.0 range is attribute text only; no code in this class checks the value.
        /// </summary>
        [NodeSetting(Category = "	Required", DisplayName = "Target Temperature", Description =
            "This characteristic describes the target temperature in Celsius that the accessory is actively attempting to reach. Minimum value is 10.0, maximum value is 38.0.")]
        public TargetTemperature TargetTemperatureReference
        {
            get => _TargetTemperatureReference;
            set
            {
                _TargetTemperatureReference = value;
                OnPropertyChanged(nameof(TargetTemperatureReference));
            }
        }

        [NodeSetting(Category = "	Required", DisplayName = "Temperature Display Units", Description =
            "This characteristic describes units of temperature used for presentation purposes. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Celsius\r\n" +
            "1 - Fahrenheit\r\n")]
        public TemperatureDisplayUnits TemperatureDisplayUnitsReference
        {
            get => _TemperatureDisplayUnitsReference;
            set
            {
                _TemperatureDisplayUnitsReference = value;
                OnPropertyChanged(nameof(TemperatureDisplayUnitsReference));
            }
        }

        /// <summary>
        /// This reference and the other three Optional ones are listed in the service but never
        /// checked in GetAccessoryData.
        /// </summary>
        [NodeSetting(Category = "Optional", DisplayName = "Cooling Threshold Temperature", Description =
            "This characteristic describes the cooling threshold in Celsius for accessories that support simultaneous heating and cooling." +
            "The value of this characteristic represents the maximum temperature that must be reached before cooling is turned on. " +
            "Minimum value is 10, maximum value is 35.")]
        public CoolingThresholdTemperature CoolingThresholdTemperatureReference
        {
            get => _CoolingThresholdTemperatureReference;
            set
            {
                _CoolingThresholdTemperatureReference = value;
                OnPropertyChanged(nameof(CoolingThresholdTemperatureReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Current Relative Humidity", Description =
            "This characteristic describes the current relative humidity of the accessoryʼs environment. " +
            "The value is expressed as a percentage(%). " +
            "Minimum value is 0, maximum value is 100.")]
        public CurrentRelativeHumidity CurrentRelativeHumidityReference
        {
            get => _CurrentRelativeHumidityReference;
            set
            {
                _CurrentRelativeHumidityReference = value;
                OnPropertyChanged(nameof(CurrentRelativeHumidityReference));
            }
        }

        /// <summary>
        /// The description's 0 to 25 range is text only, as with the cooling threshold's 10 to 35.
        /// </summary>
        [NodeSetting(Category = "Optional", DisplayName = "Heating Threshold Temperature", Description =
            "This characteristic describes the heating threshold in Celsius for accessories that support simultaneous heating and cooling. " +
            "The value of this characteristic represents the minimum temperature that must be reached before heating is turned on. " +
            "Minimum value is 0, maximum value is 25.")]
        public HeatingThresholdTemperature HeatingThresholdTemperatureReference
        {
            get => _HeatingThresholdTemperatureReference;
            set
            {
                _HeatingThresholdTemperatureReference = value;
                OnPropertyChanged(nameof(HeatingThresholdTemperatureReference));
            }
        }

        [NodeSetting(Category = "Optional", DisplayName = "Target Relative Humidity", Description =
            "This characteristic describes the target relative humidity that the accessory is actively attempting to reach. " +
            "The value is expressed as a percentage(%). Minimum value is 0, maximum value is 100.")]
        public TargetRelativeHumidity TargetRelativeHumidityReference
        {
            get => _TargetRelativeHumidityReference;
            set
            {
                _TargetRelativeHumidityReference = value;
                OnPropertyChanged(nameof(TargetRelativeHumidityReference));
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// The base creation comes first; then all nine references get new objects before any Iid
        /// is assigned.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            CurrentHeatingCoolingStateReference = new();
            TargetHeatingCoolingReference = new();
            CurrentTemperatureReference = new();
            TargetTemperatureReference = new();
            TemperatureDisplayUnitsReference = new();
            CoolingThresholdTemperatureReference = new();
            CurrentRelativeHumidityReference = new();
            HeatingThresholdTemperatureReference = new();
            TargetRelativeHumidityReference = new();
            
            // Iid values run 9 to 17 in the same order as the ReferenceList additions, each
            // distinct within this device; the service below takes 8, so none overlaps it.
            CurrentHeatingCoolingStateReference.Iid = 9;
            TargetHeatingCoolingReference.Iid = 10;
            CurrentTemperatureReference.Iid = 11;
            TargetTemperatureReference.Iid = 12;
            TemperatureDisplayUnitsReference.Iid = 13;
            CoolingThresholdTemperatureReference.Iid = 14;
            CurrentRelativeHumidityReference.Iid = 15;
            HeatingThresholdTemperatureReference.Iid = 16;
            TargetRelativeHumidityReference.Iid = 17;
        }
        
        /// <summary>
        /// Runs after the base start; the list is filled only here, so the service built later
        /// reflects these nine entries.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            
            // The order of these additions is the order in which the references reach the service.
            ReferenceList.Add(CurrentHeatingCoolingStateReference);
            ReferenceList.Add(TargetHeatingCoolingReference);
            ReferenceList.Add(CurrentTemperatureReference);
            ReferenceList.Add(TargetTemperatureReference);
            ReferenceList.Add(TemperatureDisplayUnitsReference);
            ReferenceList.Add(CoolingThresholdTemperatureReference);
            ReferenceList.Add(CurrentRelativeHumidityReference);
            ReferenceList.Add(HeatingThresholdTemperatureReference);
            ReferenceList.Add(TargetRelativeHumidityReference);
        }

        #region HAP Methods
        public override HAP.Accessory GetAccessoryData()
        {
            // The check uses short-circuit OR, so the first unset required reference returns null.
            // For example, with everything set except display units, nothing is published. With
            // all five set and both humidity values unset, the accessory is still returned.
            if (!CurrentHeatingCoolingStateReference.IsSet() ||
                !TargetHeatingCoolingReference.IsSet() ||
                !CurrentTemperatureReference.IsSet() ||
                !TargetTemperatureReference.IsSet() ||
                !TemperatureDisplayUnitsReference.IsSet())
                return null;

            // The base accessory is requested only after the required checks pass, and a null from
            // it is passed straight on.
            var accessory = base.GetAccessoryData();

            if (accessory == null)
                return null;

            // The service receives the fixed type string, 8 and all nine references, optional ones
            // included.
            var service = new HAPService("4A", 8, ReferenceList);

            accessory.Services.Add(service);

            return accessory;
        }
        #endregion
        #endregion
    }
}
