/*
 * Watches one referenced value and raises Triggered when a comparison against a configured value
 * holds, or when the referenced value changes. OnInit converts the configured Value through the
 * reference and records the starting condition result and value. OnStartAsync then attaches
 * OnPropertyChanged to the reference and OnStopAsync detaches it, so Init must run before Start.
 * Each notification is tested with the static CheckCondition, which compares numerically when both
 * sides convert to double and otherwise only by equality. Without AllowRetrigger the trigger fires
 * on edges: a false-to-true change of the condition, or a real change of the value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskTriggers
{
    /// <summary>
    /// If condition trigger object.
    /// </summary>
    [Serializable]
    public class IfTrigger : HostObject
    {
        #region Types

        /// <summary>
        /// Defines triggered condition types.
        /// </summary>
        public enum ConditionTypes
        {
            /// <summary>
            /// The Description text is what ToString prints between the reference and the compared
            /// value.
            /// </summary>
            [Description("=")] Equals,
            [Description("!=")] Differs,
            [Description(">")] IsGreaterThan,
            [Description("=>")] EqualsOrIsGreaterThan,
            [Description("<")] IsSmallerThan,
            [Description("=<")] EqualsOrIsSmallerThan,
            [Description("OnChange")] ValueChanged
        }

        #endregion

        #region Delegates

        public delegate void TriggerTriggeredDelegate();

        #endregion

        #region PublicEvents

        public event TriggerTriggeredDelegate? Triggered;

        #endregion

        #region ProtectedMembers

        /// <summary>
        /// Condition result from the last notification, or from OnInit, used to fire only when the
        /// result goes from false to true.
        /// </summary>
        private bool mLastConditionValue = false;
        /// <summary>
        /// Last value seen for ValueChanged, kept as a double when convertible so that 5 and 5.0
        /// compare as the same value.
        /// </summary>
        private object? mLastValue;

        #endregion

        #region DataMembers

        private ValueReference mReference;
        private ConditionTypes mCondition = ConditionTypes.Equals;
        /// <summary>
        /// Comparison operand; ValueChanged ignores it.
        /// </summary>
        private object? mValue;
        private bool mAllowRetrigger = false;

        #endregion

        #region InternalMembers

        #endregion

        #region PublicMembers

        public string ConfigEditorType => "Tasks.Config.TaskTriggersEditors.IfTriggerForm";

        [Browsable(false)]
        [SettingInfo(OldSerName = "PropertyPath")]
        public ValueReference Reference
        {
            get => mReference;
            set
            {
                mReference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }

        [Browsable(false)]
        [SettingInfo(OldSerName = "mCondition")]
        public ConditionTypes Condition
        {
            get => mCondition;
            set
            {
                mCondition = value;
                OnPropertyChanged(nameof(Condition));
            }
        }

        [JsonIgnore]
        [SettingInfo(OldSerName = "mValue")]
        public object? Value
        {
            get => mValue;
            set
            {
                mValue = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        [SettingInfo]
        public bool AllowRetrigger
        {
            get => mAllowRetrigger;
            set
            {
                mAllowRetrigger = value;
                OnPropertyChanged(nameof(AllowRetrigger));
            }
        }
        #endregion

        #region Constructors

        public IfTrigger() : base()
        {
            Reference = new ValueReference();
        }

        public IfTrigger(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region StatusPublishMembers

        #endregion

        #region BaseMethods

        /// <summary>
        /// Builds a summary such as "ref &gt; 5 (AllowRetrigger)"; the compared value is left out
        /// for ValueChanged because it plays no part there.
        /// </summary>
        public override string ToString()
        {
            string result;

            if (Condition == ConditionTypes.ValueChanged)
                result = mReference?.ToString() + " " + EnumHelper.GetEnumDescription(Condition);
            else
                result = mReference?.ToString() + " " + EnumHelper.GetEnumDescription(Condition) + " " + Value;

            if (AllowRetrigger)
                result += " (AllowRetrigger)";

            return result;
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Value goes through the reference's ConvertValue before any comparison, and the
            // converted form is what later CheckCondition calls use.
            Value = mReference.ConvertValue(Value);

            // Seeding with the current result means a condition that is already true at init does
            // not fire until it first turns false and then true again.
            mLastConditionValue = CheckCondition(mReference.Value, Condition, Value);

            if (mReference.Value != null)
            {
                // Numeric values are stored as double for the numeric branch of OnPropertyChanged;
                // if the reference holds null, mLastValue keeps its previous content.
                mLastValue = !mReference.Value.CanConvertToDouble() ? mReference.Value : mReference.Value.ConvertToDouble();
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            mReference.PropertyChanged += OnPropertyChanged;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            mReference.PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>
        /// Handles each reference change; the third argument is the new value. For ValueChanged
        /// with AllowRetrigger every notification fires, even one carrying the same value.
        /// </summary>
        private void OnPropertyChanged(string deviceName, string propertyName, object? value)
        {
            if (Condition == ConditionTypes.ValueChanged)
            {
                if (AllowRetrigger)
                {
                    Triggered?.Invoke();
                }
                else
                {
                    // If either side is non-numeric, comparison falls back to object equality,
                    // e.g. "on" followed by "off" fires and stores "off".
                    if (!value.CanConvertToDouble() || !mLastValue.CanConvertToDouble())
                    {
                        if (!Equals(mLastValue, value))
                        {
                            mLastValue = value;
                            Triggered?.Invoke();
                        }
                    }
                    else
                    {
                        var newValue = value.ConvertToDouble();
                        // A difference larger than double.Epsilon, in practice any difference,
                        // fires: 3 then 3.0 does not fire, 3 then 3.5 does, and 3.5 is stored as a
                        // double.
                        if (Math.Abs(mLastValue.ConvertToDouble() - newValue) > double.Epsilon)
                        {
                            mLastValue = newValue;
                            Triggered?.Invoke();

                        }
                    }
                }
            }
            else
            {
                // The value carried by the notification is tested, not a fresh read of
                // mReference.Value.
                var condition = CheckCondition(value, Condition, Value);
                if (AllowRetrigger)
                {
                    if (condition)
                        Triggered?.Invoke();
                }
                else
                {
                    // Edge detection: with values 4, 6, 7, 3, 8 against IsGreaterThan 5, the
                    // trigger fires at 6, stays quiet at 7, resets at 3 and fires again at 8.
                    if (condition)
                    {
                        if (!mLastConditionValue)
                        {
                            Triggered?.Invoke();
                            mLastConditionValue = true;
                        }
                    }
                    else
                    {
                        mLastConditionValue = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when either side is null. When both convert to double the operators
        /// compare numerically, e.g. 5 against 3 with IsGreaterThan is true; Equals and Differs use
        /// double.Epsilon, which amounts to exact equality.
        /// </summary>
        public static bool CheckCondition(object? value, ConditionTypes type, object? cvalue)
        {
            if (value == null || cvalue == null)
                return false;

            if (!value.CanConvertToDouble() || !cvalue.CanConvertToDouble())
            {
                // Non-numeric operands: Equals tests object equality, and every other condition
                // type, including the ordering ones, returns true whenever the operands differ.
                if (type == ConditionTypes.Equals)
                {
                    if (value.Equals(cvalue))
                        return true;
                }
                else
                {
                    if (!value.Equals(cvalue))
                        return true;
                }

                return false;
            }

            var v1 = value.ConvertToDouble();
            var v2 = cvalue.ConvertToDouble();

            if (type == ConditionTypes.Equals &&
                Math.Abs(v1 - v2) < double.Epsilon)
                return true;
            if (type == ConditionTypes.Differs &&
                Math.Abs(v1 - v2) > double.Epsilon)
                return true;
            if (type == ConditionTypes.IsGreaterThan && v1 > v2)
                return true;
            if (type == ConditionTypes.IsSmallerThan && v1 < v2)
                return true;
            if (type == ConditionTypes.EqualsOrIsGreaterThan && v1 >= v2)
                return true;
            if (type == ConditionTypes.EqualsOrIsSmallerThan && v1 <= v2)
                return true;


            // Reached when the numeric test fails or the type is ValueChanged, which has no
            // numeric case.
            return false;
        }

        #endregion
    }
}
