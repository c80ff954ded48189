/*
 * Reports a boolean setting to Alexa as a motion detection state. The capability declares
 * detectionState as retrievable and always proactively reported. Every directive is rejected, so
 * the interface only reports. While it runs, a handler attached in OnStartAsync forwards each
 * change of the reference to the endpoint, and OnStopAsync detaches it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using ObdaLio.Common.Enums;
using BOSCommon.Object.Attributes;
using System.ComponentModel;
using ObdaLio.Common.Common;
using BOSCommon;
using System.Runtime.Serialization;

namespace ObdaLio.Common.Interfaces
{
    [Serializable()]
    public class AlexaMotionSensor : AlexaCapabilityInterface
    {
        public AlexaMotionSensor()
            : base()
        {
            // Creates the detection property up front so the Empty checks have an object to read.
            MotionDetectedReference = new AlexaEventDetectionProperty();
        }

        public AlexaMotionSensor(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        // MotionSensor interface
        public override string InterfaceName
        {
            get { return "Alexa.MotionSensor"; }
        }
        /// <summary>
        /// Always true. GetCapability sets proactive reporting to true directly instead of taking
        /// it from the setting.
        /// </summary>
        public override bool DisableProactivelyReportedSetting
        {
            get { return true; }
        }

        #region BOSSetting Implementation

        private AlexaEventDetectionProperty mMotionDetectedReference;

        /// <summary>
        /// Only boolean references are offered for the detection state.
        /// </summary>
        [SettingInfo(DisplayName = "Motion Detected Reference", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public AlexaEventDetectionProperty MotionDetectedReference
        {
            get
            {
                return mMotionDetectedReference;
            }

            set
            {
                mMotionDetectedReference = value;
                this.OnPropertyChanged("MotionDetectedReference");
            }
        }

        #endregion
        /// <summary>
        /// The handler is attached after the base start and detached after the base stop.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            MotionDetectedReference.PropertyChanged += MotionDetectedReference_PropertyChanged;
        }

        protected override async Task OnStopAsync()
        {

            await base.OnStopAsync();
            MotionDetectedReference.PropertyChanged -= MotionDetectedReference_PropertyChanged;
        }

        #region AlexaCapabilityInterface

        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
            {
                return null;
            }
            AlexaCapability capability = new AlexaCapability(this.InterfaceName);

            capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "detectionState" });
            capability.Properties.ProactivelyReported = true;
            capability.Properties.Retrievable = true;

            return capability;
        }

        /// <summary>
        /// Rejects every directive without checking IsSet, so even an unbound sensor answers
        /// INVALID_DIRECTIVE rather than NO_SUCH_ENDPOINT.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            return AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "This endpoint does not have any directives.");
        }

        /// <summary>
        /// Returns an empty list while unbound, and otherwise one detectionState entry.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            List<AlexaProperty> properties = new List<AlexaProperty>();
            if (!MotionDetectedReference.Empty)
            {
                properties.Add(MotionDetectedReference.GetProperty(this.InterfaceName, "detectionState"));
            }
            return properties;
        }
        
        #endregion
        protected override bool IsSet()
        {
            if (MotionDetectedReference.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameters are ignored; the current state is read from the reference for each
        /// report.
        /// </summary>
        private void MotionDetectedReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            AlexaProperty property = MotionDetectedReference.GetProperty(this.InterfaceName, "detectionState");

            // Report change
            Endpoint.OnValueChanged(property, this);
        }
    }
}
