/*
 * Computes an AND, OR or XOR over a list of referenced boolean inputs and writes the result and
 * its negation to two output references. OnCreate gives the node fresh references and an empty
 * input list. OnInit subscribes to each input's PropertyChanged, OnStartAsync computes once, and
 * each later input change recomputes through UpdateValues, which calls SetValue. OnStopAsync
 * removes the same handler from each input. The node's Value and InvertedValue share the single
 * field mValue, so InvertedValue is always the negation of Value.
 */
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Tasks
{
    [Serializable]
    [NodeInfo(DisplayName = "Gate", Catergory = "Tasks",
        Info = "Logic gate compares multiple boolean values and provides an AND, OR, XOR output.",
        Icon = "Gate.svg",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
    public class Gate : NodeBase
    {
        /// <summary>
        /// Single backing store for both Value and InvertedValue; InvertedValue reads and writes
        /// its negation.
        /// </summary>
        private bool mValue;
        private GateType mType;

        private ValueReference mOutputValue;
        private ValueReference mInvertedOutputValue;
        private List<ValueReference> mInputValues;

        public Gate() : base() { }
        /// <summary>
        /// Serialization constructor; restoring the node's state is left to NodeBase.
        /// </summary>
        public Gate(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            // SetValue writes through both output references, so they must be non-null before the
            // first update.
            OutputValue = new ValueReference();
            InvertedOutputValue = new ValueReference();
            InputValues = new List<ValueReference>();
        }

        [NodeSetting(DisplayName = "Type", Description = "Gate type (ANO, OR, XOR).")]
        [Browsable(false)]
        public GateType Type
        {
            get => mType;
            set
            {
                mType = value;
                OnPropertyChanged("Type");
            }
        }

        [NodeSetting(DisplayName = "Output Value", Description = "Logic gate output value.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference OutputValue
        {
            get => mOutputValue;
            set
            {
                mOutputValue = value;
                OnPropertyChanged("OutputValue");
            }
        }

        [NodeSetting(DisplayName = "Inverted Output Value", Description = "Logic gate inverted output value.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public ValueReference InvertedOutputValue
        {
            get => mInvertedOutputValue;
            set
            {
                mInvertedOutputValue = value;
                OnPropertyChanged("InvertedOutputValue");
            }
        }

        [NodeSetting(DisplayName = "Input Values", Description = "Gate input values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = ShowFilter.OutputValueOrIOAndNonCSharp, ObjectListTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public List<ValueReference> InputValues
        {
            get => mInputValues;
            set
            {
                mInputValues = value;
                OnPropertyChanged("InputValues");
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Gate output.", Template = "Label", ReadOnly = true)]
        public bool Value
        {
            get => mValue;
            set
            {
                mValue = value;
                // Both notifications are raised because one field change alters both displayed
                // values.
                OnPropertyChanged("InvertedValue");
                OnPropertyChanged("Value");
            }
        }

        [NodeValue(DisplayName = "Inverted Value", Description = "Inverted gate output.", Template = "Label", ReadOnly = true)]
        public bool InvertedValue
        {
            get => !mValue;
            set
            {
                // Storing the negation keeps mValue as the non-inverted output; for example,
                // setting InvertedValue to true stores false, so Value reads false.
                mValue = !value;
                OnPropertyChanged("InvertedValue");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Subscribes each input present now; a reference added to the list later gets no
            // handler and does not trigger recomputation.
            foreach (ValueReference inputvalue in InputValues)
            {
                inputvalue.PropertyChanged += OnInputValueChanged;
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Computes once at start so the outputs reflect current inputs before any change event
            // arrives.
            UpdateValues();
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            // Removes the same method group added in OnInit, so input changes stop driving the
            // outputs.
            foreach (ValueReference inputvalue in InputValues)
            {
                inputvalue.PropertyChanged -= OnInputValueChanged;
            }
        }

        /// <summary>
        /// The device name, property name and new value are ignored; any change triggers a full
        /// recount of all inputs.
        /// </summary>
        private void OnInputValueChanged(string devicename, string propertyname, object value)
        {
            UpdateValues();
        }

        private void UpdateValues()
        {
            // With no inputs nothing is written, so the outputs keep their previous values.
            if (InputValues.Count > 0)
            {
                // Only a boxed bool true counts; null or a value of any other type counts as
                // false. Example: inputs true, null, false give numOfTrue 1.
                var numOfTrue = InputValues.Count(inputValue => inputValue.Value is true);
                // A Type value not matched by a case writes nothing.
                switch (Type)
                {
                    case GateType.AND:
                        // Example: three inputs with two true give 2 != 3, so the result is false.
                        SetValue(numOfTrue == InputValues.Count);
                        break;
                    case GateType.OR:
                        SetValue(numOfTrue > 0);
                        break;
                    case GateType.XOR:
                        // True only when exactly one input is true; three true inputs give false.
                        SetValue(numOfTrue == 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the result to both output references, then sets mValue directly and raises the
        /// node's change notifications through Host instead of through the Value setter.
        /// </summary>
        private void SetValue(bool val)
        {
            OutputValue.Value = val;
            InvertedOutputValue.Value = !val;
            mValue = val;
            Host.ForcePropertyChange("Value");
            Host.ForcePropertyChange("InvertedValue");
        }
    }
}
