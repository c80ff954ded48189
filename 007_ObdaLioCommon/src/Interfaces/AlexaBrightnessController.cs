/*
 * Exposes one integer reference as the Alexa.BrightnessController capability of an endpoint.
 * HandleDirective turns SetBrightness and AdjustBrightness directives into writes on
 * BrightnessReference and answers with the brightness read back through GetProperties. The handler
 * attached in OnStartAsync reports later changes of the reference to the endpoint. When the
 * endpoint also has a bound power reference, brightness and power move together: a result of zero
 * switches power off and a positive result switches it on. The last positive level set this way is
 * kept so that RestoreRememberedBrightness can bring it back.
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

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaBrightnessController : AlexaCapabilityInterface
    {
        /// <summary>
        /// Last positive brightness passed to RememberBrightness. It stays 0 until such a value
        /// arrives, and zero or negative values never overwrite it.
        /// </summary>
        int _lastNonZeroBrightness;

        public AlexaBrightnessController()
        {
            BrightnessReference = new AlexaIntegerProperty();
        }

        /// <summary>
        /// Deserialization constructor; unlike the parameterless one, it creates no
        /// AlexaIntegerProperty here.
        /// </summary>
        public AlexaBrightnessController(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {
     
        }

        public override string InterfaceName { get => "Alexa.BrightnessController"; }

        AlexaIntegerProperty _brightnessReference;
        [SettingInfo(DisplayName = "Brightness Reference", Description = "Control the brightness of an endpoint such as a light bulb. Alexa, set the *device* to *number* percent. Alexa, dim *device* by *number* percent. See Alexa.BrightnessController for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaIntegerProperty BrightnessReference { get => _brightnessReference; set { _brightnessReference = value; OnPropertyChanged("BrightnessReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The base start runs first, then the handler is attached so that every change of the
        /// bound reference is pushed to the endpoint. OnStopAsync removes the same handler after
        /// the base stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            BrightnessReference.PropertyChanged += BrightnessReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            BrightnessReference.PropertyChanged -= BrightnessReference_PropertyChanged;;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when no reference is bound. Otherwise it describes one retrievable property
        /// named brightness, with proactive reporting taken from the ProactivelyReported setting.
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
                            Name = "brightness"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// An unbound reference gives NO_SUCH_ENDPOINT. A missing value or an unknown directive
        /// name gives INVALID_DIRECTIVE. Only the two handled directives reach the shared success
        /// response at the end.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            string directiveName = directive.Header.Name;

            // Power handling applies only when the endpoint has a power controller whose power
            // reference is bound.
            var hasPowerCapability = this.Endpoint.PowerController != null && !this.Endpoint.PowerController.PowerReference.Empty;

            if (directiveName == "AdjustBrightness")
            {
                if (directive.Payload.BrightnessDelta.HasValue)
                {
                    // The delta is added to the stored brightness, except that a light whose power
                    // is off counts as 0. Example: power off, stored 60, delta +20 gives 20, not
                    // 80.
                    int responseBrightness = (hasPowerCapability && Convert.ToBoolean(this.Endpoint.PowerController.PowerReference.Value)) || !hasPowerCapability ? GetBrightnessValue() : 0;
                    responseBrightness += directive.Payload.BrightnessDelta.Value;

                    // The sum is clamped into 0..100. For example, stored 30 with delta -50 gives
                    // -20, which becomes 0.
                    if (responseBrightness < 0)
                    {
                        responseBrightness = 0;
                    }

                    if (responseBrightness > 100)
                    {
                        responseBrightness = 100;
                    }

                    if (hasPowerCapability)
                    {
                        // Switching off: the old level is remembered before brightness is zeroed,
                        // because RememberBrightness ignores 0. In the example above, 30 is
                        // remembered, then brightness becomes 0 and power becomes false.
                        if (responseBrightness <= 0)
                        {
                            RememberBrightness(GetBrightnessValue());
                            SetBrightnessValue(0);
                            this.Endpoint.PowerController.PowerReference.SetReferenceValue(false);
                        }
                        else
                        {
                            // Switching on: power is set true before the new brightness is
                            // written, and the new level is remembered.
                            this.Endpoint.PowerController.PowerReference.SetReferenceValue(true);
                            SetBrightnessValue(responseBrightness);
                            RememberBrightness(responseBrightness);
                        }
                    }
                    else
                    {
                        // Without power handling, the clamped value is written as is, 0 included,
                        // and nothing is remembered.
                        SetBrightnessValue(responseBrightness);
                    }
                }
                else
                {
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
                }
            }
            else if (directiveName == "SetBrightness")
            {
                if (directive.Payload.Brightness.HasValue)
                {
                    // The requested value is used as given, without clamping. With power handling,
                    // any value at or below 0 takes the same switch-off path as AdjustBrightness.
                    int brightness = directive.Payload.Brightness.Value;

                    if (hasPowerCapability)
                    {
                        if (brightness <= 0)
                        {
                            RememberBrightness(GetBrightnessValue());
                            SetBrightnessValue(0);
                            this.Endpoint.PowerController.PowerReference.SetReferenceValue(false);
                        }
                        else
                        {
                            this.Endpoint.PowerController.PowerReference.SetReferenceValue(true);
                            SetBrightnessValue(brightness);
                            RememberBrightness(brightness);
                        }
                    }
                    else
                    {
                        SetBrightnessValue(brightness);
                    }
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

            // The success response carries properties read back after the write, so it reports the
            // stored brightness.
            var response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Holds the brightness property only when the reference is bound; otherwise the list is
        /// empty.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!BrightnessReference.Empty)
            {
                properties.Add(BrightnessReference.GetProperty(this.InterfaceName, "brightness"));
            }

            return properties;
        }

        protected override bool IsSet()
        {
            if (BrightnessReference.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest integer, with halves going to even. So
        /// 42.5 reads as 42 and 43.5 reads as 44.
        /// </summary>
        internal int GetBrightnessValue()
        {
            return Convert.ToInt32(BrightnessReference.GetValue());
        }

        internal void SetBrightnessValue(int brightness)
        {
            BrightnessReference.SetReferenceValue(brightness);
        }

        /// <summary>
        /// Writes the remembered level back only when brightness is at or below 0 and a positive
        /// level has been remembered. For example, stored 0 with remembered 30 sets 30; a
        /// remembered 0 leaves brightness unchanged.
        /// </summary>
        internal void RestoreRememberedBrightness()
        {
            if (GetBrightnessValue() <= 0 && _lastNonZeroBrightness > 0)
            {
                SetBrightnessValue(_lastNonZeroBrightness);
            }
        }

        /// <summary>
        /// Zero and negative values are ignored, so switching off never erases the last real level.
        /// </summary>
        internal void RememberBrightness(int brightness)
        {
            if (brightness > 0)
            {
                _lastNonZeroBrightness = brightness;
            }
        }

        /// <summary>
        /// The arguments are ignored. The property is re-read from the reference and handed to the
        /// endpoint with this controller as its source.
        /// </summary>
        void BrightnessReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(BrightnessReference.GetProperty(this.InterfaceName, "brightness"), this);
        }
    }
}
