/*
 * Lets Alexa trigger a bound function as an Alexa.SceneController capability that can only be
 * activated. Discovery returns a bare capability with deactivation turned off. An Activate
 * directive starts the referenced function on another thread and at once answers with an
 * ActivationStarted event. The scene has no state, so no properties are reported and proactive
 * reporting is turned off in the settings. Every path returns nothing or NO_SUCH_ENDPOINT until a
 * function is bound.
 */
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using BOSCommon.References;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using ObdaLio.Helpers;

namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaSceneController : AlexaCapabilityInterface
    {
        #region Public Constructors

        /// <summary>
        /// The new controller holds an empty FunctionReference, so IsSet is false until a function
        /// is chosen.
        /// </summary>
        public AlexaSceneController() : base()
        {
            //Create Default Object
            SceneReference      = new FunctionReference();
        }

        public AlexaSceneController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public override string InterfaceName
        {
	        get
	        {
		        return "Alexa.SceneController";
	        }
        }

        /// <summary>
        /// Returning true turns off the proactive-report setting, since a scene has no property to
        /// report.
        /// </summary>
        public override bool DisableProactivelyReportedSetting
        {
	        get
	        {
		        return true;
	        }
        }
        [SettingInfo(DisplayName = "Scene Reference", Description = "Activate scene. See Alexa.SceneController for more info.")]
        public FunctionReference SceneReference
        {
            get
            {
                return _sceneReference;
            }
            set
            {
                _sceneReference = value;
                OnPropertyChanged(nameof(SceneReference));
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Only activation is advertised. Properties are not filled in, which matches the empty
        /// GetProperties.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;

            AlexaCapability capability = new AlexaCapability(InterfaceName)
            {
                SupportsDeactivation = false
            };

            return capability;
            
        }

        /// <summary>
        /// Activate is the only directive name accepted; any other gets INVALID_DIRECTIVE and does
        /// not run the function.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");


            if (directive.Header.Name == "Activate")
            {
                // The function runs on a new thread, so the response below is sent without waiting
                // for it to finish.
                SceneReference.ExecuteFunctionNewThread();
            }
            else
                return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");

            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "ActivationStarted", InterfaceName);
            // Context properties are cleared because the scene has none to report.
            response.Context.Properties = null;
            // The timestamp is UTC to the second, with a literal Z suffix. The cause is always
            // reported as a voice interaction.
            response.Event.Payload.Timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            response.Event.Payload.Cause = new AlexaCause()
            {
                Type = "VOICE_INTERACTION"
            };
            return response;
        }

        /// <summary>
        /// An empty list, because a scene carries no readable state.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            return [];
        }


        #endregion Public Methods

        /// <summary>
        /// Only the function reference matters; a scene with a bound function counts as configured.
        /// </summary>
        protected override bool IsSet()
        {
            if (SceneReference.Empty)
                return false;

            return true;

        }

        #region Private Method

        #endregion Private Method

        private FunctionReference _sceneReference;
	}
}
