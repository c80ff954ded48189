/*
 * Extends the object base for value objects. It adds event state, out of service, status flags and
 * units to the properties read at start. After the base class has handled name, description and
 * present value, it goes through the same batch again to set Units, EventState and the four status
 * booleans. Out of service can come from both the Out_Of_Service property and the fourth status
 * flag, so whichever comes later in a batch decides it.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.BACnet.Common
{
    [Serializable]
    public abstract class BACnetObjectBaseValue : BACnetObjectBase
    {
        private BacnetUnitsId _Units;
        private BacnetEventStates _EventState;
        private bool _InAlarm;
        private bool _Fault;
        private bool _Overridden;
        private bool _OutOfService;

        protected BACnetObjectBaseValue()
        {
            // New objects start with no units, while the deserializing constructor does not set
            // Units.
            Units = BacnetUnitsId.UNITS_NO_UNITS;
        }

        protected BACnetObjectBaseValue(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Event state, out of service and status flags are read on every pass, and units only
            // until one read of them succeeds or fails.
            BACnetPropertyReader.AddReadProperty(BacnetPropertyIds.PROP_EVENT_STATE);
            BACnetPropertyReader.AddReadProperty(BacnetPropertyIds.PROP_OUT_OF_SERVICE);
            BACnetPropertyReader.AddReadProperty(BacnetPropertyIds.PROP_STATUS_FLAGS);
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_UNITS);
        }

        [NodeSetting(DisplayName = "Units", ReadOnly = true)]
        public BacnetUnitsId Units
        {
            get { return _Units; }
            set
            {
                _Units = value;
                OnPropertyChanged("Units");
            }
        }

        [NodeValue(DisplayName = "Event State", ReadOnly = true)]
        public BacnetEventStates EventState
        {
            get { return _EventState; }
            set
            {
                _EventState = value;
                OnPropertyChanged("EventState");
            }
        }

        [NodeValue(DisplayName = "In Alarm", ReadOnly = true)]
        public bool InAlarm
        {
            get { return _InAlarm; }
            set
            {
                _InAlarm = value;
                OnPropertyChanged("InAlarm");
            }
        }

        [NodeValue(DisplayName = "Fault", ReadOnly = true)]
        public bool Fault
        {
            get { return _Fault; }
            set
            {
                _Fault = value;
                OnPropertyChanged("Fault");
            }
        }

        [NodeValue(DisplayName = "Overridden", ReadOnly = true)]
        public bool Overridden
        {
            get { return _Overridden; }
            set
            {
                _Overridden = value;
                OnPropertyChanged("Overridden");
            }
        }

        [NodeValue(DisplayName = "Out Of Service", ReadOnly = true)]
        public bool OutOfService
        {
            get { return _OutOfService; }
            set
            {
                _OutOfService = value;
                OnPropertyChanged("OutOfService");
            }
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            // The base class handles name, description and present value first, including the
            // subclass's SetPresentValue, before this loop reads the same list again.
            base.UpdateValues(values);

            foreach (BacnetPropertyValue value in values)
            {
                if (value.value == null)
                    continue;

                if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_EVENT_STATE)
                {
                    // The raw value is converted to int and cast, so any number is accepted even
                    // when it is not a named event state.
                    EventState = (BacnetEventStates)Convert.ToInt32(value.value[0].Value);
                }
                else if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OUT_OF_SERVICE)
                {
                    // Parsed from the value's string form, so any text other than True or False,
                    // in any letter case, leaves OutOfService as it was.
                    if (bool.TryParse(value.value[0].Value.ToString(), out bool outOfService))
                    {
                        OutOfService = outOfService;
                    }
                }
                else if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_UNITS)
                {
                    var units = (BacnetUnitsId)Convert.ToInt32(value.value[0].Value);

                    // Assigned only on a change, so an unchanged unit raises no notification.
                    if (Units != units)
                    {
                        Units = units;
                    }
                }
                else if (value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_STATUS_FLAGS)
                {
                    // The bit string's bytes become a BitArray whose index 0 is the lowest bit of
                    // the first byte, and indexes 0 to 3 are taken as in alarm, fault, overridden
                    // and out of service.
                    var statuses = new BitArray(((BacnetBitString)value.value[0].Value).value);

                    InAlarm = statuses[0];
                    Fault = statuses[1];
                    Overridden = statuses[2];
                    OutOfService = statuses[3];
                }
            }
        }
    }
}
