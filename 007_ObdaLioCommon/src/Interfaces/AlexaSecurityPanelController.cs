/*
 * Maps a BOSEnum arm state and a boolean alarm flag onto Alexa.SecurityPanelController. Discovery
 * is offered only when every status text of the enum is one of the four arm states Alexa accepts.
 * Arm and Disarm directives choose a matching enum item and set the enum's Mode in place. Reads
 * and change events report armState only when its current text is valid, plus an alarm property
 * set to ALARM while the flag is true. Handlers attached in OnStartAsync push both values to the
 * endpoint until OnStopAsync.
 */
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using BOSCommon.ValueTypes;
using BOSCommon.Object.Attributes;
using BOSCommon.Helpers;
using ObdaLio.Helpers;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaSecurityPanelController : AlexaCapabilityInterface
	{
		#region Public Constructors

		/// <summary>
		/// Both references start empty, and the alarm type keeps its enum default. IsSet stays
		/// false until an arm state reference is bound.
		/// </summary>
		public AlexaSecurityPanelController() : base()
		{
			//Create Default Object
			ArmStateReference = new AlexaBOSEnumProperty();
			AlarmReference = new AlexaBooleanProperty();
		}

		public AlexaSecurityPanelController(SerializationInfo info, StreamingContext contex) : base(info, contex)
		{

		}

		#endregion Public Constructors

		#region Public Properties

		public override string InterfaceName
		{
			get
			{
				return "Alexa.SecurityPanelController";
			}
		}
        [SettingInfo(DisplayName = "Arm State", Description = "Enum of arm states. Accepted values are ARMED_AWAY, ARMED_STAY, ARMED_NIGHT and DISARMED.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public AlexaBOSEnumProperty ArmStateReference
        {
            get
            {
                return _armStateReference;
            }
            set
            {
                _armStateReference = value;
                OnPropertyChanged(nameof(ArmStateReference));
            }
        }

        [SettingInfo(DisplayName = "Alarm", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaBooleanProperty AlarmReference
		{
			get
			{
				return _alarmReference;
			}
			set
			{
				_alarmReference = value;
				OnPropertyChanged(nameof(AlarmReference));
			}
		}

		/// <summary>
		/// The enum's description text is used as the alarm property name, both in discovery and in
		/// every alarm report.
		/// </summary>
		[SettingInfo(DisplayName = "Alarm Type")]
		public AlexaAlarmType AlarmType
		{
			get
			{
				return _alarmType;
			}
			set
			{
				_alarmType = value;
				OnPropertyChanged(nameof(AlarmType));
			}
		}

		#endregion Public Properties

		#region Public Method
		#endregion Public Method

		#region Protected Method

		/// <summary>
		/// One handler per reference is attached after the base start, so arm state changes and
		/// alarm changes are reported separately.
		/// </summary>
		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			ArmStateReference.PropertyChanged += PropertyChanged_ArmStateReference;
            AlarmReference.PropertyChanged += PropertyChanged_AlarmReference;
        }

		protected override async Task OnStopAsync()
		{
            await base.OnStopAsync();
            ArmStateReference.PropertyChanged -= PropertyChanged_ArmStateReference;
            AlarmReference.PropertyChanged -= PropertyChanged_AlarmReference;
        }

        /// <summary>
        /// Returns null when IsSet fails or the arm state enum cannot be fully mapped to Alexa
        /// values.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;

            // The arm state reference must hold a BOSEnum; any other value type fails this
            // cast. A reference whose node is gone holds none, and is not advertised.
            BOSEnum enumValue = (BOSEnum)ArmStateReference.Value;
            if (enumValue == null)
                return null;

            // Cannot support this if any of the values are not supported.
            foreach(EnumItem item in enumValue.StatusValues)
            {
                if (!ValidateArmStateValue(item.Text))
                    return null;
            }

            // An enum with no status values passes the loop above but is still rejected here.
            if(enumValue.StatusValues.Count <= 0)
                return null;

            // Two properties are advertised: armState, and the alarm name from AlarmType.
            AlexaCapability capability = new AlexaCapability(this.InterfaceName)
            {
                Properties =
               {
                   Supported =
                   {
                       new AlexaSupportedProperty(){Name = "armState"},
                       new AlexaSupportedProperty(){Name = AlarmType.GetEnumDescription() }
                   }, // The name of armState and alarmState (alarmState is used for alarm1, alarm2, alarm3.
                   ProactivelyReported = ProactivelyReported,
                   Retrievable = true
               }
           };

            return capability;
            
        }

        /// <summary>
        /// Only Arm and Disarm change state. Any other name falls through to a normal response with
        /// the current properties.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");

            switch (directive.Header.Name)
            {
                case "Arm":
                    // The match against the payload ignores case, so "armed_away" selects an
                    // ARMED_AWAY item. Mode is set on the enum object the reference already holds.
                    if(directive.Payload.ArmState != null)
                    {

                        var oldValue = (BOSEnum)ArmStateReference.Value; // Keep the settings.

                        // Find the matching value so the enum index can be matched up to the correct value.
                        var matchingValue = oldValue.StatusValues.FirstOrDefault(x => string.Equals(x.Text, directive.Payload.ArmState, StringComparison.InvariantCultureIgnoreCase));
                        // If no item matches, Mode is left unchanged and the response still
                        // reports the current state.
                        if (matchingValue != null)
                            oldValue.Mode = matchingValue.Value;

                    }
                    break;
                // The first item whose text contains "disarm" in any case is chosen. DISARMED
                // matches this way, and later items are not checked.
                case "Disarm":
                    {
                        var oldValue = (BOSEnum)ArmStateReference.Value; // Keep the settings.
                        foreach (var item in oldValue.StatusValues)
                        {
                            if (item.Text.ToLower().Contains("Disarm".ToLower()))
                            {
                                oldValue.Mode = item.Value;
                                break;
                            }
                        }
                    }
                    break;
            }


            // The response is built the same way for every directive, with the state read back by
            // GetProperties.
            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");

            response.Context.Properties = this.GetProperties();

            return response;
        }

        /// <summary>
        /// Returns an empty list when not configured, or when the current arm state text is not one
        /// of the four accepted values. In that case the alarm is not reported either.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            var properties = new List<AlexaProperty>();

            if(!IsSet())
                return properties;

            var securityPanelState = ArmStateReference.GetProperty(InterfaceName, "armState");
            // This check is exact and case-sensitive, unlike the case-insensitive lookup in the
            // Arm directive.
            if (ValidateArmStateValue((string)securityPanelState.Value))
            {
                properties.Add(ArmStateReference.GetProperty(InterfaceName, "armState"));
            }
            else
            {
                return properties;
            }

            // The alarm property is added only while the flag is true. When it is false, the list
            // holds armState alone.
            if((bool)AlarmReference.GetValue())
            {
                var alarmstateProperty = GetAlarmStateProperty();
                properties.Add(alarmstateProperty);
            }

            return properties;
        }



        #endregion Public Method

        #region Private Method

        /// <summary>
        /// The property is built from the arm state reference under the alarm name, so it keeps
        /// that reference's metadata. Its value is then replaced by the constant ALARM.
        /// </summary>
        private AlexaProperty GetAlarmStateProperty()
        {
            var property = ArmStateReference.GetProperty(InterfaceName, AlarmType.GetEnumDescription());
            property.Value = new AlexaValue() { Value = "ALARM" };
            return property;
        }


        /// <summary>
        /// A change is reported only when the new arm state text is one of the four accepted
        /// values; otherwise it is dropped silently.
        /// </summary>
        private void PropertyChanged_ArmStateReference(string deviceName, string propertyName, object value)
        {
            var stateProperty = ArmStateReference.GetProperty(InterfaceName, "armState");
            if (ValidateArmStateValue((string)stateProperty.Value))
                this.Endpoint.OnValueChanged(stateProperty, this);
        }

        private void PropertyChanged_AlarmReference(string deviceName, string propertyName, object value)
        {
            // As in GetProperties, the alarm state is reported only while the alarm flag is true.
            if ((bool)AlarmReference.GetValue())
                this.Endpoint.OnValueChanged(GetAlarmStateProperty(), this);
        }

        /// <summary>
        /// The four strings match exactly what the SettingInfo description of ArmStateReference
        /// lists as accepted values.
        /// </summary>
        private bool ValidateArmStateValue(string armState)
        {
            var readableArmStates = new List<string> { "ARMED_AWAY", "ARMED_STAY", "ARMED_NIGHT", "DISARMED" };
            if (readableArmStates.Contains(armState))
                return true;

            return false;
        }


        #endregion Private Method

        #region Private Properties

        protected override bool IsSet()
        {
            // The arm state is required: GetCapability and the directives read it; the alarm may stay empty.
            if (ArmStateReference.Empty)
                return false;

            return true;

        }

        private AlexaBOSEnumProperty _armStateReference;
        private AlexaBooleanProperty _alarmReference;
        private AlexaAlarmType _alarmType;

        #endregion Private Properties
    }
}
