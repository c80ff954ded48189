/*
 * Holds the last event notification as four read-only text fields: time stamp, notify type, and
 * the from and to states. The fields start empty on creation and are restored from saved state at
 * init. Update then overwrites all four together from an incoming event.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;
using System.IO.BACnet;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Notification", Icon = "DeviceNotification.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class Notification : NodeBase
    {
        public Notification() { }

        public Notification(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Starting each field as an empty string gives the saved-value lookups in OnInit a
        /// non-null second argument.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Time = "";
            Status = "";
            FromState = "";
            ToState = "";
        }

        private string mTime;
        [NodeValue(DisplayName = "Time", ReadOnly = true)]
        public string Time
        {
            get => mTime;
            set
            {
                mTime = value;
                this.OnPropertyChanged(nameof(Time));
            }
        }

        private string mStatus;
        [NodeValue(DisplayName = "Status", ReadOnly = true)]
        public string Status
        {
            get => mStatus;
            set
            {
                mStatus = value;
                this.OnPropertyChanged(nameof(Status));
            }
        }

        private string mFromState;
        [NodeValue(DisplayName = "From State", ReadOnly = true)]
        public string FromState
        {
            get => mFromState;
            set
            {
                mFromState = value;
                this.OnPropertyChanged(nameof(FromState));
            }
        }

        private string mToState;
        [NodeValue(DisplayName = "To State", ReadOnly = true)]
        public string ToState
        {
            get => mToState;
            set
            {
                mToState = value;
                this.OnPropertyChanged(nameof(ToState));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Each lookup passes the field's current value as its second argument, and the four
            // calls are independent of each other.
            Time = Host.GetSavedValue(nameof(Time), Time);
            Status = Host.GetSavedValue(nameof(Status), Status);
            FromState = Host.GetSavedValue(nameof(FromState), FromState);
            ToState = Host.GetSavedValue(nameof(ToState), ToState);
        }

        /// <summary>
        /// Overwrites all four fields from one event, each with the ToString text of the matching
        /// event member, so Status holds the notify type name. Each assignment raises its own
        /// change notification.
        /// </summary>
        public void Update(BacnetEventNotificationData eventData)
        {
            Status = eventData.notifyType.ToString();
            Time = eventData.timeStamp.ToString();
            FromState = eventData.fromState.ToString();
            ToState = eventData.toState.ToString();
        }


    }
}
