/*
 * Reports a boolean reference as the detectionState of the Alexa.ContactSensor capability. The
 * sensor accepts no directives. Its state is read through GetProperties, or pushed to the endpoint
 * by the handler attached in OnStartAsync whenever the reference changes. GetProperties also
 * appends an Alexa.EndpointHealth connectivity property fixed at OK.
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
    public class AlexaContactSensor : AlexaCapabilityInterface
    {
        public AlexaContactSensor()
        {
            DetectionReference = new AlexaDetectionStateProperty();
        }

        /// <summary>
        /// Deserialization constructor; it creates no detection property here.
        /// </summary>
        public AlexaContactSensor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {
     
        }

        public override string InterfaceName { get => "Alexa.ContactSensor"; }

        AlexaDetectionStateProperty _detectionReference;
        [SettingInfo(DisplayName = "Detection Reference", Description = "Indicates the contact sensor state. Example utterance: \"Alexa, is the bedroom window open?\"", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaDetectionStateProperty DetectionReference { get => _detectionReference; set { _detectionReference = value; OnPropertyChanged("DetectionReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The handler is attached after the base start and detached in OnStopAsync after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            DetectionReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            DetectionReference.PropertyChanged -= PropertyChanged;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when unbound. Otherwise it describes one retrievable property named
        /// detectionState.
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
                            Name = "detectionState"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// Every directive, whatever its name, is answered with INVALID_DIRECTIVE.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, $"This endpoint does not have any directives.");
        }

        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!DetectionReference.Empty)
            {
                properties.Add(DetectionReference.GetProperty(this.InterfaceName, "detectionState"));
            }

            // The health entry is added whether or not the detection reference is bound. It is
            // obtained from DetectionReference.GetProperty under the EndpointHealth name, and its
            // value is then replaced with OK, so it never follows the sensor reading.
            var healthProperty = DetectionReference.GetProperty("Alexa.EndpointHealth", "connectivity");
            healthProperty.Value = new AlexaValue() { Value = AlexaConnectivityEnum.OK.ToString() };
            properties.Add(healthProperty);

            return properties;
        }

        /// <summary>
        /// Sends only detectionState; the health entry is not pushed on changes.
        /// </summary>
        void PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(DetectionReference.GetProperty(this.InterfaceName, "detectionState"), this);
        }

        /// <summary>
        /// The sensor is set only when the detection reference is bound.
        /// </summary>
        protected override bool IsSet()
        {
            if (DetectionReference.Empty)
            {
                return false;
            }

            return true;
        }
    }
}
