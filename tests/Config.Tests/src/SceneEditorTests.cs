using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.Common;
using BOSConfig.Editors.Tasks.Config.SceneCommandEditors;
using RenriLia.Tasks.Common.Scene;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's scene editor (SceneListControl and its SceneAddForm) opened from the grid against a started server.</summary>
    public class SceneEditorTests
    {
        [Fact]
        public void Scene_MembersMadeInTheEditor_AreRestoredByRunAndStoredByLearn()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost tasks = server.Root.GetNode("Tasks");
                NodeHost light = tasks.AddSubnode("Light", new RenriLia.Tasks.Variable.Boolean());
                NodeHost level = tasks.AddSubnode("Level", new RenriLia.Tasks.Variable.Integer());
                NodeHost scene = tasks.AddSubnode("Evening", new RenriLia.Tasks.Scene());
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // Two members: Light = true through the single add form, Level picked in the toolbar's multiple add form.
                MakeInEditor<SceneListControl, SceneAddForm>(ui, panel, scene.Path, "Settings", "OnAdd", form =>
                {
                    PickValue(form, light.Path, "Value");
                    Field<GenericValueEditor>(form, "ValueEditor").Value = true;
                });
                MakeInEditor<SceneListControl, SceneMultipleAddForm>(ui, panel, scene.Path, "Settings", "toolStripButtonAddMultiple_Click", form => PickRow(Field<ValuePickerPanel>(form, "valuePickerPanel1"), level.Path, "Value"));
                ui.WaitUntil(() => ((SceneParameters)scene.GetSetting("Settings")).Values.Count == 2, "the two members on the server");
                Assert.Equal(new[] { @"Tasks\Light.Value", @"Tasks\Level.Value" }, ((SceneParameters)scene.GetSetting("Settings")).Values.Select(v => v.Reference.ToString()));

                // Run sets the members' values; Learn stores the current ones, which the next Run restores.
                ui.Invoke(() => panel.CallFunction(scene.Path, "Run"));
                Assert.Equal(true, light.GetValue("Value"));
                light.SetValue("Value", false);
                level.SetValue("Value", 3);
                ui.Invoke(() => panel.CallFunction(scene.Path, "Learn"));
                light.SetValue("Value", true);
                level.SetValue("Value", 9);
                ui.Invoke(() => panel.CallFunction(scene.Path, "Run"));
                Assert.Equal(new object[] { false, 3 }, new[] { light.GetValue("Value"), level.GetValue("Value") });
            }
        }

        /// <summary>Picks a node's value in a multiple add form's ValuePickerPanel as the user does: the node in the tree, then the value's row alone.</summary>
        internal static void PickRow(ValuePickerPanel picker, string path, string value)
        {
            Field<NodeTreeView>(picker, "nodeTreeView1").SelectPath(path);
            DataGridView rows = Field<DataGridView>(picker, "dgvObjects");
            rows.ClearSelection();
            rows.Rows.Cast<DataGridViewRow>().Single(r => ((NodeValueData)r.Tag).Name == value).Selected = true;
        }
    }
}
