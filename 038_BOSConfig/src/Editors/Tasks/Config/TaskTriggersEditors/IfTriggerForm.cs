/*
 * Edits an IfTrigger on top of ReferenceValueForm: the watched reference comes from the base
 * selector, the condition from IfTrigger.ConditionTypes, the constant from ValueEditor, plus a
 * retrigger flag. The value editor is disabled while the condition is ValueChanged, and Accept
 * then stores a null value. Edit has to run before OK, because Accept writes into the trigger it
 * was given.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using RenriLia.Tasks.TaskTriggers;

namespace BOSConfig.Editors.Tasks.Config.TaskTriggersEditors
{
    /// <summary>
    /// Edits a trigger: the value it watches, the condition (against a constant, or any change)
    /// and whether it fires again while the condition holds.
    /// </summary>
    public class IfTriggerForm : ReferenceValueForm
    {
        private readonly ComboBox mCondition = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Name = "comboCondition" };
        private readonly CheckBox mAllowRetrigger = new CheckBox { Text = "Allow retrigger", Name = "checkBoxAllowRetrigger" };

        public IfTriggerForm() : base("Trigger")
        {
            // The list holds enum values, not strings, so SelectedItem casts straight back to
            // ConditionTypes.
            foreach (IfTrigger.ConditionTypes type in Enum.GetValues(typeof(IfTrigger.ConditionTypes)))
            {
                mCondition.Items.Add(type);
            }

            // Format changes only the text shown, the name followed by its description in
            // brackets; the item itself stays the enum value.
            mCondition.Format += (s, e) => e.Value = e.ListItem + " (" + EnumHelper.GetEnumDescription((IfTrigger.ConditionTypes)e.ListItem) + ")";
            mCondition.SelectedIndexChanged += (s, e) => ValueEditor.Enabled = !ValueChanged;
            AddRow("Condition", mCondition);
            AddRow("Value", ValueEditor);
            AddRow("", mAllowRetrigger);
        }

        /// <summary>The trigger edited (changed on OK).</summary>
        public IfTrigger Trigger { get; private set; }

        /// <summary>
        /// The cast throws when nothing is selected. Edit selects the trigger's condition before
        /// this is read.
        /// </summary>
        private bool ValueChanged => (IfTrigger.ConditionTypes)mCondition.SelectedItem == IfTrigger.ConditionTypes.ValueChanged;

        public void Edit(IfTrigger trigger, IConfig config, NodeHost parentTask)
        {
            Trigger = trigger;
            mCondition.SelectedItem = trigger.Condition;
            mAllowRetrigger.Checked = trigger.AllowRetrigger;
            ShowReference(config, parentTask, trigger.Reference, ShowFilter.ReadableProperty, trigger.Value);
        }

        protected override bool Accept()
        {
            // A ValueChanged condition needs no value; every other condition requires one.
            if (!CheckReference() || !Check(ValueChanged || ValueEditor.Value != null, "Field Value was not set."))
            {
                return false;
            }

            Trigger.Reference = Selector.ValueReference;
            Trigger.Condition = (IfTrigger.ConditionTypes)mCondition.SelectedItem;
            // A null is stored for ValueChanged, so a constant typed earlier is not kept.
            Trigger.Value = ValueChanged ? null : ValueEditor.Value;
            Trigger.AllowRetrigger = mAllowRetrigger.Checked;
            return true;
        }
    }
}
