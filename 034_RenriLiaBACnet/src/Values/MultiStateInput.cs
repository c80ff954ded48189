/*
 * Represents a multi-state input as a read-only integer value. The value is restored from saved
 * state at init and replaced whenever SetPresentValue receives a new reading; the setter only
 * stores and notifies, with no device write.
 */
using BOSCommon.Node.Attributes;
using System;
using System.IO.BACnet;
using System.Runtime.Serialization;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Multi State Input", Icon = "MultiStateInput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class MultiStateInput : BACnetObjectBaseValue
    {
        public MultiStateInput() { }

        public MultiStateInput(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private int mValue;
        [NodeValue(DisplayName = "Value", ReadOnly = true)]
        public int Value
        {
            get => mValue;
            set
            {
                mValue = value;
                this.OnPropertyChanged(nameof(Value));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            Value = Host.GetSavedValue(nameof(Value), Value);
        }

        public override void SetPresentValue(object? newValue)
        {
            // Convert.ToInt32 maps null to 0 and throws on text that is not a number or on a value
            // outside the int range; a converted value such as a uint 3 becomes 3.
            Value = Convert.ToInt32(newValue);
        }
    }
}
