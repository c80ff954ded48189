/*
 * Double variable group. Writing Value pushes it to every enabled group reference and forces a
 * Value change, while SetGroupValue recomputes Value as the mean of the enabled references that
 * hold a value. A failed write is reported for its reference through Host.Exception without
 * stopping the loop.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Tasks.Common.VariableGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.VariableGroup
{
    /// <summary>
    /// Variable group object that contains double variables. Value in this group is set only once and cannot be used as a reference.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Double Group",
        Icon = "DoubleGroup.svg",
        Info = "Object used for storing double type values.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Controls = "RenriLia.Tasks.Controls.VariableGroup.DoubleGroup, RenriLia.Tasks",
        Catergory = "Variable Groups")]
    public class DoubleGroup : Common.VariableGroup.VariableGroup
    {
        #region DataMembers

        /// <summary>
        /// Only SetGroupValue assigns this; the setter writes to the references.
        /// </summary>
        private double mValue = 0.0;

        #endregion
        #region InternalMembers
        #endregion
        #region PublicMembers

        [NodeValue(Template = "Setpoint")]
        public double Value
        {
            get => mValue;
            set
            {
                if (HasEnabledValues())
                {
                    foreach (var reference in GroupParameters.Values)
                    {
                        if (reference.Enabled)
                        {
                            try
                            {
                                reference.Reference.Value = value;
                            }
                            catch (Exception)
                            {
                                Host.Exception("Unable to set value for " + reference.Reference.ObjectName + ".");
                            }
                        }
                    }
                    // Forced only when at least one reference is enabled; OnPropertyChanged
                    // follows in every case.
                    Host.ForcePropertyChange(nameof(Value));
                }

                OnPropertyChanged(nameof(Value));
            }
        }
        #endregion
        #region Constructors
        public DoubleGroup() : base()
        {
        }

        public DoubleGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion
        #region StatusPublishMembers
        #endregion

        #region BaseMethods

        public override bool IsFodySpecial()
        {
            return true;
        }

        public override Type GetGroupType()
        {
            return typeof(double);
        }

        protected override void SetGroupValue()
        {
            if (HasEnabledValues())
            {
                var resultList = new List<double>();
                foreach (var reference in GroupParameters.Values)
                {
                    if (reference.Enabled)
                    {
                        if (reference.Reference.Value != null)
                        {
                            // This is an unboxing cast, so each stored value must be a boxed
                            // double. Nulls are left out of the mean, e.g. 1.0, 2.0 and null
                            // average to 1.5.
                            resultList.Add((double)reference.Reference.Value);
                        }
                    }
                }

                mValue = resultList.Average();
                // Unlike the boolean group, the change is forced on every recompute, even when the
                // mean is unchanged.
                Host.ForcePropertyChange(nameof(Value));
            }
        }

        #endregion
    }
}
