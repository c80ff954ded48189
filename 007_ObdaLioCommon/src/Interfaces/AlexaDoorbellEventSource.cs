/*
 * Turns a boolean reference into Alexa.DoorbellEventSource events. The capability carries no
 * properties and accepts no directives. Instead, the handler attached in OnStartAsync raises a
 * DoorbellPress event through the endpoint whenever a change notification carries true.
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
    public class AlexaDoorbellEventSource : AlexaCapabilityInterface
    {
        public AlexaDoorbellEventSource()
        {
            DoorbellPressReference = new AlexaBooleanProperty();
        }

        public AlexaDoorbellEventSource(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex) : base(info, contex)
        {

        }

        public override string InterfaceName { get => "Alexa.DoorbellEventSource"; }

        /// <summary>
        /// Returns true. GetCapability sets ProactivelyReported to true without consulting the
        /// ProactivelyReported setting.
        /// </summary>
        public override bool DisableProactivelyReportedSetting { get => true; }

        AlexaBooleanProperty _doorbellPressReference;
        [SettingInfo(DisplayName = "Doorbell Press Reference", Description = "When reference is set to True, DoorbellPress event is sent to Alexa.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaBooleanProperty DoorbellPressReference { get => _doorbellPressReference; set { _doorbellPressReference = value; OnPropertyChanged("DoorbellPressReference"); } }

        #region Start/Stop Methods
        /// <summary>
        /// The handler is attached after the base start and removed in OnStopAsync after the base
        /// stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            DoorbellPressReference.PropertyChanged += PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            DoorbellPressReference.PropertyChanged -= PropertyChanged;
        }
        #endregion Start/Stop Methods

        /// <summary>
        /// Returns null when unbound. Otherwise it returns the interface with no property list,
        /// only the proactive flag.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }

            AlexaCapability capability = new AlexaCapability(this.InterfaceName)
            {
                Properties = null,
                ProactivelyReported = true
            };

            return capability;
        }

        /// <summary>
        /// Every directive, whatever its name, gets INVALID_DIRECTIVE.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, $"This endpoint does not have any directives.");
        }

        /// <summary>
        /// Always empty; the doorbell state is never reported as a property.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            return new List<AlexaProperty>();
        }

        /// <summary>
        /// Notifications carrying false are dropped. Each notification carrying true sends one
        /// DoorbellPress event with cause PHYSICAL_INTERACTION.
        /// </summary>
        void PropertyChanged(string deviceName, string propertyName, object value)
        {
            if (!(bool)value)
                return;
            this.Endpoint.OnAlexaEvent(this.InterfaceName, "DoorbellPress", "PHYSICAL_INTERACTION");
        }

        protected override bool IsSet()
        {
            if (DoorbellPressReference.Empty)
            {
                return false;
            }

            return true;
        }
    }
}
