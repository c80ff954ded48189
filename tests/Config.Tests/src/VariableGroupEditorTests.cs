using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Tasks.Config.Common;
using BOSConfig.Editors.Tasks.Config.VariableGroupCommandEditors;
using RenriLia.Tasks.Common.VariableGroup;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SceneEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's variable group editor (VariableGroupListControl and its add forms) opened from the grid against a started server.</summary>
    public class VariableGroupEditorTests
    {
        [Fact]
        public void BooleanGroup_MembersMadeInTheEditor_AreSetByTheGroupAndMakeItsValue()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost tasks = server.Root.GetNode("Tasks");
                NodeHost hall = tasks.AddSubnode("Hall", new RenriLia.Tasks.Variable.Boolean());
                NodeHost porch = tasks.AddSubnode("Porch", new RenriLia.Tasks.Variable.Boolean());
                NodeHost group = tasks.AddSubnode("Lights", new RenriLia.Tasks.VariableGroup.BooleanGroup());
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // Two members: Hall through the single add form, Porch picked in the toolbar's multiple add form.
                MakeInEditor<VariableGroupListControl, VariableGroupAddForm>(ui, panel, group.Path, "GroupParameters", "OnAdd", form => PickValue(form, hall.Path, "Value"));
                MakeInEditor<VariableGroupListControl, VariableGroupMultipleAddForm>(ui, panel, group.Path, "GroupParameters", "toolStripButtonAddMultiple_Click", form => PickRow(Field<ValuePickerPanel>(form, "mPicker"), porch.Path, "Value"));
                ui.WaitUntil(() => ((VariableGroupParameters)group.GetSetting("GroupParameters")).Values.Count == 2, "the two members on the server");
                Assert.Equal(new[] { @"Tasks\Hall.Value", @"Tasks\Porch.Value" }, ((VariableGroupParameters)group.GetSetting("GroupParameters")).Values.Select(v => v.Reference.ToString()));

                // The group's value sets its members; a member turned off turns the group off (it is on while all are).
                group.SetValue("Value", true);
                Assert.Equal(new object[] { true, true }, new[] { hall.GetValue("Value"), porch.GetValue("Value") });
                porch.SetValue("Value", false);
                ui.WaitUntil(() => Equals(group.GetValue("Value"), false), "the group to follow its member");

                // A double-click on a column header with no row selected opens no edit (there is nothing to edit).
                ui.Invoke(() =>
                {
                    DataGridView grid = Field<DataGridView>(OpenPanel<VariableGroupListControl>(), "dgvObjects");
                    grid.ClearSelection();
                    typeof(VariableGroupListControl).GetMethod("dgvObjects_CellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(OpenPanel<VariableGroupListControl>(), new object[] { grid, new DataGridViewCellEventArgs(2, -1) });
                });
            }
        }
    }
}
