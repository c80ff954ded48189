/*
 * Binds a numeric setting to Alexa percentage control. SetPercentage writes the requested value
 * through PercentageReference. AdjustPercentage reads the current value, adds the delta and clamps
 * the sum to 0..100 before writing it. Each handled directive replies with the percentage read
 * back by GetProperties. Between OnStartAsync and OnStopAsync, changes to the reference are pushed
 * to the endpoint.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Common;
using BOSCommon;
using BOSCommon.Object.Attributes;
using System.Runtime.Serialization;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]
    public class AlexaPercentageController : AlexaCapabilityInterface
    {
        public AlexaPercentageController() : base()
        {
            // Creates the integer property up front so IsSet and GetProperties have something to
            // query.
            PercentageReference = new AlexaIntegerProperty();
        }

        public AlexaPercentageController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        public override string InterfaceName
        {
            get { return "Alexa.PercentageController"; }
        }


        #region BOSSetting Implementation

        private AlexaIntegerProperty mPercentageReference;

        /// <summary>
        /// The setting filter accepts both Int32 and Double references.
        /// </summary>
        [SettingInfo(DisplayName = "Percentage Reference", Description = "Control properties of endpoints that can be expressed as a percentage. Alexa, set *device* to *number*%. Use this interface only if there is not a more specific controller interface that applies to your device. In general, you should implement the most specific interface possible. See Alexa.PercentageController for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaIntegerProperty PercentageReference
        {
            get
            {
                return mPercentageReference;
            }

            set
            {
                mPercentageReference = value;
                this.OnPropertyChanged("PercentageReference");
            }
        }

        #endregion
        /// <summary>
        /// The subscription lasts from after the base start until after the base stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            this.PercentageReference.PropertyChanged += this.PercentageReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {

            await base.OnStopAsync();
            this.PercentageReference.PropertyChanged -= this.PercentageReference_PropertyChanged;
        }
        #region AlexaCapabilityInterface

        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }
            AlexaCapability capability = new AlexaCapability(this.InterfaceName);

            //enable supported directives
            capability.Properties.Supported.Add(new AlexaSupportedProperty()
            {
                Name = "percentage"
            });
            // Proactive reporting follows the user's setting.
            capability.Properties.ProactivelyReported = this.ProactivelyReported;
            capability.Properties.Retrievable = true;

            return capability;
        }

        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
            {
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
            }

            switch (directive.Header.Name)
            {
                // A missing value gives INVALID_DIRECTIVE. A present value is written as given,
                // without clamping.
                case "SetPercentage":
                    if (!directive.Payload.Percentage.HasValue)
                    {
                        return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
                    }
                    PercentageReference.SetReferenceValue(directive.Payload.Percentage.Value);
                    break;
                case "AdjustPercentage":
                    int perc;
                    if (!directive.Payload.PercentageDelta.HasValue)
                    {
                        return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
                    }
                    // The current value is unboxed as Int32 before the delta is added.
                    perc = (Int32)PercentageReference.GetValue();
                    // The delta passes through Convert.ToInt32, and then the sum is clamped. For
                    // example, current 90 with delta +25 gives 115, stored as 100; current 10 with
                    // delta -30 gives -20, stored as 0.
                    perc += Convert.ToInt32(directive.Payload.PercentageDelta.Value);
                    if (perc > 100)
                    {
                        perc = 100;
                    }
                    if (perc < 0)
                    {
                        perc = 0;
                    }
                    PercentageReference.SetReferenceValue(perc);
                    break;

                default:
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");

            }

            // The response is built after the write, so its percentage is read after the change.
            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;
        }

        /// <summary>
        /// Returns an empty list while unbound, and otherwise one percentage entry.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();
            if (!PercentageReference.Empty)
            {
                properties.Add(PercentageReference.GetProperty(this.InterfaceName, "percentage"));
            }
            return properties;
        }
        #endregion
        protected override bool IsSet()
        {
            if (PercentageReference.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameters are ignored; the current percentage is read from the reference for each
        /// report.
        /// </summary>
        private void PercentageReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            // Report change
            Endpoint.OnValueChanged(PercentageReference.GetProperty(this.InterfaceName, "percentage"), this);
        }
    }
}
