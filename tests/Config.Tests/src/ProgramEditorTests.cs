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
                MakeInEditor<TriggerListEditor, IfTriggerForm>(ui, panel, program.Path, "Triggers", "ifTriggerToolStripMenuItemSvg_Click", form =>
                {
                    PickValue(form, input.Path, "Value");
                    Field<ComboBox>(form, "mCondition").SelectedItem = IfTrigger.ConditionTypes.Equals;
                    Field<GenericValueEditor>(form, "ValueEditor").Value = true;
                });
                ui.WaitUntil(() => ((Triggers)program.GetSetting("Triggers")).TriggerList.Count == 1, "the trigger on the server");
                Assert.Equal(@"Tasks\Input.Value = True", ((Triggers)program.GetSetting("Triggers")).TriggerList[0].ToString());
                // Shown again with its trigger (another node in between), the list paints its row.
                ShowPanels(ui, panel, input.Path);
                ShowPanels(ui, panel, program.Path);
                ui.Invoke(() =>
                {
                    ListBox list = Field<ListBox>(OpenPanel<TriggerListEditor>(), "listBox");
                    using (var bitmap = new System.Drawing.Bitmap(list.Width, list.Height))
                        list.DrawToBitmap(bitmap, list.ClientRectangle);
                });

                // Two commands: a delay of one second (in the commands' settings form), then Output's Value = 5.
                MakeInEditor<CommandTreeEditor, DelayForm>(ui, panel, program.Path, "Commands", "delayToolStripMenuItemSvg_Click", form =>
                {
                    GridItem time = Field<PropertyGrid>(form, "mGrid").SelectedGridItem.Parent.GridItems.Cast<GridItem>().Single(i => i.Label == "Time");
                    time.PropertyDescriptor.SetValue(null, 1);
                });
                MakeInEditor<CommandTreeEditor, SetValueForm>(ui, panel, program.Path, "Commands", "setValueToolStripMenuItemSvg_Click", form =>
                {
                    PickValue(form, output.Path, "Value");
                    Field<GenericValueEditor>(form, "ValueEditor").Value = 5;
                });
                ui.WaitUntil(() => ((If)program.GetSetting("Commands")).CommandList.Count == 2, "the commands on the server");
                Assert.Equal(new[] { "Delay: 1 Seconds", @"Tasks\Output.Value = 5" }, ((If)program.GetSetting("Commands")).CommandList.Select(c => c.ToString()));
                // Mono's system renderer clears a tool strip with its BackColor: a transparent one is a black bar that hides Add.
                Assert.All(ui.Invoke(() => Descendants(panel).OfType<ToolStrip>().Where(s => s.RenderMode == ToolStripRenderMode.System).ToList()), s => Assert.Equal(255, s.BackColor.A));

                // The trigger fires on the server: the program sets Output after the delay.
                input.SetValue("Value", true);
                ui.WaitUntil(() => Equals(output.GetValue("Value"), 5), "the program to set Output");

                // The last trigger deleted: the list is left empty, and so is the program's Triggers on the server.
                ShowPanels(ui, panel, program.Path);
                ui.Invoke(() =>
                {
                    Field<ListBox>(OpenPanel<TriggerListEditor>(), "listBox").SelectedIndex = 0;
                    typeof(TriggerListEditor).GetMethod("OnNodeDelete", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(OpenPanel<TriggerListEditor>(), new object[] { null, EventArgs.Empty });
                });
                ui.WaitUntil(() => ((Triggers)program.GetSetting("Triggers")).TriggerList.Count == 0, "the trigger deleted on the server");
            }
        }

        internal static T OpenForm<T>()
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Shows the node, whose setting's panel is drawn below its settings grid, runs the panel's Add handler (which
        /// opens the form), fills the form and confirms it, and waits until the handler returned.
        /// </summary>
        internal static void MakeInEditor<TPanel, TForm>(ConfiguratorUi ui, ConfigPanel panel, string path, string setting, string handler, Action<TForm> fill)
            where TPanel : Control
            where TForm : Form
        {
            ShowPanels(ui, panel, path);
            ui.WaitUntil(() => OpenPanel<TPanel>() != null, "the editor of " + setting);
            IAsyncResult clicked = Click(ui, OpenPanel<TPanel>, handler);
            ui.WaitUntil(() => OpenForm<TForm>() != null, "the " + typeof(TForm).Name);
            ui.Invoke(() =>
            {
                fill(OpenForm<TForm>());
                OpenForm<TForm>().AcceptButton.PerformClick();
            });
            // The form leaves OpenForms before its ShowDialog returns: the handler, which adds what the form made, is waited for.
            ui.WaitUntil(() => clicked.IsCompleted, "the " + typeof(TForm).Name + " to close and " + handler + " to return");
        }

        /// <summary>Runs a handler of the open panel as its menu item does, on the window's thread (its dialog then runs there); completed when the handler returned.</summary>
        internal static IAsyncResult Click<T>(ConfiguratorUi ui, Func<T> panel, string handler)
        {
            return ui.Form.BeginInvoke((Action)(() => typeof(T).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel(), new object[] { null, EventArgs.Empty })));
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
