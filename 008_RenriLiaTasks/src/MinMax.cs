/*
 * Aggregates a list of referenced numeric inputs into maximum, minimum, average and sum, exposed
 * as four read-only node values. OnInit subscribes to each input's PropertyChanged, OnStartAsync
 * computes once, and each input change reruns UpdateValues over the whole list. OnStopAsync
 * removes the same handler. Inputs whose value is null are skipped and the rest are converted to
 * double. When no input holds a value, all four results are reset to zero. Each result is assigned
 * through its property setter, which raises a change notification for it.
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
    [NodeInfo(DisplayName = "MinMaxAvg", Catergory = "Tasks",
        Info = "Compares multiple numeric values and provides Min, Max and Average output.",
        Icon = "MinMax.svg",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
    public class MinMax : NodeBase
    {
        /// <summary>
        /// Set to an empty list in OnCreate; UpdateValues reads the whole list on each update.
        /// </summary>
        private List<ValueReference> mInputValues;
        private double mMaxValue;
        private double mMinValue;
        private double mAvgValue;
        private double mSumValue;

        public MinMax() : base() { }
        public MinMax(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            InputValues = new List<ValueReference>();
            // Results start at zero, matching what UpdateValues writes when no input holds a
            // value.
            MinValue = 0d;
            MaxValue = 0d;
            AvgValue = 0d;
            SumValue = 0d;
        }

        [NodeSetting(DisplayName = "Input Values", Description = "List of input values.",
            ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor",
            ObjectListShowFilter = ShowFilter.OutputValueOrIOAndNonCSharp,
            ObjectListTypeFilter = "System.Double, System.Private.CoreLib;" +
                                   "System.Int32, System.Private.CoreLib;" +
                                   "System.UInt32, System.Private.CoreLib;" +
                                   "System.Int64, System.Private.CoreLib;" +
                                   "System.UInt64, System.Private.CoreLib;" +
                                   "System.Single, System.Private.CoreLib;" +
                                   "System.Byte, System.Private.CoreLib;" +
                                   "System.SByte, System.Private.CoreLib;" +
                                   "System.Int16, System.Private.CoreLib;" +
                                   "System.UInt16, System.Private.CoreLib")]

        public List<ValueReference> InputValues
        {
            get => mInputValues;
            set
            {
                mInputValues = value;
                OnPropertyChanged("InputValues");
            }
        }

        [NodeValue(DisplayName = "Max Value", Description = "Maximum value.", Template = "Label", ReadOnly = true)]
        public double MaxValue
        {
            get => mMaxValue;
            set
            {
                mMaxValue = value;
                OnPropertyChanged("MaxValue");
            }
        }

        [NodeValue(DisplayName = "Min Value", Description = "Minimum value.", Template = "Label", ReadOnly = true)]
        public double MinValue
        {
            get => mMinValue;
            set
            {
                mMinValue = value;
                OnPropertyChanged("MinValue");
            }
        }

        [NodeValue(DisplayName = "Avg Value", Description = "Average value.", Template = "Label", ReadOnly = true)]
        public double AvgValue
        {
            get => mAvgValue;
            set
            {
                mAvgValue = value;
                OnPropertyChanged("AvgValue");
            }
        }

        [NodeValue(DisplayName = "Sum Value", Description = "Total value.", Template = "Label", ReadOnly = true)]
        public double SumValue
        {
            get => mSumValue;
            set
            {
                mSumValue = value;
                OnPropertyChanged("SumValue");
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
            // Computes once at start so the results reflect current inputs before any change event
            // arrives.
            UpdateValues();
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            foreach (ValueReference inputvalue in InputValues)
            {
                // Removes the same method group added in OnInit, so input changes stop updating
                // the results.
                inputvalue.PropertyChanged -= OnInputValueChanged;
            }
        }

        /// <summary>
        /// The event arguments are ignored; any change recomputes all four results from every
        /// input.
        /// </summary>
        private void OnInputValueChanged(string devicename, string propertyname, object value)
        {
            UpdateValues();
        }

        private void UpdateValues()
        {
            // Rebuilt on each call, so no values carry over between updates.
            var values = new List<double>();
            foreach (ValueReference inputvalue in InputValues)
            {
                var val = inputvalue.Value;
                // Null values are skipped rather than treated as zero, so they neither lower the
                // minimum nor change the average's divisor.
                if (val != null)
                {
                    values.Add(Convert.ToDouble(val));
                }
            }
            if (values.Count > 0)
            {
                // Example: inputs 3, null and 5.5 give values [3, 5.5], so Max 5.5, Min 3, Avg
                // 4.25 and Sum 8.5.
                MaxValue = values.Max();
                MinValue = values.Min();
                // The average divides by the count of non-null inputs, not by the size of
                // InputValues.
                AvgValue = values.Average();
                SumValue = values.Sum();
            }
            else
            {
                // Reached for an empty list or all-null inputs; each setter still raises its
                // notification.
                MaxValue = 0;
                MinValue = 0;
                AvgValue = 0;
                SumValue = 0;
            }
        }
    }
}
