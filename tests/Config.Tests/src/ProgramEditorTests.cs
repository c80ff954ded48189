using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using BOSConfig.Editors.Tasks.Config.TaskTriggersEditors;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using RenriLia.Tasks.TaskTriggers;
using Xunit;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's program editors (TriggerListEditor, CommandTreeEditor and the command forms) opened from the grid against a started server.</summary>
    public class ProgramEditorTests
    {
        [Fact]
        public void Program_TriggerAndSetValueMadeInTheEditors_RunOnTheServerWhenTheTriggerFires()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost tasks = server.Root.GetNode("Tasks");
                NodeHost input = tasks.AddSubnode("Input", new RenriLia.Tasks.Variable.Boolean());
                NodeHost output = tasks.AddSubnode("Output", new RenriLia.Tasks.Variable.Integer());
                NodeHost program = tasks.AddSubnode("Program", new RenriLia.Tasks.Program());
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // A trigger: Input's Value = true.
                OpenEditor(ui, panel, program.Path, "Triggers");
                ui.WaitUntil(() => OpenPanel<TriggerListEditor>() != null, "the triggers editor");
                Click(ui, OpenPanel<TriggerListEditor>, "ifTriggerToolStripMenuItemSvg_Click");
                ui.WaitUntil(() => OpenForm<IfTriggerForm>() != null, "the trigger form");
                ui.Invoke(() =>
                {
                    IfTriggerForm form = OpenForm<IfTriggerForm>();
                    PickValue(form, input.Path, "Value");
                    Field<ComboBox>(form, "mCondition").SelectedItem = IfTrigger.ConditionTypes.Equals;
                    Field<GenericValueEditor>(form, "ValueEditor").Value = true;
                    form.AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => OpenForm<IfTriggerForm>() == null, "the trigger form to close");
                ui.Invoke(() => OpenPanel<TriggerListEditor>().FindForm().Close());
                ui.WaitUntil(() => ((Triggers)program.GetSetting("Triggers")).TriggerList.Count == 1, "the trigger on the server");
                Assert.Equal(@"Tasks\Input.Value = True", ((Triggers)program.GetSetting("Triggers")).TriggerList[0].ToString());

                // A command: Output's Value = 5.
                OpenEditor(ui, panel, program.Path, "Commands");
                ui.WaitUntil(() => OpenPanel<CommandTreeEditor>() != null, "the commands editor");
                Click(ui, OpenPanel<CommandTreeEditor>, "setValueToolStripMenuItemSvg_Click");
                ui.WaitUntil(() => OpenForm<SetValueForm>() != null, "the set value form");
                ui.Invoke(() =>
                {
                    SetValueForm form = OpenForm<SetValueForm>();
                    PickValue(form, output.Path, "Value");
                    Field<GenericValueEditor>(form, "ValueEditor").Value = 5;
                    form.AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => OpenForm<SetValueForm>() == null, "the set value form to close");
                ui.Invoke(() => OpenPanel<CommandTreeEditor>().FindForm().Close());
                ui.WaitUntil(() => ((If)program.GetSetting("Commands")).CommandList.Count == 1, "the command on the server");

                // The trigger fires on the server: the program sets Output.
                input.SetValue("Value", true);
                ui.WaitUntil(() => Equals(output.GetValue("Value"), 5), "the program to set Output");
            }
        }

        internal static T OpenForm<T>()
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        /// <summary>Runs a handler of the open panel as its menu item does, on the window's thread (its dialog then runs there).</summary>
        internal static void Click<T>(ConfiguratorUi ui, Func<T> panel, string handler)
        {
            ui.Form.BeginInvoke((Action)(() => typeof(T).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel(), new object[] { null, EventArgs.Empty })));
        }

        /// <summary>Picks a node's value in a form's PropertySelector as the user does: the node in the tree, then the value.</summary>
        internal static void PickValue(Control form, string path, string value)
        {
            PropertySelector selector = Descendants(form).OfType<PropertySelector>().First();
            Field<NodeTreeView>(selector, "mNodeTreeView").SelectPath(path);
            selector.comboPropertyName.SelectedItem = value;
            Assert.Equal(path + "." + value, selector.ValueReference.ToString());
        }
    }
}
