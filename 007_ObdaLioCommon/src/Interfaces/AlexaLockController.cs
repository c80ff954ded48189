/*
 * Binds a boolean setting to Alexa lock control. Lock and Unlock directives write true or false
 * through LockReference, and the reply carries the lockState property read back by GetProperties.
 * Between OnStartAsync and OnStopAsync the class listens to the reference and pushes each change
 * to the endpoint as a lockState update. That is why the advertised capability can declare the
 * property retrievable and, depending on the setting, proactively reported.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObdaLio.Common.Common;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using ObdaLio.Common.Enums;
using BOSCommon.ValueTypes;
using BOSCommon.Object.Attributes;
using System.ComponentModel;
using BOSCommon;
using System.Runtime.Serialization;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]    
    public class AlexaLockController : AlexaCapabilityInterface
    {
        /// <summary>
        /// Creates the lock property up front so IsSet and GetProperties can query it.
        /// </summary>
        public AlexaLockController()
            : base()
        {
            LockReference = new AlexaLockStateProperty();
        }

        public AlexaLockController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        // LockController interface
        public override string InterfaceName
        {
            get { return "Alexa.LockController"; }
        }


        #region BOSSetting Implementation

        private AlexaLockStateProperty mLockReference ;
        
        /// <summary>
        /// Only boolean references are offered. HandleDirective writes true for locked and false
        /// for unlocked.
        /// </summary>
        [SettingInfo(DisplayName = "Lock Reference", Description = "Control lockable endpoints. Alexa, lock my *device*. See Alexa.LockController for more info.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaLockStateProperty LockReference
        {
            get
            {
                return mLockReference;
            }

            set
            {
                mLockReference = value;
                this.OnPropertyChanged("LockReference");
            }
        }
 
        #endregion

        /// <summary>
        /// The handler is attached after the base start and removed after the base stop, so changes
        /// are reported only while the interface runs.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            LockReference.PropertyChanged += LockReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {

            await base.OnStopAsync();
            LockReference.PropertyChanged -= LockReference_PropertyChanged;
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
                Name = "lockState"
            });
            // Proactive reporting follows the user's setting here, whereas the motion sensor
            // hard-codes it to true.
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

            // Any directive other than Lock or Unlock returns an error before anything is written.
            switch (directive.Header.Name)
            {
                case "Lock":
                    LockReference.SetReferenceValue(true);
                    break;
                case "Unlock":
                    LockReference.SetReferenceValue(false);
                    break;
                default:
                    return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Directive is not valid.");
            }

            // The response is built after the write, so its lockState is read from the reference
            // after the change.
            AlexaResponse response = AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");
            response.Context.Properties = GetProperties();

            return response;

        }

        /// <summary>
        /// Returns an empty list while unbound, and otherwise one lockState entry.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();
            if (!LockReference.Empty)
            {
                properties.Add(LockReference.GetProperty(this.InterfaceName, "lockState"));
            }
            return properties;
        }
        
        #endregion

        protected override bool IsSet()
        {
            if (LockReference.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameters are ignored; the state is read fresh from LockReference for each report.
        /// </summary>
        private void LockReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            // Report change
            Endpoint.OnValueChanged(LockReference.GetProperty(this.InterfaceName, "lockState"), this);
        }
    }
}
