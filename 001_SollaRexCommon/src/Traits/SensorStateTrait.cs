/*
 * Publishes environmental sensor readings as Google's SensorState trait. It holds eleven value
 * references: air quality, carbon monoxide, carbon dioxide, volatile organic compounds, two
 * particulate sizes, smoke, water leak and rain. The first non-empty reference in a fixed order
 * decides the single capability GetAttributes advertises and the single reading GetStates reports.
 * IsSet gates both, so a trait with every reference empty adds nothing to the device. OnStartAsync
 * and OnStopAsync attach and detach change handlers; descriptive and boolean sources route to
 * GenerateNotificationAsync, which builds a notification through GetNotification and raises it via
 * the owning device. The trait accepts no commands: FulfillCommand returns success and
 * SupportedCommands is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class SensorStateTrait : TraitBase
    {
        #region Private Members
        /// <summary>
        /// Eleven bindings to source values, one per supported reading; each exposes an Empty flag
        /// that the export methods test, and the setting descriptions say only one of them is meant
        /// to be filled.
        /// </summary>
        private Common.References.GoogleValueInteger airQualityIndexReference;
        private Common.References.GoogleValueBOSEnum airQualityDescriptiveReference;
        private Common.References.GoogleValueInteger carbonMonoxideLevelReference;
        private Common.References.GoogleValueBOSEnum carbonMonoxideDescriptiveReference;
        private Common.References.GoogleValueInteger carbonDioxideLevelReference;
        private Common.References.GoogleValueInteger volatileOrganicCompoundsReference;
        private Common.References.GoogleValueDouble pm25Reference;
        private Common.References.GoogleValueDouble pm10Reference;
        private Common.References.GoogleValueBoolean smokeDetectionReference;
        private Common.References.GoogleValueBoolean waterLeakDetectionReference;
        private Common.References.GoogleValueBoolean rainDetectionReference;
        #endregion

        #region Public Members
        /// <summary>
        /// Creates an empty reference for every reading, so IsSet, the export methods and the
        /// start/stop subscription code can dereference each property without null checks;
        /// assignment goes through the setters, so OnPropertyChanged is raised once per property.
        /// </summary>
        public SensorStateTrait() : base()
        {
            this.AirQualityIndexReference = new Common.References.GoogleValueInteger();
            this.AirQualityDescriptiveReference = new Common.References.GoogleValueBOSEnum();
            this.CarbonMonoxideLevelReference = new Common.References.GoogleValueInteger();
            this.CarbonMonoxideDescriptiveReference = new Common.References.GoogleValueBOSEnum();
            this.CarbonDioxideLevelReference = new Common.References.GoogleValueInteger();
            this.VolatileOrganicCompoundsReference = new Common.References.GoogleValueInteger();
            this.PM25Reference = new Common.References.GoogleValueDouble();
            this.PM10Reference = new Common.References.GoogleValueDouble();
            this.SmokeDetectionReference = new Common.References.GoogleValueBoolean();
            this.WaterLeakDetectionReference = new Common.References.GoogleValueBoolean();
            this.RainDetectionReference = new Common.References.GoogleValueBoolean();
        }
        /// <summary>
        /// Serialization constructor; it assigns none of the eleven references itself.
        /// </summary>
        public SensorStateTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
            : base(info, contex)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Numeric AQI source; when non-empty it wins over every other reading because it is tested
        /// first in GetAttributes and GetStates. The setter replaces the reference object and
        /// raises OnPropertyChanged with the property name, as every setter below does.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Air Quality Index", Description = "Air quality index (AQI). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueInteger AirQualityIndexReference
        {
            get { return this.airQualityIndexReference; }
            set
            {
                this.airQualityIndexReference = value;
                this.OnPropertyChanged(nameof(AirQualityIndexReference));
            }
        }
        
        /// <summary>
        /// Descriptive air quality; the Text of each of its BOSEnum status values becomes an
        /// advertised available state, and once the trait is started a change to it triggers a
        /// pushed notification.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Air Quality Descriptive", Description = "Descriptive air quality, which can be used for notificions on google supported devices. Supported values: healthy, moderate, unhealthy, unhealthy for sensitive groups, very unhealthy, hazardous, good, fair, poor, very poor, severe, unknown. [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public Common.References.GoogleValueBOSEnum AirQualityDescriptiveReference
        {
            get { return this.airQualityDescriptiveReference; }
            set
            {
                this.airQualityDescriptiveReference = value;
                this.OnPropertyChanged(nameof(AirQualityDescriptiveReference));
            }
        }

        /// <summary>
        /// Carbon monoxide in ppm; it is tested before the descriptive carbon monoxide source, so
        /// if both are bound GetAttributes and GetStates report only the level, while
        /// GetNotification, which skips numeric sources, uses the descriptive one.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Carbon Monoxide Level", Description = "Carbon Monoxide level in parts per million (ppm). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueInteger CarbonMonoxideLevelReference
        {
            get { return this.carbonMonoxideLevelReference; }
            set
            {
                this.carbonMonoxideLevelReference = value;
                this.OnPropertyChanged(nameof(CarbonMonoxideLevelReference));
            }
        }

        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Carbon Monoxide Descriptive", Description = "Descriptive carbon monoxide level, which can be used for notificions on google supported devices. Supported values: carbon monoxide detected, high, no carbon monoxide detected, unknown. [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public Common.References.GoogleValueBOSEnum CarbonMonoxideDescriptiveReference
        {
            get { return this.carbonMonoxideDescriptiveReference; }
            set
            {
                this.carbonMonoxideDescriptiveReference = value;
                this.OnPropertyChanged(nameof(CarbonMonoxideDescriptiveReference));
            }
        }

        /// <summary>
        /// Carbon dioxide and VOC have no descriptive counterpart, so they never produce
        /// notifications; their changes go to the plain PropertyChanged handler.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Carbon Dioxide Level", Description = "Carbon Dioxide level in parts per million (ppm). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueInteger CarbonDioxideLevelReference
        {
            get { return this.carbonDioxideLevelReference; }
            set
            {
                this.carbonDioxideLevelReference = value;
                this.OnPropertyChanged(nameof(CarbonDioxideLevelReference));
            }
        }

        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Volatile Organic Compounds", Description = "Volatile organic compounds (VOC) in parts per million (ppm). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueInteger VolatileOrganicCompoundsReference
        {
            get { return this.volatileOrganicCompoundsReference; }
            set
            {
                this.volatileOrganicCompoundsReference = value;
                this.OnPropertyChanged(nameof(VolatileOrganicCompoundsReference));
            }
        }

        /// <summary>
        /// PM2.5 is reported as a double, unlike the integer-cast level readings above.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "PM2.5", Description = "Particulate Matter PM2.5 in micrograms per cubic meter (mcg/Cub m). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueDouble PM25Reference
        {
            get { return this.pm25Reference; }
            set
            {
                this.pm25Reference = value;
                this.OnPropertyChanged(nameof(PM25Reference));
            }
        }

        /// <summary>
        /// Checked after PM2.5, so it is reported only when every earlier source is empty.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "PM10", Description = "Particulate Matter PM10 in micrograms per cubic meter (mcg/Cub m). [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib")]
        public Common.References.GoogleValueDouble PM10Reference
        {
            get { return this.pm10Reference; }
            set
            {
                this.pm10Reference = value;
                this.OnPropertyChanged(nameof(PM10Reference));
            }
        }

        /// <summary>
        /// Boolean sources (smoke, leak, rain) are translated into fixed pairs of state strings,
        /// identically in GetAttributes, GetStates and GetNotification.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Smoke Detection", Description = "True if smoke has been detected. [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public Common.References.GoogleValueBoolean SmokeDetectionReference
        {
            get { return this.smokeDetectionReference; }
            set
            {
                this.smokeDetectionReference = value;
                this.OnPropertyChanged(nameof(SmokeDetectionReference));
            }
        }

        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Water Leak Detection", Description = "True if water leak has been detected. [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public Common.References.GoogleValueBoolean WaterLeakDetectionReference
        {
            get { return this.waterLeakDetectionReference; }
            set
            {
                this.waterLeakDetectionReference = value;
                this.OnPropertyChanged(nameof(WaterLeakDetectionReference));
            }
        }

        /// <summary>
        /// Last in every chain: reported only when all ten other references are empty.
        /// </summary>
        [BOSCommon.Object.Attributes.SettingInfo(DisplayName = "Rain Detection", Description = "True if rain has been detected. [Only one of those settings can be set.]", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public Common.References.GoogleValueBoolean RainDetectionReference
        {
            get { return this.rainDetectionReference; }
            set
            {
                this.rainDetectionReference = value;
                this.OnPropertyChanged(nameof(RainDetectionReference));
            }
        }

        #endregion
        #region Protected Methods
        /// <summary>
        /// Runs the base start first, then subscribes. Numeric readings go to the PropertyChanged
        /// handler, while descriptive and boolean readings, the only ones that can yield
        /// notifications, go to GenerateNotificationAsync.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnStartAsync()
        {
            await base.OnStartAsync();

            this.AirQualityIndexReference.PropertyChanged += PropertyChanged;
            this.AirQualityDescriptiveReference.PropertyChanged += GenerateNotificationAsync;
            this.CarbonMonoxideLevelReference.PropertyChanged += PropertyChanged;
            this.CarbonMonoxideDescriptiveReference.PropertyChanged += GenerateNotificationAsync;
            this.CarbonDioxideLevelReference.PropertyChanged += PropertyChanged;
            this.VolatileOrganicCompoundsReference.PropertyChanged += PropertyChanged;
            this.PM25Reference.PropertyChanged += PropertyChanged;
            this.PM10Reference.PropertyChanged += PropertyChanged;

            // These three, together with the two descriptive enums above, are exactly the sources
            // GetNotification can report.
            this.SmokeDetectionReference.PropertyChanged += GenerateNotificationAsync;
            this.WaterLeakDetectionReference.PropertyChanged += GenerateNotificationAsync;
            this.RainDetectionReference.PropertyChanged += GenerateNotificationAsync;
        }

        /// <summary>
        /// Detaches the same handler from the same property as OnStartAsync; the two lists must
        /// stay in step, or a reference keeps calling into this trait after it stops.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnStopAsync()
        {
            await base.OnStopAsync();

            this.AirQualityIndexReference.PropertyChanged -= PropertyChanged;
            this.AirQualityDescriptiveReference.PropertyChanged -= GenerateNotificationAsync;
            this.CarbonMonoxideLevelReference.PropertyChanged -= PropertyChanged;
            this.CarbonMonoxideDescriptiveReference.PropertyChanged -= GenerateNotificationAsync;
            this.CarbonDioxideLevelReference.PropertyChanged -= PropertyChanged;
            this.VolatileOrganicCompoundsReference.PropertyChanged -= PropertyChanged;
            this.PM25Reference.PropertyChanged -= PropertyChanged;
            this.PM10Reference.PropertyChanged -= PropertyChanged;

            this.SmokeDetectionReference.PropertyChanged -= GenerateNotificationAsync;
            this.WaterLeakDetectionReference.PropertyChanged -= GenerateNotificationAsync;
            this.RainDetectionReference.PropertyChanged -= GenerateNotificationAsync;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Describes the device's capabilities. A trait with no source set contributes nothing;
        /// otherwise the trait name is added, and exactly one capability, for the first non-empty
        /// reference in declaration order, is serialized under sensorStatesSupported. Example: with
        /// both CarbonDioxideLevel and Rain set, only CarbonDioxideLevel in PARTS_PER_MILLION is
        /// reported, and NotificationSupportedByAgent is left untouched.
        /// </summary>
        public override void GetAttributes(Common.Data.GoogleDevice device)
        {
            // Returning before the trait name is added keeps a trait with no bound source from
            // appearing on the device at all.
            if (!IsSet())
                return;

            // Google Smart Home identifier for the sensor-state trait.
            device.Traits.Add("action.devices.traits.SensorState");
            // The list holds at most one entry because the branches below form a single else-if
            // chain.
            var capabilities = new List<Common.Attributes.SensorCapabilities>();

            // Numeric branches fill only NumericCapabilities with the raw unit; the descriptive
            // and boolean branches fill only DescriptiveCapabilities and mark the device as able
            // to receive notifications.
            if (!this.AirQualityIndexReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "AirQuality";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "AQI"
                };
                capabilities.Add(capability);
            }
            else if (!this.AirQualityDescriptiveReference.Empty)
            {
                // Available states are the Text of every status value of the bound BOSEnum, in its
                // own order; the cast requires Value to be a BOSEnum.
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "AirQuality";
                capability.DescriptiveCapabilities = new Common.Attributes.SensorDescriptiveCapabilities
                {
                    AvailableStates = ((BOSCommon.ValueTypes.BOSEnum)AirQualityDescriptiveReference.Value).StatusValues.Select(x => x.Text).ToList()
                };
                capabilities.Add(capability);
                // Only descriptive and boolean sources turn this flag on, matching the sources
                // GetNotification can turn into a notification.
                device.NotificationSupportedByAgent = true;
            }
            else if (!this.CarbonMonoxideLevelReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "CarbonMonoxideLevel";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "PARTS_PER_MILLION"
                };
                capabilities.Add(capability);
            }
            else if (!this.CarbonMonoxideDescriptiveReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "CarbonMonoxideLevel";
                capability.DescriptiveCapabilities = new Common.Attributes.SensorDescriptiveCapabilities
                {
                    AvailableStates = ((BOSCommon.ValueTypes.BOSEnum)CarbonMonoxideDescriptiveReference.Value).StatusValues.Select(x => x.Text).ToList()
                };
                capabilities.Add(capability);
                device.NotificationSupportedByAgent = true;
            }
            else if (!this.CarbonDioxideLevelReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "CarbonDioxideLevel";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "PARTS_PER_MILLION"
                };
                capabilities.Add(capability);
            }
            else if (!this.VolatileOrganicCompoundsReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "VolatileOrganicCompounds";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "PARTS_PER_MILLION"
                };
                capabilities.Add(capability);
            }
            else if (!this.PM25Reference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "PM2.5";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "MICROGRAMS_PER_CUBIC_METER"
                };
                capabilities.Add(capability);
            }
            else if (!this.PM10Reference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "PM10";
                capability.NumericCapabilities = new Common.Attributes.SensorNumericCapabilities
                {
                    RawValueUnit = "MICROGRAMS_PER_CUBIC_METER"
                };
                capabilities.Add(capability);
            }
            else if (!this.SmokeDetectionReference.Empty)
            {
                // These state strings must match the ones GetStates and GetNotification emit for
                // the same boolean, or a reported state would not be among the advertised ones.
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "SmokeLevel";
                capability.DescriptiveCapabilities = new Common.Attributes.SensorDescriptiveCapabilities
                {
                    AvailableStates = new List<string>
                    {
                        "smoke detected",
                        "no smoke detected"
                    }
                };
                capabilities.Add(capability);
                device.NotificationSupportedByAgent = true;
            }
            else if (!this.WaterLeakDetectionReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "WaterLeak";
                capability.DescriptiveCapabilities = new Common.Attributes.SensorDescriptiveCapabilities
                {
                    AvailableStates = new List<string>
                    {
                        "leak",
                        "no leak"
                    }
                };
                capabilities.Add(capability);
                device.NotificationSupportedByAgent = true;
            }
            else if (!this.RainDetectionReference.Empty)
            {
                var capability = new Common.Attributes.SensorCapabilities();
                capability.Name = "RainDetection";
                capability.DescriptiveCapabilities = new Common.Attributes.SensorDescriptiveCapabilities
                {
                    AvailableStates = new List<string>
                    {
                        "rain detected",
                        "no rain detected"
                    }
                };
                capabilities.Add(capability);
                device.NotificationSupportedByAgent = true;
            }
            
            // Because IsSet returned true, one branch has matched and the list holds one
            // capability. Ignoring nulls drops whichever capabilities member was left null from
            // the JSON.
            device.AddAttribute("sensorStatesSupported", Newtonsoft.Json.Linq.JToken.FromObject(capabilities, new Newtonsoft.Json.JsonSerializer { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore }));
        }

        /// <summary>
        /// Reports the current reading under currentSensorStateData as a one-element array. It
        /// picks the same first non-empty reference as GetAttributes, so the state matches the
        /// advertised capability.
        /// </summary>
        public override void GetStates(Newtonsoft.Json.Linq.JObject jStates)
        {
            // Same gate as GetAttributes: with no source bound, jStates is left as it was.
            if (!IsSet())
                return;

            if (!this.AirQualityIndexReference.Empty)
            {
                // Numeric readings use the raw-value shape. GetValue's object result is unboxed to
                // int, so the bound value must be a boxed int here, and a boxed double in the PM
                // branches.
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "AirQuality",
                    RawValue = (int)AirQualityIndexReference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.AirQualityDescriptiveReference.Empty)
            {
                // Descriptive readings use the text shape, with the enum value's ToString as the
                // current state.
                var rawValue = new Common.States.CurrentSensorStateData
                {
                    Name = "AirQuality",
                    CurrentSensorState = AirQualityDescriptiveReference.GetValue().ToString()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateData[] { rawValue }));
            }
            else if (!this.CarbonMonoxideLevelReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "CarbonMonoxideLevel",
                    RawValue = (int)CarbonMonoxideLevelReference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.CarbonMonoxideDescriptiveReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateData
                {
                    Name = "CarbonMonoxideLevel",
                    CurrentSensorState = CarbonMonoxideDescriptiveReference.GetValue().ToString()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateData[] { rawValue }));
            }
            else if (!this.CarbonDioxideLevelReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "CarbonDioxideLevel",
                    RawValue = (int)CarbonDioxideLevelReference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.VolatileOrganicCompoundsReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "VolatileOrganicCompounds",
                    RawValue = (int)VolatileOrganicCompoundsReference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.PM25Reference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "PM2.5",
                    RawValue = (double)PM25Reference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.PM10Reference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateRaw
                {
                    Name = "PM10",
                    RawValue = (double)PM10Reference.GetValue()
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateRaw[] { rawValue }));
            }
            else if (!this.SmokeDetectionReference.Empty)
            {
                // Example: a true smoke value yields CurrentSensorState "smoke detected" and false
                // yields "no smoke detected"; both are among the states advertised in
                // GetAttributes.
                var rawValue = new Common.States.CurrentSensorStateData
                {
                    Name = "SmokeLevel",
                    CurrentSensorState = (bool)SmokeDetectionReference.GetValue() ? "smoke detected" : "no smoke detected"
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateData[] { rawValue }));
            }
            else if (!this.WaterLeakDetectionReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateData
                {
                    Name = "WaterLeak",
                    CurrentSensorState = (bool)WaterLeakDetectionReference.GetValue() ? "leak" : "no leak"
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateData[] { rawValue }));
            }
            else if (!this.RainDetectionReference.Empty)
            {
                var rawValue = new Common.States.CurrentSensorStateData
                {
                    Name = "RainDetection",
                    CurrentSensorState = (bool)RainDetectionReference.GetValue() ? "rain detected" : "no rain detected"
                };

                this.AddState(jStates, "currentSensorStateData", Newtonsoft.Json.Linq.JToken.FromObject(new Common.States.CurrentSensorStateData[] { rawValue }));
            }

        }

        /// <summary>
        /// True when at least one reference is non-empty; false only when all eleven are empty.
        /// </summary>
        public override bool IsSet()
        {
            return (this.AirQualityIndexReference.Empty && this.AirQualityDescriptiveReference.Empty && this.CarbonMonoxideLevelReference.Empty && this.CarbonMonoxideDescriptiveReference.Empty && this.CarbonDioxideLevelReference.Empty && this.VolatileOrganicCompoundsReference.Empty && this.PM25Reference.Empty && this.PM10Reference.Empty && this.SmokeDetectionReference.Empty && this.WaterLeakDetectionReference.Empty && this.RainDetectionReference.Empty) ? false : true;
        }

        /// <summary>
        /// The trait accepts no commands, so any execution is answered with success without
        /// touching jStates.
        /// </summary>
        protected override Common.Enums.ExecuteStateEnum FulfillCommand(RequestExecution command, Newtonsoft.Json.Linq.JObject jStates)
        {
            return Common.Enums.ExecuteStateEnum.SUCCESS;
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// No command names are declared for this trait.
        /// </summary>
        protected override List<string> SupportedCommands => null;
        #endregion
        #region Private Methods
        /// <summary>
        /// Fills jStates with a SensorState notification for the first non-empty descriptive or
        /// boolean source, in the order air quality, carbon monoxide, smoke, water leak, rain.
        /// Numeric sources are skipped, so nothing is added when only a numeric source is set.
        /// Example: with AirQualityIndex and Smoke both set, GetStates reports AQI but the
        /// notification reports smoke.
        /// </summary>
        private void GetNotification(Newtonsoft.Json.Linq.JObject jStates)
        {

            string name = null;
            string currentState = null;

            if (!this.AirQualityDescriptiveReference.Empty)
            {
                name = "AirQuality";
                currentState = AirQualityDescriptiveReference.GetValue().ToString();
            }
            else if (!this.CarbonMonoxideDescriptiveReference.Empty)
            {
                name = "CarbonMonoxideLevel";
                currentState = CarbonMonoxideDescriptiveReference.GetValue().ToString();
            }
            else if (!this.SmokeDetectionReference.Empty)
            {
                // The bound value must be a boxed bool for this unboxing cast.
                var value = (bool)SmokeDetectionReference.GetValue();
                name = "SmokeLevel";

                if (value)
                    currentState = "smoke detected";
                else
                    currentState = "no smoke detected";
            }
            else if (!this.WaterLeakDetectionReference.Empty)
            {
                var value = (bool)WaterLeakDetectionReference.GetValue();
                name = "WaterLeak";

                if (value)
                    currentState = "leak";
                else
                    currentState = "no leak";
            }
            else if (!this.RainDetectionReference.Empty)
            {
                var value = (bool)RainDetectionReference.GetValue();
                name = "RainDetection";

                if (value)
                    currentState = "rain detected";
                else
                    currentState = "no rain detected";
            }

            // Nothing matched, or the descriptive value rendered as an empty string; jStates stays
            // untouched, and the caller sees an empty object.
            if (String.IsNullOrEmpty(name) || String.IsNullOrEmpty(currentState))
                return;

            var notification = new Common.Attributes.SensorStateNotification
            {
                Name = name,
                CurrentSensorState = currentState
            };

            // Added under the key SensorState, separate from the currentSensorStateData key
            // GetStates uses.
            this.AddState(jStates, "SensorState", Newtonsoft.Json.Linq.JToken.FromObject(notification));
        }
        /// <summary>
        /// Change handler attached in OnStartAsync; it rebuilds the notification from the trait's
        /// current values and raises it through the owning device.
        /// </summary>
        private async void GenerateNotificationAsync(string deviceName, string propertyName, object value)
        {
            // Exceptions from an async void method cannot reach the code that raised the event, so
            // every failure here, including a failed cast inside GetNotification or a failing
            // OnEventAsync, is caught and logged.
            try
            {
                // The event is keyed by the host's Guid rendered as a string.
                var deviceInfo = new DeviceInfo(this.Device.Host.Guid.ToString());
                deviceInfo.Notification = new Newtonsoft.Json.Linq.JObject();
                // State is set to null; only Notification is filled here.
                deviceInfo.State = null;
                // GetNotification writes straight into the new JObject, so its Count afterwards
                // shows whether anything was produced.
                this.GetNotification(deviceInfo.Notification);

                // An empty notification object means GetNotification found nothing to report, so
                // no event is sent.
                if (deviceInfo.Notification.Count > 0)
                    await this.Device.OnEventAsync(deviceInfo);
            }
            catch (Exception ex)
            {
                // The full exception text is logged as a warning, and the notification for this
                // change is dropped.
                this.Device.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Warning, ex.ToString());
            }
        }
        #endregion
    }
}
