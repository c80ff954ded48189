/*
 * Maps a numeric volume reference and a boolean mute reference onto the Alexa.Speaker capability;
 * either reference alone is enough. Discovery, reads and change events include only the references
 * that are bound. SetVolume, AdjustVolume and SetMute write through those references, and the
 * response reports the state read back by GetProperties. Handlers attached in OnStartAsync push
 * each change as its own property until OnStopAsync removes them.
 */
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Object.Attributes;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaSpeaker : AlexaCapabilityInterface
    {
        #region Public Constructors

        /// <summary>
        /// Both references start empty, so IsSet is false until at least one is bound.
        /// </summary>
        public AlexaSpeaker() : base()
        {
            //Create Default Object
			VolumeReference = new AlexaIntegerProperty();
			MuteReference = new AlexaBooleanProperty();
		}

        public AlexaSpeaker(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        #endregion Public Constructors

        #region Public Properties

        public override string InterfaceName
        {
            get
            {
                return "Alexa.Speaker";
            }
        }

        [SettingInfo(DisplayName = "Volume Reference", Description = "Alexa, set the volume of *device* to *number*. See Alexa.Speaker for more info.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaIntegerProperty VolumeReference
        {
	        get
	        {
		        return _volumeReference;
	        }
	        set
	        {
		        _volumeReference = value;
		        OnPropertyChanged(nameof(VolumeReference));
	        }
        }

		[SettingInfo(DisplayName = "Mute Reference", Description = "Alexa, mute *device*. See Alexa.Speaker for more info.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public AlexaBooleanProperty MuteReference
        {
	        get
	        {
		        return _muteReference;
	        }
	        set
	        {
		        _muteReference = value;
		        OnPropertyChanged(nameof(MuteReference));
	        }
        }

        #endregion Public Properties

        #region Public Method

        #endregion Public Method

        #region Protected Method

        /// <summary>
        /// Separate handlers let a volume change and a mute change each be reported on its own.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            VolumeReference.PropertyChanged += VolumeReference_PropertyChanged;
            MuteReference.PropertyChanged += MuteReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            VolumeReference.PropertyChanged -= VolumeReference_PropertyChanged;
            MuteReference.PropertyChanged -= MuteReference_PropertyChanged;
        }

        /// <summary>
        /// Only the bound references are advertised; for example, with only mute bound, the
        /// capability lists just muted.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;

	        AlexaCapability capability = new AlexaCapability(InterfaceName);
			if (!VolumeReference.Empty)
				capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "volume" });

            if(!MuteReference.Empty)
	            capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "muted" });

            capability.Properties.ProactivelyReported = ProactivelyReported;
	        capability.Properties.Retrievable = true;
	        return capability;
        }

        /// <summary>
        /// Each directive needs its payload field; if it is missing, the answer is
        /// INVALID_DIRECTIVE and nothing is written.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            switch (directive.Header.Name)
            {
                case "SetVolume":
                {
                    if (!directive.Payload.Volume.HasValue)
                        return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
					VolumeReference.SetReferenceValue(directive.Payload.Volume.Value);
                }
                break;
                case "AdjustVolume":
                {
	                if (!directive.Payload.Volume.HasValue)
		                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
	                // The payload is added to the current volume as a relative step. For example,
	                // current 30 and payload 10 give 40. No clamp is applied in this method.
	                var currentVolume = (int)VolumeReference.GetValue();
	                currentVolume += Convert.ToInt32(directive.Payload.Volume.Value);
	                VolumeReference.SetReferenceValue(currentVolume);
                }
                break;
                case "SetMute":
                {
	                if (!directive.Payload.Mute.HasValue)
		                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
					MuteReference.SetReferenceValue(directive.Payload.Mute.Value);
                }
                break;
                // Unknown directive names are rejected with INVALID_DIRECTIVE, not answered with
                // the current state.
                default:
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
            }

            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");

            response.Context.Properties = this.GetProperties();

            return response;
        }

        /// <summary>
        /// This follows the same bound-reference filter as GetCapability, so reads and discovery
        /// list the same properties.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            var properties = new List<AlexaProperty>();
            if (!VolumeReference.Empty)
				properties.Add(VolumeReference.GetProperty(InterfaceName, "volume"));

            if(!MuteReference.Empty)
	            properties.Add(MuteReference.GetProperty(InterfaceName, "muted"));

	        return properties;
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// The speaker counts as configured when at least one of the two references is bound.
        /// </summary>
        protected override bool IsSet()
        {
            if (VolumeReference.Empty && MuteReference.Empty)
                return false;

            return true;

        }
		#endregion Private Method

		#region Private Properties

		private AlexaIntegerProperty _volumeReference;
		private AlexaBooleanProperty _muteReference;

        /// <summary>
        /// Each handler reports only its own property, read fresh from the reference; the event
        /// arguments are ignored.
        /// </summary>
        private void MuteReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(MuteReference.GetProperty(InterfaceName, "muted"), this);
        }

        private void VolumeReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            this.Endpoint.OnValueChanged(VolumeReference.GetProperty(InterfaceName, "volume"), this);
        }

		#endregion Private Properties
	}
}
