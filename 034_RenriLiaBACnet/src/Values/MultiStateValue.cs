/*
 * Represents a writable multi-state value. Device readings come in through SetPresentValue, while
 * edits to Value are stored locally when setter actions are disabled and otherwise sent as a
 * present-value write.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Runtime.Serialization;
using System.IO.BACnet;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Multi State Value", Icon = "MultiStateValue.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class MultiStateValue : BACnetObjectBaseValue
    {
        private int mValue;

        public MultiStateValue() { }

        public MultiStateValue(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [NodeValue(DisplayName = "Value")]
        public int Value
        {
            get => mValue;

            set
            {
                if (PropertiesSetterActionEnabled == false)
                {
                    mValue = value;
                    this.OnPropertyChanged(nameof(Value));
                    return;
                }

                BacnetValue bacnetValue = GetBACnetValue(value);
                BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Assigns the field directly so that restoring saved state does not trigger a device
            // write through the setter.
            mValue = Host.GetSavedValue(nameof(Value), mValue);
        }

        public override void SetPresentValue(object? newValue)
        {
            // Convert.ToInt32 turns null into 0; when Host is null, no change notification is
            // raised.
            mValue = Convert.ToInt32(newValue);
            Host?.ForcePropertyChange(nameof(Value));
        }
    }
}
