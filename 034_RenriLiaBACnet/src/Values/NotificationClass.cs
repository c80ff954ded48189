/*
 * Mirrors a notification class object as two read-only text fields, its class number and its
 * recipient list. Startup registers the class number for reading, and UpdateValues turns incoming
 * property values into text. Both fields are empty strings after creation and are restored from
 * saved state at init; present values are ignored.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Notification Class", Icon = "DeviceNotification.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class NotificationClass : BACnetObjectBase
    {
        public NotificationClass() { }

        public NotificationClass(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private string nc;
        [NodeValue(DisplayName = "Notification Class", ReadOnly = true)]
        public string NotificationClassValue
        {
            get => nc;
            set
            {
                nc = value;
                this.OnPropertyChanged(nameof(NotificationClassValue));
            }
        }

        private string rl;
        [NodeValue(DisplayName = "Recipient List", ReadOnly = true)]
        public string RecipientList
        {
            get => rl;
            set
            {
                rl = value;
                this.OnPropertyChanged(nameof(RecipientList));
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            NotificationClassValue = string.Empty;
            RecipientList = string.Empty;
        }

        protected override void OnInit()
        {
            base.OnInit();
            NotificationClassValue = Host.GetSavedValue(nameof(NotificationClassValue), NotificationClassValue);
            RecipientList = Host.GetSavedValue(nameof(RecipientList), RecipientList);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Uses AddReadProperty rather than AddOneTimeReadProperty. The recipient list is not
            // registered here and is set only when a batch passed to UpdateValues contains it.
            BACnetPropertyReader.AddReadProperty(BacnetPropertyIds.PROP_NOTIFICATION_CLASS);
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            base.UpdateValues(values);

            foreach (BacnetPropertyValue value in values)
            {
                if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_NOTIFICATION_CLASS)
                {
                    // Only the first element of the class number entry is read.
                    NotificationClassValue = value.value[0].Value.ToString();
                }
                else if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_RECIPIENT_LIST)
                {
                    // Joins the text of every element, each with a trailing separator. Recipients
                    // A and B give "A; B; ", an element with a null Value adds just "; ", and an
                    // empty list gives an empty string.
                    string recipients = "";
                    foreach (var recipient in value.value)
                    {
                        recipients += recipient.Value?.ToString() + "; ";
                    }
                    RecipientList = recipients;
                }
            }
        }

        /// <summary>
        /// An empty override, so present values leave both fields unchanged.
        /// </summary>
        public override void SetPresentValue(object? newValue) {}
    }
}
