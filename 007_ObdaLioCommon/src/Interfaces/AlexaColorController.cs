/*
 * Connects one color reference to the Alexa.ColorController capability. A SetColor directive
 * arrives as hue, saturation and brightness, is converted to RGB and is written to ColorReference
 * as a BOSCommon color. The response then reports the stored color through GetProperties. The
 * handler attached in OnStartAsync forwards later changes of the reference to the endpoint.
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
    public class AlexaColorController : AlexaCapabilityInterface
    {
        public AlexaColorController()
        {
            ColorReference = new AlexaColorProperty();
        }

        /// <summary>
        /// Deserialization constructor; it creates no AlexaColorProperty here.
        /// </summary>
        public AlexaColorController(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {

        }

        public override string InterfaceName { get => "Alexa.ColorController"; }

        AlexaColorProperty _colorReference;
        [SettingInfo(DisplayName = "Color Reference", Description = "Change the color of an endpoint such as a color-changing light bulb. Alexa, set the *device* to *color*. See Alexa.ColorController for more info.", ObjectReferenceTypeFilter = "BOSCommon.Drawing.Color, BOSCommon")]
        public AlexaColorProperty ColorReference { get => _colorReference; set { _colorReference = value; OnPropertyChanged("ColorReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The handler is attached after the base start, and OnStopAsync detaches it after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            ColorReference.PropertyChanged += ColorReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            ColorReference.PropertyChanged -= ColorReference_PropertyChanged;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when the reference is unbound. Otherwise it describes one retrievable
        /// property named color.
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
                            Name = "color"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// SetColor is the only accepted directive. An unbound reference or any other name returns
        /// an error response before anything is written.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            string directiveName = directive.Header.Name;

            if (directiveName == "SetColor")
            {
                // RGBColor is built from the payload's hue, saturation and brightness. Its R, G
                // and B are cast to int, dropping any fractional part, before FromArgb builds the
                // color.
                RGBColor rgbColor = new RGBColor(directive.Payload.Color.Hue, directive.Payload.Color.Saturation, directive.Payload.Color.Brightness);
                var converted = BOSCommon.Drawing.Color.FromArgb((int)rgbColor.R, (int)rgbColor.G, (int)rgbColor.B);
                this.ColorReference.SetReferenceValue(converted);
            }
            else
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
            }

            // The response reports the color read back from the reference after the write.
            var response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Holds the color property only when the reference is bound.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!ColorReference.Empty)
            {
                properties.Add(ColorReference.GetProperty(this.InterfaceName, "color"));
            }

            return properties;
        }

        protected override bool IsSet()
        {
            if (ColorReference.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores its arguments and re-reads the color property for the endpoint.
        /// </summary>
        void ColorReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(ColorReference.GetProperty(this.InterfaceName, "color"), this);
        }
    }
}
