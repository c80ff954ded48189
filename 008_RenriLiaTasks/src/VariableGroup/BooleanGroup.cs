/*
 * Boolean variable group. Writing Value sets every enabled group reference to that value, while
 * SetGroupValue folds the enabled references back into one Value that is true unless one of them
 * holds false. A write that throws is reported for its reference through Host.Exception, and the
 * remaining references are still written.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.References;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Common.VariableGroup;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.VariableGroup
{
    /// <summary>
    /// Variable group object that contains boolean variables. Value in this group is set only once and cannot be used as a reference.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Boolean Group",
        Icon = "BooleanGroup.svg",
        Info = "Object used for storing boolean type values.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Controls = "RenriLia.Tasks.Controls.VariableGroup.BooleanGroup, RenriLia.Tasks",
        Catergory = "Variable Groups")]
    public class BooleanGroup : Common.VariableGroup.VariableGroup
    {
        #region DataMembers

        /// <summary>
        /// Only SetGroupValue assigns this; the Value setter writes to the references but does not
        /// store the value here.
        /// </summary>
        private bool mValue = false;

        #endregion
        #region InternalMembers
        #endregion
        #region PublicMembers

        [NodeValue(Template = "Setpoint")]
        public bool Value
        {
            get => mValue;
            set
            {
                // With no enabled references, a write has no effect beyond the change
                // notification.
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
                }

                OnPropertyChanged(nameof(Value));
            }
        }
        #endregion
        #region Constructors
        public BooleanGroup() : base()
        {
        }

        public BooleanGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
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
            return typeof(bool);
        }

        protected override void SetGroupValue()
        {
            if (HasEnabledValues())
            {
                // Starts true and drops to false at the first enabled reference holding false,
                // with null values skipped: true, null, false gives false, and true, null gives
                // true.
                bool anyTrue = true;
                foreach (var reference in GroupParameters.Values)
                {
                    if (reference.Enabled)
                    {
                        if (reference.Reference.Value != null)
                        {
                            if (!(bool)reference.Reference.Value)
                            {
                                anyTrue = false;
                                break;
                            }
                        }
                    }
                }

                // The property change is forced only when the result actually changes.
                if (mValue != anyTrue)
                {
                    mValue = anyTrue;
                    Host.ForcePropertyChange(nameof(Value));
                }
            }
        }

        #endregion
    }
}
