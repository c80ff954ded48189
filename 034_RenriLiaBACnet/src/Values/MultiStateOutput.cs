/*
 * Represents a writable multi-state output together with its number of states. Readings arrive
 * through SetPresentValue and UpdateValues, which store straight into the fields. Edits go through
 * the Value setter, which either stores locally or sends a present-value write to the device.
 * Startup registers a one-time read of the number of states, which UpdateValues later picks up.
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
    [NodeInfo(DisplayName = "Multi State Output", Icon = "MultiStateOutput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class MultiStateOutput : BACnetObjectBaseValue
    {
        private int mValue;
        int nos;

        public MultiStateOutput() { }

        public MultiStateOutput(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [NodeValue(DisplayName = "Number Of States", ReadOnly = true)]
        public int NumberOfStates
        {
            get => nos;
            set
            {
                nos = value;
                this.OnPropertyChanged(nameof(NumberOfStates));
            }
        }

        [NodeValue(DisplayName = "Value")]
        public int Value
        {
            get => mValue;

            set
            {
                // With setter actions disabled the value is only stored and announced; otherwise
                // the local field is not updated in this branch and the write request is sent
                // instead.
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
            // Restores into the field rather than through Value, so loading saved state never
            // reaches the write branch of the setter.
            mValue = Host.GetSavedValue(nameof(Value), mValue);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_NUMBER_OF_STATES);
        }

        public override void SetPresentValue(object? newValue)
        {
            mValue = Convert.ToInt32(newValue);
            base.Host?.ForcePropertyChange(nameof(Value));
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            base.UpdateValues(values);

            foreach (BacnetPropertyValue value in values)
            {
                // Only number-of-states entries are handled, reading their first element; if a
                // batch holds several, the last one wins.
                if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_NUMBER_OF_STATES)
                {
                    NumberOfStates = Convert.ToInt32(value.value[0].Value);
                }
            }
        }
    }
}
