/*
 * Exposes one numeric reference as an Alexa temperature sensor. Discovery advertises a single
 * retrievable temperature property. State queries and change events both read the reference and
 * stamp it with the configured unit, and every directive is rejected. While started, changes on
 * the reference are pushed to the owning endpoint through OnValueChanged. The capability counts as
 * set only when the reference is not empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Constants;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaTemperatureSensor : AlexaCapabilityInterface
    {
        #region Members
        /// <summary>
        /// Source of the temperature value; its setting's type filter allows int or double objects.
        /// </summary>
        private AlexaTemperatureProperty temperatureSensorReference;
        /// <summary>
        /// Its enum name becomes the Scale of every reported temperature.
        /// </summary>
        private AlexaTemperatureUnits temperatureUnit;

        #region Constructors

        /// <summary>
        /// Defaults to a new reference object and CELSIUS as the unit.
        /// </summary>
        public AlexaTemperatureSensor()
        {
            TemperatureSensorReference = new AlexaTemperatureProperty();
            TemperatureUnit = AlexaTemperatureUnits.CELSIUS;
        }

        /// <summary>
        /// Sets no defaults of its own, unlike the parameterless constructor.
        /// </summary>
        public AlexaTemperatureSensor(SerializationInfo info, StreamingContext contex):base(info,contex)
        {
        }
        #endregion

        #region Properties
        public override string InterfaceName
        {
            get { return "Alexa.TemperatureSensor"; }
        }

        [SettingInfo(DisplayName = "Temperature Sensor Reference",
            Description = "This interface capability can be assigned to an endpoint that can sense temperature and it does not have any directives.  See Alexa.TemperatureSensor for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaTemperatureProperty TemperatureSensorReference
        {
            get
            {
                return temperatureSensorReference;
            }
            set
            {
                temperatureSensorReference = value;
                OnPropertyChanged("TemperatureSensorReference");
            }
        }

        [SettingInfo(DisplayName = "Temperature Unit", Description = "Units in which temperature is provided.")]
        public AlexaTemperatureUnits TemperatureUnit
        {
            get { return temperatureUnit; }
            set
            {
                temperatureUnit = value;
                OnPropertyChanged("TemperatureUnit");
            }
        }
        #endregion

        #region Events
        #endregion

        #endregion
        #region Methods

        /// <summary>
        /// Subscribes only after the base start completes, so change events reach the endpoint only
        /// while the object is started.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            TemperatureSensorReference.PropertyChanged += TemperatureSensorReference_PropertyChanged;
        }

        /// <summary>
        /// Detaches the handler from whatever reference is current, after the base stop finishes.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            TemperatureSensorReference.PropertyChanged -= TemperatureSensorReference_PropertyChanged;
        }

        /// <summary>
        /// Ignores the event arguments and rereads the value through GetProperty. The cast assumes
        /// that value is an AlexaTemperatureValue, and the unit name, such as "CELSIUS", becomes
        /// its Scale before the endpoint is told.
        /// </summary>
        private void TemperatureSensorReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            AlexaProperty temperatureSensorProperty = TemperatureSensorReference.GetProperty(InterfaceName, AlexaTemperatureSensorConstats.Temperature);
            ((AlexaTemperatureValue)temperatureSensorProperty.Value).Scale = TemperatureUnit.ToString();
            Endpoint.OnValueChanged(temperatureSensorProperty, this);
        }

        #region Public Methods
        /// <summary>
        /// Returns null when IsSet is false. Otherwise it returns one capability that lists
        /// "temperature" as supported and retrievable, with proactive reporting as configured.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;
            AlexaCapability alexaCapability = new AlexaCapability(this.InterfaceName)
            {
                Properties =
                {
                    Supported =
                    {
                        new AlexaSupportedProperty{Name = "temperature"}
                    },
                    ProactivelyReported = this.ProactivelyReported ,
                    Retrievable = true
                }
            };
            return alexaCapability;
        }
        /// <summary>
        /// Always answers with an INTERNAL_ERROR response, since this capability accepts no
        /// directives.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INTERNAL_ERROR, "This controller does not support directives.");
        }
        /// <summary>
        /// Returns an empty list when the reference is empty. Otherwise it returns the one
        /// temperature property, with its scale set the same way as in change events.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> propertiesList = new List<AlexaProperty>();
            if (!TemperatureSensorReference.Empty)
            {
                AlexaProperty temperatureSensorProperty = TemperatureSensorReference.GetProperty(InterfaceName, AlexaTemperatureSensorConstats.Temperature);
                ((AlexaTemperatureValue)temperatureSensorProperty.Value).Scale = TemperatureUnit.ToString();
                propertiesList.Add(temperatureSensorProperty);
            }

            return propertiesList;
        }
        #endregion
        #region Protected Methods
        protected override bool IsSet()
        {
            if (TemperatureSensorReference.Empty)
                return false;
            return true;
        }
        #endregion
        #endregion
    }
}
