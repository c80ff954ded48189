/*
 * Mirrors a schedule object as four read-only text fields: present value, effective period,
 * schedule default and the list of object property references. Startup registers one-time reads
 * for the last three, and UpdateValues converts each matching entry in a batch into text. The
 * present value arrives separately through SetPresentValue. All four fields start as empty strings
 * on creation and are restored from saved state at init.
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
    [NodeInfo(DisplayName = "Schedule", Icon = "DeviceTime.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class Schedule : BACnetObjectBase
    {
        public Schedule() { }

        public Schedule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private string val;
        [NodeValue(DisplayName = "Value", ReadOnly = true)]
        public string Value
        {
            get => val;
            set
            {
                val = value;
                this.OnPropertyChanged(nameof(Value));
            }
        }

        private string ep;
        [NodeValue(DisplayName = "Effective Period", ReadOnly = true)]
        public string EffectivePeriod
        {
            get => ep;
            set
            {
                ep = value;
                this.OnPropertyChanged(nameof(EffectivePeriod));
            }
        }

        private string sd;
        [NodeValue(DisplayName = "Schedule Default", ReadOnly = true)]
        public string ScheduleDefault
        {
            get => sd;
            set
            {
                sd = value;
                this.OnPropertyChanged(nameof(ScheduleDefault));
            }
        }

        private string lop;
        [NodeValue(DisplayName = "List Of Object Property References", ReadOnly = true)]
        public string ListOfObjectPropertyReferences
        {
            get => lop;
            set
            {
                lop = value;
                this.OnPropertyChanged(nameof(ListOfObjectPropertyReferences));
            }
        }

        /// <summary>
        /// Empty strings here give the OnInit lookups a non-null second argument.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Value = string.Empty;
            EffectivePeriod = string.Empty;
            ScheduleDefault = string.Empty;
            ListOfObjectPropertyReferences = string.Empty;
        }
        protected override void OnInit()
        {
            base.OnInit();
            Value = Host.GetSavedValue(nameof(Value), Value);
            EffectivePeriod = Host.GetSavedValue(nameof(EffectivePeriod), EffectivePeriod);
            ScheduleDefault = Host.GetSavedValue(nameof(ScheduleDefault), ScheduleDefault);
            ListOfObjectPropertyReferences = Host.GetSavedValue(nameof(ListOfObjectPropertyReferences), ListOfObjectPropertyReferences);
        }

        /// <summary>
        /// Registers the three properties with AddOneTimeReadProperty; the present value is not
        /// registered here.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_EFFECTIVE_PERIOD);
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_SCHEDULE_DEFAULT);
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES);
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            base.UpdateValues(values);

            foreach (BacnetPropertyValue value in values)
            {
                if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_EFFECTIVE_PERIOD)
                {
                    // This local ep shadows the field of the same name, and the field changes only
                    // through the property setter below. Each element's text is followed by "; ":
                    // elements X and Y give "X; Y; ", a null Value adds only "; ", and an empty
                    // list stores an empty string.
                    string ep = "";
                    foreach (var effectivePeriod in value.value)
                    {
                        ep += effectivePeriod.Value?.ToString() + "; ";
                    }
                    EffectivePeriod = ep;
                }
                else if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_SCHEDULE_DEFAULT)
                {
                    // Only the first element is checked, and a null Value leaves the previous
                    // default text in place.
                    if (value.value[0].Value != null)
                    {
                        ScheduleDefault = value.value[0].Value.ToString();
                    }
                }
                else if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES)
                {
                    // Built the same way as the effective period, with the same trailing
                    // separator; this local also shadows its field.
                    string lop = "";
                    foreach (var property in value.value)
                    {
                        lop += property.Value?.ToString() + "; ";
                    }
                    ListOfObjectPropertyReferences = lop;
                }
            }
        }

        public override void SetPresentValue(object? newValue)
        {
            // A null present value is ignored and the last text is kept, whereas
            // ProprietaryUnknown shows null as an empty string.
            if (newValue != null)
            {
                Value = newValue.ToString();
            }
        }
    }
}
