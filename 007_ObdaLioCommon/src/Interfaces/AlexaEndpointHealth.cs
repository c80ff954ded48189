/*
 * Publishes one connectivity reference as the Alexa.EndpointHealth capability, under the property
 * name connectivity. Directives are refused. Its value reaches Alexa through GetProperties, or
 * through the handler attached in OnStartAsync, which forwards each change of the reference to the
 * endpoint.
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
    public class AlexaEndpointHealth : AlexaCapabilityInterface
    {
        public AlexaEndpointHealth()
        {
            EndpointHealthReference = new AlexaConnectivityProperty();
        }

        /// <summary>
        /// Deserialization constructor; it creates no connectivity property here.
        /// </summary>
        public AlexaEndpointHealth(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {
     
        }

        public override string InterfaceName { get => "Alexa.EndpointHealth"; }

        AlexaConnectivityProperty _endpointHealthReference;
        [SettingInfo(DisplayName = "Endpoint Health Reference", Description = "It represent information about the overall health of a smart device. This interface enables in-depth reporting of the state of devices, which are reported to the user through experiences like the Alexa app. For example, the app could show a green, yellow or red status for a device depending on the state. See Alexa.EndpointHealth for more info.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaConnectivityProperty EndpointHealthReference { get => _endpointHealthReference; set { _endpointHealthReference = value; OnPropertyChanged("EndpointHealthReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The handler is attached after the base start and detached in OnStopAsync after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            EndpointHealthReference.PropertyChanged += EndpointHealthReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            EndpointHealthReference.PropertyChanged -= EndpointHealthReference_PropertyChanged;;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when unbound. Otherwise it describes one retrievable property named
        /// connectivity.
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
                            Name = "connectivity"
                        }
                    },
                    ProactivelyReported = this.ProactivelyReported,
                    Retrievable = true
                }
            };

            return capability;
        }

        /// <summary>
        /// Every directive name is refused with INTERNAL_ERROR, while the other controllers here
        /// use INVALID_DIRECTIVE for names they do not handle.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INTERNAL_ERROR, $"This controller does not support directives");
        }

        /// <summary>
        /// Empty when the reference is unbound. Otherwise it holds one connectivity property built
        /// by the reference's own GetProperty.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();

            if (!EndpointHealthReference.Empty)
            {
                properties.Add(EndpointHealthReference.GetProperty(this.InterfaceName, "connectivity"));
            }

            return properties;
        }

        protected override bool IsSet()
        {
            if (EndpointHealthReference.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores its arguments and re-reads the connectivity property for the endpoint.
        /// </summary>
        void EndpointHealthReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(EndpointHealthReference.GetProperty(this.InterfaceName, "connectivity"), this);
        }
    }
}
