/*
 * Edits a task's SetValue command on top of ReferenceValueForm, which supplies the target
 * selector, the constant ValueEditor, the rows and the Check helpers. Two radio buttons choose
 * between the constant editor and a ValueReferenceSelector, and only the chosen input is enabled.
 * Edit loads the command into both inputs. Accept validates first and only then writes every
 * field, so a failed check leaves the command unchanged.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Tasks.Config.Common;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>
    /// Edits a program's SetValue command: the value it sets and what it sets it to, a constant or
    /// the value of another node.
    /// </summary>
    public class SetValueForm : ReferenceValueForm, ICommandEditor
    {
        private readonly RadioButton mConstant = new RadioButton { Text = "Constant", Checked = true, Name = "radioButtonConstant" };
        private readonly RadioButton mFromValue = new RadioButton { Text = "Value of", Name = "radioButtonProperty" };
        private readonly ValueReferenceSelector mValueReference = new ValueReferenceSelector { Name = "valueReferenceSelector", Enabled = false };
        private SetValue mCommand;

        public SetValueForm() : base("Set Value")
        {
            AddRow(mConstant, ValueEditor);
            AddRow(mFromValue, mValueReference);
            // One assignment sets the selector's Enabled and then the editor's to its negation, so
            // exactly one input is enabled at a time.
            mFromValue.CheckedChanged += (s, e) => ValueEditor.Enabled = !(mValueReference.Enabled = mFromValue.Checked);
        }

        public void Edit(TaskCommandBase command, IConfig configuration, NodeHost parentTask)
        {
            mCommand = (SetValue)command;
            mValueReference.ShowData(configuration, mCommand.ValueReference, parentTask, new List<string>());
            // CheckedChanged fires only when the value changes. Loading false therefore keeps the
            // initial state: Constant checked and the selector disabled.
            mFromValue.Checked = mCommand.SetValueFromValue;
            ShowReference(configuration, parentTask, mCommand.Reference, ShowFilter.WritableValue, mCommand.Value);
        }

        protected override bool Accept()
        {
            // Each value check applies in one mode only: the property is required for "Value of"
            // and the constant for Constant. The input that is not in use is still stored below.
            if (!CheckReference()
                || !Check(!mFromValue.Checked || mValueReference.SelectedProperty?.PropertyType != null, "Field Value property was not set.")
                || !Check(mFromValue.Checked || ValueEditor.Value != null, "Field Value was not set."))
            {
                return false;
            }

            mCommand.Reference = Selector.ValueReference;
            mCommand.SetValueFromValue = mFromValue.Checked;
            mCommand.ValueReference = mValueReference.SelectedProperty;
            mCommand.Value = ValueEditor.Value;
            return true;
        }
    }
}
