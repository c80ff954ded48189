using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.NameSpace;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Theme.Config;
using TelvaZo.Common;
using TelvaZo.Controls;
using TelvaZo.Nodes;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>039's theme designer (038 ThemeEditorWeb with its AddUI) in the Panel tab of a theme page, against a started server.</summary>
    public class ThemeDesignerTests
    {
        [Fact]
        public void ThemePage_ControlSettingChangedInTheDesigner_AndControlAddedThroughAddUI_ReachTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost light = server.Root.GetNode("Tasks").AddSubnode("Light", new RenriLia.Tasks.Variable.Boolean());
                NodeHost schedule = server.Root.GetNode("Tasks").AddSubnode("Sched1", new RenriLia.Tasks.Schedule());
                NodeHost theme = server.Root.GetNode("Themes").AddSubnode("Home", new MainNode());
                NodeHost page = theme.AddSubnode("Living Room", new PanelNode());
                var serverPanel = (PanelNode)page.NodeObject;
                serverPanel.Controls.Add(new TextLabel { Text = "Welcome" });
                serverPanel.UpdateIds();
                ThemeEditorWeb designer = OpenDesigner(ui, ui.ConnectAsAdmin(server), page);

                // The page reports a click on the label; its Text is changed in the designer's property grid.
                ui.Invoke(() =>
                {
                    designer.OnMessageReceived(new InvokeData { Function = "SelectedControl", Data = "0.0" });
                    PropertyGrid grid = Field<PropertyGrid>(designer, "propertyGridControl");
                    GridItem text = Items(grid.SelectedGridItem).Single(i => i.Label == "Text");
                    object old = text.Value;
                    text.PropertyDescriptor.SetValue(grid.SelectedObjects[0], "Hello");
                    typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new PropertyValueChangedEventArgs(text, old) });
                });
                ui.WaitUntil(() => ((TextLabel)((PanelNode)page.NodeObject).Controls[0]).Text == "Hello", "the label's text on the server");

                // AddUI: the light's Boolean control, then one for Building's Started (the root's own path), added to the page.
                AddThroughAddUI(ui, designer, light.Path, "Value");
                ui.WaitUntil(() => ((PanelNode)page.NodeObject).Controls.Count == 2, "the added control on the server");
                var added = Assert.IsType<TelvaZo.Controls.Boolean>(((PanelNode)page.NodeObject).Controls[1]);
                Assert.Equal(light.Path, added.ObjectValue.ObjectName);
                Assert.Equal(new[] { "0.0", "0.1" }, ((PanelNode)page.NodeObject).Controls.Select(c => c.ID));
                AddThroughAddUI(ui, designer, server.Root.Path, "Started");
                ui.WaitUntil(() => ((PanelNode)page.NodeObject).Controls.Count == 3 || ui.DialogTexts().Length > 0, "Building's Started control on the server");
                Assert.Empty(ui.CloseDialogs());
                var started = Assert.IsAssignableFrom<IValueControl>(((PanelNode)page.NodeObject).Controls[2]);
                Assert.Equal((server.Root.Path, "Started"), (started.ObjectValue.ObjectName, started.ObjectValue.PropertyName));

                // A control type with no value (the schedule's) is named by the type; the designer's copy (which Living's
                // Controls editor shows) is the one the server holds, its object and image resolved.
                AddThroughAddUI(ui, designer, schedule.Path, "Schedule");
                ui.WaitUntil(() => ui.Invoke(() => designer.Panel.Controls.Count == 4 && !((ButtonObject)designer.Panel.Controls[3]).CMObject.Error
                    && !((ButtonObject)designer.Panel.Controls[3]).Image.Error), "the schedule's control in the designer, resolved");
                Assert.Equal("Schedule", ((PanelNode)page.NodeObject).Controls[3].Name);

                // The mouse back over the designer's page (the web view shows the page's text, here none) moves on.
                ui.Invoke(() => typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Descendants(designer).OfType<LinkLabel>().Single(), new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0) }));
            }
        }

        /// <summary>AddUI from the designer: the node at path picked with its value's control type (a type with no value by its name), then Add (on the window's thread, so an error box does not block).</summary>
        private static void AddThroughAddUI(ConfiguratorUi ui, ThemeEditorWeb designer, string path, string valueName)
        {
            ui.Invoke(() => designer.OnMessageReceived(new InvokeData { Function = "SelectedControl", Data = "" }));
            ui.Invoke(() => typeof(ThemeEditorWeb).GetMethod("OnAddObjectControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(designer, new object[] { null, System.EventArgs.Empty }));
            ui.WaitUntil(() => OpenForm<AddUI>() != null || ui.DialogTexts().Length > 0, "the AddUI form");
            Assert.Empty(ui.DialogTexts());
            ui.Invoke(() => designer.BeginInvoke((System.Action)(() =>
            {
                AddUI form = OpenForm<AddUI>();
                Field<NodeTreeView>(form, "mNodeTreeView").SelectPath(path);
                ComboBox types = Field<ComboBox>(form, "comboBoxType");
                types.SelectedItem = types.Items.OfType<ControlTypeInfo>().First(c => ((c as ValueControlTypeInfo)?.ValueName ?? c.ToString()) == valueName);
                form.AcceptButton.PerformClick();
            })));
        }

        /// <summary>The page opens in the designer in the Panel tab; its web view gets the editor page with the session cookie.</summary>
        internal static ThemeEditorWeb OpenDesigner(ConfiguratorUi ui, ConfigPanel panel, NodeHost page)
        {
            ui.Invoke(() => panel.SelectNode(page.Path));
            ui.WaitUntil(() => panel.NodePanel is ThemeEditorWeb, "the designer in the Panel tab");
            var designer = ui.Invoke(() => (ThemeEditorWeb)panel.NodePanel);
            ui.WaitUntil(() => designer.Connected, "the editor page served to the session");
            return designer;
        }

        /// <summary>The grid's property rows (under their categories).</summary>
        private static System.Collections.Generic.IEnumerable<GridItem> Items(GridItem item)
        {
            while (item.Parent != null)
            {
                item = item.Parent;
            }

            return Flatten(item);
        }

        private static System.Collections.Generic.IEnumerable<GridItem> Flatten(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(Flatten(i)));
        }
    }
}
