/*
 * Shows an object of an unrecognised type as text plus its application tag. SetPresentValue keeps
 * the raw object for GetOriginalValue and stores its text for display. UpdateValues copies the tag
 * that the base class holds after processing a batch.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Runtime.Serialization;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Proprietary Unknown", Icon = "DeviceBinaryValue.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class ProprietaryUnknown : BACnetObjectBaseValue
    {
        /// <summary>
        /// The raw object last passed to SetPresentValue. It is not saved or restored, so it stays
        /// null after init until the next present value arrives.
        /// </summary>
        private object mOriginalValue;

        public ProprietaryUnknown() { }

        public ProprietaryUnknown(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private string unk;
        [NodeValue(DisplayName = "Value", ReadOnly = true)]
        public string Value
        {
            get => unk;
            set
            {
                unk = value;
                this.OnPropertyChanged(nameof(Value));
            }
        }

        private BacnetApplicationTags vtd;
        [NodeValue(DisplayName = "Value Tag", ReadOnly = true)]
        public BacnetApplicationTags ValueTagDisplay
        {
            get => vtd;
            set
            {
                vtd = value;
                this.OnPropertyChanged(nameof(ValueTagDisplay));
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Value = string.Empty;
        }

        protected override void OnInit()
        {
            base.OnInit();
            Value = Host.GetSavedValue(nameof(Value), Value);
            ValueTagDisplay = Host.GetSavedValue(nameof(ValueTagDisplay), ValueTagDisplay);
        }

        public override void SetPresentValue(object? newValue)
        {
            mOriginalValue = newValue;
            // A null value is shown as an empty string rather than null.
            Value = newValue?.ToString() ?? string.Empty;
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            base.UpdateValues(values);
            // Copied after base.UpdateValues so that it reflects the tag as updated by that batch.
            ValueTagDisplay = ValueTag;
        }

        public object GetOriginalValue()
        {
            return mOriginalValue;
        }
    }
}
