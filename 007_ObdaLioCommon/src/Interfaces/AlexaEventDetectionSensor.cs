/*
 * Exposes one boolean-filtered reference to Alexa as an event detection sensor that reports human
 * presence only by pushing changes. The capability is advertised only when the reference is set,
 * always as proactively reported, and it accepts no directives. While started, a change on the
 * reference is turned into a "humanPresenceDetectionState" property and passed to
 * Endpoint.OnValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]
    public class AlexaEventDetectionSensor : AlexaCapabilityInterface
    {
        private AlexaEventDetectionProperty _eventDetectionReference;

        #region Constructors

        public AlexaEventDetectionSensor()
            : base()
        {
            this.EventDetectionReference = new AlexaEventDetectionProperty();
        }
        public AlexaEventDetectionSensor(SerializationInfo info, StreamingContext contex) : base(info, contex) { }

        #endregion Constructors

        public override string InterfaceName
        {
            get
            {
                return "Alexa.EventDetectionSensor";
            }
        }

        /// <summary>
        /// Returning true here goes with GetCapability, which always sets ProactivelyReported to
        /// true instead of reading the setting.
        /// </summary>
        public override bool DisableProactivelyReportedSetting
        {
            get
            {
                return true;
            }
        }

        #region Properties

        [BOSCommon.Object.Attributes.SettingInfoAttribute(
            DisplayName = "Event Detection Reference",
            Description = "When reference is set to True, event detection is sent to Alexa.",
            ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaEventDetectionProperty EventDetectionReference
        {
            get
            { return _eventDetectionReference; }
            set
            {
                _eventDetectionReference = value;
                OnPropertyChanged("EventDetectionReference");
            }
        }
        #endregion Properties

        /// <summary>
        /// The base start runs first; the handler is attached to the reference object held at this
        /// moment.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            this.EventDetectionReference.PropertyChanged += EventDetectionReference_PropertyChanged;
        }
        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.EventDetectionReference.PropertyChanged -= EventDetectionReference_PropertyChanged;
        }

        public override AlexaCapability GetCapability()
        {
            if (this.IsSet() == false)
            {
                return null;
            }
            // Advertises the single humanPresenceDetectionState property as proactively reported,
            // without a Retrievable flag.
            AlexaCapability capability = new AlexaCapability(this.InterfaceName)
            {
                Properties =
                {
                    Supported =
                    {
                        new AlexaSupportedProperty()
                        {
                            Name = "humanPresenceDetectionState"
                        }
                    },
                    ProactivelyReported = true
                }
            };

            return capability;
        }

        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            // Every directive gets an INVALID_DIRECTIVE error, whatever its name.
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "This endpoint does not have any directives.");
        }

        public override List<AlexaProperty> GetProperties()
        {
            // Always empty: state reaches Alexa only through the change handler below.
            return new List<AlexaProperty>();
        }

        protected override bool IsSet()
        {
            // Uses the reference's Empty property where the equalizer uses IsEmpty.
            if (this.EventDetectionReference.Empty == true)
            {
                return false;
            }
            return true;
        }

        private void EventDetectionReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            // The property is built by the reference itself under this interface's namespace.
            AlexaProperty property = this.EventDetectionReference.GetProperty(this.InterfaceName, "humanPresenceDetectionState");
            // The raw value is cast to string, so it must be a string or null here, and is then
            // wrapped in an AlexaValue before it is sent.
            property.Value = new AlexaValue() { Value = (string)property.Value };
            Endpoint.OnValueChanged(property, this);
        }
    }
}
