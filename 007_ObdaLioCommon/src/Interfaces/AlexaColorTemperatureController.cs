/*
 * Ties one integer reference, in kelvin, to the Alexa.ColorTemperatureController capability.
 * SetColorTemperature writes the requested value directly. IncreaseColorTemperature and
 * DecreaseColorTemperature move the current value to a neighbouring step on a fixed ladder of
 * 2200, 2700, 4000, 5500 and 7000 K. Each accepted directive answers with the current property,
 * and the handler attached in OnStartAsync reports later changes to the endpoint.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaColorTemperatureController : AlexaCapabilityInterface
    {
        public AlexaColorTemperatureController()
        {
            ColorTemperatureReference = new AlexaIntegerProperty();
        }

        /// <summary>
        /// Deserialization constructor; it creates no AlexaIntegerProperty here.
        /// </summary>
        public AlexaColorTemperatureController(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {

        }

        public override string InterfaceName { get => "Alexa.ColorTemperatureController"; }

        AlexaIntegerProperty _colorTemperatureReference;
        [SettingInfo(DisplayName = "Color Temperature Reference", Description = "Control the color temperature of a endpoint that supports tunable white light. Alexa, set the *device* warmer/softer/cooler/whiter/*shade of white*. See Alexa.ColorTemperatureController for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaIntegerProperty ColorTemperatureReference { get => _colorTemperatureReference; set { _colorTemperatureReference = value; OnPropertyChanged("ColorTemperatureReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The handler is attached after the base start and removed in OnStopAsync after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            ColorTemperatureReference.PropertyChanged += ColorTemperatureReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            ColorTemperatureReference.PropertyChanged -= ColorTemperatureReference_PropertyChanged;;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when unbound. Otherwise it describes one retrievable property named
        /// colorTemperatureInKelvin.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }

            AlexaCapability capability = new AlexaCapability(this.InterfaceName)
            {
                Properties =
                {
                    Supported = new List<ObdaLio.Common.Properties.AlexaSupportedProperty>()
                    {
                        new AlexaSupportedProperty()
                        {
                            Name = "colorTemperatureInKelvin"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// An unbound reference gives NO_SUCH_ENDPOINT. Unknown names, and SetColorTemperature
        /// without a value, give INVALID_DIRECTIVE.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            string directiveName = directive.Header.Name;

            // The current value is read before the directive name is checked. It is therefore read
            // for every name, including SetColorTemperature, which does not use it.
            int currentValue = (int)ColorTemperatureReference.GetValue();

            if (directiveName == "DecreaseColorTemperature")
            {
                int newValue;

                // Decrease picks the highest step strictly below the current value: 5000 gives
                // 4000, exactly 4000 gives 2700, and 9000 gives 7000. Anything at or below 2700
                // becomes 2200, so a current 1800 is raised to 2200.
                if (currentValue > 7000)
                {
                    newValue = 7000;
                }
                else if (currentValue > 5500)
                {
                    newValue = 5500;
                }
                else if (currentValue > 4000)
                {
                    newValue = 4000;
                }
                else if (currentValue > 2700)
                {
                    newValue = 2700;
                }
                else
                {
                    newValue = 2200;
                }

                ColorTemperatureReference.SetReferenceValue(newValue);
            }
            else if (directiveName == "IncreaseColorTemperature")
            {
                int newValue;

                // Increase picks the lowest step strictly above the current value: 3000 gives
                // 4000, 2200 gives 2700, and 1500 gives 2200. At 7000 or more, the value is
                // written back unchanged.
                if (currentValue < 2200)
                {
                    newValue = 2200;
                }
                else if (currentValue < 2700)
                {
                    newValue = 2700;
                }
                else if (currentValue < 4000)
                {
                    newValue = 4000;
                }
                else if (currentValue < 5500)
                {
                    newValue = 5500;
                }
                else if (currentValue < 7000)
                {
                    newValue = 7000;
                }
                else
                {
                    newValue = currentValue;
                }

                ColorTemperatureReference.SetReferenceValue(newValue);
            }
            else if (directiveName == "SetColorTemperature")
            {
                if (directive.Payload.ColorTemperatureInKelvin.HasValue)
                {
                    // The requested kelvin value is written as given, without snapping it to the
                    // ladder or checking its range.
                    ColorTemperatureReference.SetReferenceValue(directive.Payload.ColorTemperatureInKelvin.Value);
                }
                else
                {
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
                }
            }
            else
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
            }

            var response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Holds the colorTemperatureInKelvin property only when the reference is bound.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!ColorTemperatureReference.Empty)
            {
                properties.Add(ColorTemperatureReference.GetProperty(this.InterfaceName, "colorTemperatureInKelvin"));
            }

            return properties;
        }

        protected override bool IsSet()
        {
            if (ColorTemperatureReference.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores its arguments and reports a freshly read property to the endpoint.
        /// </summary>
        void ColorTemperatureReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(ColorTemperatureReference.GetProperty(this.InterfaceName, "colorTemperatureInKelvin"), this);
        }
    }
}
