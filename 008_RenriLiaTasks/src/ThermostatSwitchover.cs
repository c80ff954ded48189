/*
 * Folds three boolean inputs (comfort, night, frost/heat protection) into one four-option mode
 * value, and pushes a mode chosen by the user back out to the comfort and night inputs. On start
 * it reads each linked reference once and subscribes to its changes. Each change handler refreshes
 * its cached flag, recomputes the mode through GetValue and forces a change notice for
 * SwitchoverValue. Setting SwitchoverValue runs the reverse path through SetValue, unless
 * frost/heat protection is active. ConvertValues turns a stored raw integer back into the mode
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

namespace RenriLia.Tasks
{
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat Switchover", Icon = "Thermostat.svg", Info = "Converts EIB 3x1bit thermostat operating mode objects into an integer value.", Parents = "DorroFen.Tasks, DorroFen", Catergory = "Tasks", InDevelopment = true)]

    public class ThermostatSwitchover : NodeBase, IConvertValues
    {
        #region Internal Variables

        /// <summary>
        /// Cached input flags; GetValue and SetValue work only on these, never on the references
        /// directly.
        /// </summary>
        private bool mComfort;
        private bool mNight;
        private bool mFrostHeat;
        /// <summary>
        /// One shared instance whose Mode is overwritten in place by the setter and by every change
        /// handler.
        /// </summary>
        private BOSEnum mMode;
        private ValueReference mComfortProperty;
        private ValueReference mNightProperty;
        private ValueReference mFrostHeatProperty;
        private bool mDisplayEventMessage;
        private string mEventMessage;

        public ThermostatSwitchover()
        {
            // The same four option names are built here, in the serialization constructor and in
            // ConvertValues, so each path yields a mode with identical options.
            mMode = new BOSEnum(new List<string> { "Comfort", "Standby", "Night", "Protection" });
        }

        public ThermostatSwitchover(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            mMode = new BOSEnum(new List<string> { "Comfort", "Standby", "Night", "Protection" });
        }

        #endregion

        #region Node Properties

        protected override void OnCreate()
        {
            base.OnCreate();

            // Each reference starts empty, so OnStartAsync and the setter can dereference them; an
            // unlinked reference is recognised by a null ReferencedHost.
            ComfortProperty = new ValueReference();
            NightProperty = new ValueReference();
            FrostHeatProperty = new ValueReference();
        }

        [NodeSetting(DisplayName = "Comfort Property", Description = "Comfort boolean property.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference ComfortProperty
        {
            get => mComfortProperty;
            set
            {
                mComfortProperty = value;
                OnPropertyChanged(nameof(ComfortProperty));
            }
        }

        [NodeSetting(DisplayName = "Night Property", Description = "Night boolean property.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference NightProperty
        {
            get => mNightProperty;
            set
            {
                mNightProperty = value;
                OnPropertyChanged(nameof(NightProperty));
            }
        }

        [NodeSetting(DisplayName = "Frost Heat Property", Description = "Frost/heat protection boolean property. If this value is true changing of SwitchoverValue is not allowed.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference FrostHeatProperty
        {
            get => mFrostHeatProperty;
            set
            {
                mFrostHeatProperty = value;
                OnPropertyChanged(nameof(FrostHeatProperty));
            }
        }

        [NodeSetting(DisplayName = "Display Event Message", Description = "Writes message to event log if changing of SwitchoverValue is not allowed.")]
        public bool DisplayEventMessage
        {
            get => mDisplayEventMessage;
            set
            {
                mDisplayEventMessage = value;
                OnPropertyChanged(nameof(DisplayEventMessage));
            }
        }

        [NodeSetting(DisplayName = "Event Message", Description = "Event message when changing of SwitchoverValue is not allowed.")]
        public string EventMessage
        {
            get => mEventMessage;
            set
            {
                mEventMessage = value;
                OnPropertyChanged(nameof(EventMessage));
            }
        }

        [NodeValue(DisplayName = "Switchover Value", Description = "Converted mode value.")]
        public BOSEnum SwitchoverValue
        {
            get => mMode;
            set
            {
                // With setter actions disabled the incoming object simply replaces mMode and
                // nothing is written to the inputs.
                if (PropertiesSetterActionEnabled)
                {
                    // While protection is on the request is dropped: mMode, the flags and the
                    // inputs all stay as they were.
                    if (mFrostHeat)
                    {
                        if (DisplayEventMessage)
                        {
                            Host.Message(MessageType.Error, EventMessage);
                        }
                    }
                    else
                    {                      
                        // Only Mode is copied, so the existing instance and its option list are
                        // kept.
                        mMode.Mode = value.Mode;
                        SetValue(mMode.Mode);

                        // Writes the flags SetValue just derived to the linked inputs; the
                        // frost/heat input is never written from here.
                        ComfortProperty.Value = mComfort;
                        NightProperty.Value = mNight;

                        Host.ForcePropertyChange(nameof(SwitchoverValue));
                    }
                }
                else
                {
                    mMode = value;
                    OnPropertyChanged(nameof(SwitchoverValue));
                }
            }
        }

        /// <summary>
        /// Priority order: protection beats night, and night beats comfort. For example, night true
        /// with comfort true gives 3; all three false gives 2; only comfort true gives 1.
        /// </summary>
        private int GetValue()
        {
            if (mFrostHeat)
            {
                return 4;
            }
            else if (mNight)
            {
                return 3;
            }
            else if (!mComfort)
            {
                return 2;
            }
            else
            {
                return 1;
            }         
        }

        /// <summary>
        /// Reverse of GetValue for the codes 1 to 3 only; 4 or any other value leaves both flags
        /// unchanged, so the inputs are rewritten with their previous state.
        /// </summary>
        private void SetValue(int value)
        {
            if(value == 1)
            {
                mComfort = true;
                mNight = false;
            }

            if (value == 2)
            {
                mComfort = false;
                mNight = false;
            }

            if(value == 3)
            {
                mComfort = false;
                mNight = true;
            }
        }

        #endregion

        #region Thread

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // A reference is wired up only when it points at a host, and its current value is cast
            // straight to bool, which throws if it holds anything else or null.
            if (ComfortProperty.ReferencedHost != null)
            {
                ComfortProperty.PropertyChanged += ComfortPropertyChanged;

                // The start-up reads only fill the flags; mMode is recalculated on the first
                // change event or set, not here.
                mComfort = (bool)ComfortProperty.Value;
            }

            if (NightProperty.ReferencedHost != null)
            {
                NightProperty.PropertyChanged += NightPropertyChanged;

                mNight = (bool)NightProperty.Value;
            }

            if (FrostHeatProperty.ReferencedHost != null)
            {
                FrostHeatProperty.PropertyChanged += FrostHeatPropertyChanged;

                mFrostHeat = (bool)FrostHeatProperty.Value;
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Unsubscribes under the same ReferencedHost test used at start, so a handler added
            // there is removed here.
            if (ComfortProperty.ReferencedHost != null)
            {
                ComfortProperty.PropertyChanged -= ComfortPropertyChanged;
            }

            if (NightProperty.ReferencedHost != null)
            {
                NightProperty.PropertyChanged -= NightPropertyChanged;
            }

            if (FrostHeatProperty.ReferencedHost != null)
            {
                FrostHeatProperty.PropertyChanged -= FrostHeatPropertyChanged;
            }
        }

        private void ComfortPropertyChanged(string deviceName, string propertyName, object value)
        {
            // The handler ignores its arguments and re-reads the reference, then recomputes the
            // whole mode from all three cached flags.
            mComfort = (bool)ComfortProperty.Value;
            mMode.Mode = GetValue();
            Host.ForcePropertyChange(nameof(SwitchoverValue));
        }

        private void NightPropertyChanged(string deviceName, string propertyName, object value)
        {
            mNight = (bool)NightProperty.Value;
            mMode.Mode = GetValue();
            Host.ForcePropertyChange(nameof(SwitchoverValue));
        }

        private void FrostHeatPropertyChanged(string deviceName, string propertyName, object value)
        {
            // Turning protection on makes GetValue return 4 whatever comfort and night say;
            // turning it off lets the other two flags decide again.
            mFrostHeat = (bool)FrostHeatProperty.Value;
            mMode.Mode = GetValue();
            Host.ForcePropertyChange(nameof(SwitchoverValue));
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Replaces each SwitchoverValue entry whose value is a boxed int with a new mode object;
        /// other entries, and a SwitchoverValue that is already not an int, pass through unchanged.
        /// The list is changed in place and the same list is returned.
        /// </summary>
        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            foreach (NodeValueData value in input)
            {
                if (value.Name == nameof(SwitchoverValue))
                {
                    if (value.Value is int)
                    {
                        // Mode is set before the option list is filled in, and the code given by
                        // the raw integer is kept as is.
                        BOSEnum mData = new BOSEnum { Mode = (int)value.Value };
                        mData.CreateFromList(new List<string> { "Comfort", "Standby", "Night", "Protection" });

                        value.Value = mData;
                    }
                }
            }

            return input;
        }

        #endregion
    }
}
