using SollaRex.Common.Attributes;
using SollaRex.Common.Enums;
using SollaRex.Common.Data;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using BOSCommon.References.Common;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Object.Attributes;
using SollaRex.Common.References;

namespace SollaRex.Common.Traits
{
    /// <summary>
    /// Reports object detection only as notifications, never as queryable state.
    /// </summary>
    [Serializable]
    public class ObjectDetectionTrait : TraitBase
    {
        #region Properties

        private GoogleValueBoolean _objectDetectionReferemce;

        /// <summary>
        /// get or set the reference to be used for the trait
        /// </summary>
        [SettingInfo(DisplayName = "Object Detection", Description = "True when object is detected.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean ObjectDetectionReferemce
        {
            get { return _objectDetectionReferemce; }
            set
            {
                _objectDetectionReferemce = value;
                OnPropertyChanged("ObjectDetectionReferemce");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of ObjectDetectionTrait
        /// </summary>
        public ObjectDetectionTrait()
        {
            ObjectDetectionReferemce = new GoogleValueBoolean();
        }

        /// <summary>
        /// create a new instance of ObjectDetectionTrait
        /// </summary>
        public ObjectDetectionTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
            : base(info, contex)
        {
        }

        #endregion
        #region Events

        /// <summary>
        /// execute when the host is asked to start
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Every change of the boolean reference triggers a notification attempt, but only true
            // values produce one.
            ObjectDetectionReferemce.PropertyChanged += GenerateNotificationAsync;
        }

        /// <summary>
        /// execute when the host is asked to stop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            ObjectDetectionReferemce.PropertyChanged -= GenerateNotificationAsync;
        }

        #endregion

        #region Methods

        /// <summary>
        /// get all the attributes (from the trait settings)
        /// </summary>
        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
            {
                return;
            }

            device.Traits.Add("action.devices.traits.ObjectDetection");
            // Notifications are announced only when a reference is configured, because the early
            // return skips this line otherwise.
            device.NotificationSupportedByAgent = true;
        }

        /// <summary>
        /// get all the states (dynamic)
        /// </summary>
        public override void GetStates(JObject jStates)
        {
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference has to be set
        /// </summary>
        public override bool IsSet()
        {
            if (ObjectDetectionReferemce.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// fulfill command, to force a sever action
        /// </summary>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// add the notification property
        ///     always true if the search for a particular object result in a positive value
        /// </summary>
        /// <param name="jStates"></param>
        private void GetNotification(JObject jStates)
        {
            // A false value or a falling edge adds nothing, so the caller sees an empty object and
            // sends nothing.
            if (!(bool)ObjectDetectionReferemce.GetValue())
            {
                return;
            }

            ObjectDetection objectDetection = new ObjectDetection();
            AddState(jStates, "ObjectDetection", JToken.FromObject(objectDetection));
        }

        /// <summary>
        /// build and send a notification event when the detection value changes
        /// </summary>
        private async void GenerateNotificationAsync(string deviceName, string propertyName, object value)
        {
            try
            {
                /* build device change event object */
                DeviceInfo deviceInfo = new DeviceInfo(Device.Host.Guid.ToString());

                /* populate the device states */
                deviceInfo.Notification = new JObject();
                // State stays null so the event carries only the notification and no state update.
                deviceInfo.State = null;

                /* set the device notification settings state data */
                GetNotification(deviceInfo.Notification);

                /* send only when have some events to announce change */
                if (deviceInfo.Notification.Count <= 0)
                {
                    return;
                }

                await Device.OnEventAsync(deviceInfo);
            }
            catch (Exception ex)
            {
                Device.WriteDebug(DebugLogSourceType.Error, ex.ToString());
            }
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                // Null rather than an empty list, so no commands are declared for this trait.
                return null;
            }
        }

        #endregion
    }
}
