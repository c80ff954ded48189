/*
 * Integer variable group. Writing Value pushes it to every enabled group reference and forces a
 * Value change, while SetGroupValue recomputes Value as the rounded mean of the enabled references
 * that hold a value. A failed write is reported for its reference through Host.Exception without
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
    /// Variable group object that contains integer variables. Value in this group is set only once and cannot be used as a reference.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Integer Group",
        Icon = "IntegerGroup.svg",
        Info = "Object used for storing integer type values.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Controls = "RenriLia.Tasks.Controls.VariableGroup.IntegerGroup, RenriLia.Tasks",
        Catergory = "Variable Groups")]
    public class IntegerGroup : Common.VariableGroup.VariableGroup
    {
        #region DataMembers

        /// <summary>
        /// Only SetGroupValue assigns this; the setter writes to the references.
        /// </summary>
        private int mValue = 0;

        #endregion
        #region InternalMembers
        #endregion
        #region PublicMembers

        [NodeValue(Template = "Setpoint")]
        public int Value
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
        public IntegerGroup() : base()
        {
        }

        public IntegerGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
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
            return typeof(int);
        }

        protected override void SetGroupValue()
        {
            if (HasEnabledValues())
            {
                var resultList = new List<int>();
                foreach (var reference in GroupParameters.Values)
                {
                    if (reference.Enabled)
                    {
                        if (reference.Reference.Value != null)
                        {
                            // Convert.ToInt32 accepts any convertible value and rounds halves to
                            // the nearest even integer, so a stored 2.5 counts as 2.
                            resultList.Add(Convert.ToInt32(reference.Reference.Value));
                        }
                    }
                }

                // Average returns a double and Math.Round rounds halves to even by default: 1 and
                // 2 give 1.5, which rounds to 2, and 2 and 3 give 2.5, which also rounds to 2.
                mValue = (int)Math.Round(resultList.Average());
                // Forced on every recompute, even when the rounded mean is unchanged.
                Host.ForcePropertyChange(nameof(Value));
            }
        }

        #endregion
    }
}
