using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Theme.Config;
using BOSConfig.Editors.Theme.Helpers;
using DorroFen.Template;
using TelvaZo.Helpers;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>
    /// A control template's panel (006's ControlType, ConfigPanel "Theme.Config.ControlTemplatePanel") and the theme type
    /// editors its property grid opens, against a started server.
    /// </summary>
    public class ThemeEditorsTests
    {
        [Fact]
        public void ControlTemplatePanel_SettingChangedInItsGrid_ReachesTheServer_AndStatusValuesAreAddedInTheirEditor()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost template = server.Root.GetNode(@"General\Templates").AddSubnode("Integer", new ControlType { Type = "TelvaZo.Controls.Integer, TelvaZo" });
                NodeHost mode = server.Root.GetNode(@"General\Templates").AddSubnode("Mode", new ControlType { Type = "TelvaZo.Controls.Mode, TelvaZo" });
                ((TelvaZo.Controls.Mode)mode.GetSetting("Control")).StatusValues.Add(new TelvaZo.ModeTextClass { Value = 1, Text = "On" });
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => panel.TreeView.SelectPath(template.Path));
                ui.WaitUntil(() => panel.NodePanel is ControlTemplatePanel, "the control template panel");
                PropertyGrid grid = ui.Invoke(() =>
                {
                    Field<TabControl>(panel, "mTabs").SelectedTab = Field<TabPage>(panel, "mPanelPage");
                    return ((ControlTemplatePanel)panel.NodePanel).propertyGridThemePanel;
                });

                // The grid lists the template-settable settings (and the style), not the control's value or status values.
                string[] names = ui.Invoke(() => Items(grid).Select(i => i.PropertyDescriptor.Name).ToArray());
                Assert.Contains("ControlType", names);
                Assert.Contains("Style", names);
                Assert.DoesNotContain("ObjectValue", names);
                Assert.DoesNotContain("StatusValues", names);

                // A control type typed into the grid's cell is stored in the template's control on the server.
                ui.Invoke(() => TypeInGrid(grid, "ControlType", "UpDownSetter"));
                ui.WaitUntil(() => Equals(Setting(template, "ControlType"), TelvaZo.Controls.IntControlType.UpDownSetter), "the template's control type on the server");
                // The settings filtered on the control type now show (an up/down setter's step).
                Assert.Contains("DeltaValue", ui.Invoke(() => Items(grid).Select(i => i.PropertyDescriptor.Name).ToArray()));

                // The status values in their editor, opened from the grid's cell of the control's settings as the theme
                // designer lists them all: each value added takes the highest one plus 1, and OK hands the list to the control.
                object control = ui.Invoke(() =>
                {
                    object c = Field<object>(panel.NodePanel, "mThemeControl");
                    grid.SelectedObject = AllSettings(panel.Configuration.GetNode(template.Path), c);
                    return c;
                });
                IAsyncResult edited = OpenEditorOf(ui, grid, "StatusValues");
                ui.WaitUntil(() => OpenForm<ValueTextClassEditor>() != null, "the status values editor");
                ui.Invoke(() =>
                {
                    ValueTextClassEditor editor = OpenForm<ValueTextClassEditor>();
                    Field<ToolStripItem>(editor, "toolStripButtonAdd").PerformClick();
                    Field<ToolStripItem>(editor, "toolStripButtonAdd").PerformClick();
                    editor.AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => edited.IsCompleted, "the status values editor to close and hand its list over");
                Assert.Equal(new double[] { 0, 1 }, ui.Invoke(() => ((List<ValueTextClass>)control.GetType().GetProperty("StatusValues").GetValue(control)).Select(v => v.Value).ToArray()));

                // A Mode's state changed in its editor and cancelled: the control keeps it as it was.
                ui.Invoke(() => panel.TreeView.SelectPath(mode.Path));
                ui.WaitUntil(() => Field<object>(panel.NodePanel, "mThemeControl") is TelvaZo.Controls.Mode, "the Mode template's panel");
                var states = ui.Invoke(() =>
                {
                    grid = ((ControlTemplatePanel)panel.NodePanel).propertyGridThemePanel;
                    var c = Field<TelvaZo.Controls.Mode>(panel.NodePanel, "mThemeControl");
                    grid.SelectedObject = AllSettings(panel.Configuration.GetNode(mode.Path), c);
                    return c;
                });
                edited = OpenEditorOf(ui, grid, "StatusValues");
                ui.WaitUntil(() => OpenForm<ModeTextClassEditor>() != null, "the Mode states editor");
                ui.Invoke(() =>
                {
                    ModeTextClassEditor editor = OpenForm<ModeTextClassEditor>();
                    ((TelvaZo.ModeTextClass)Field<ListBox>(editor, "listBoxValues").Items[0]).Text = "Off";
                    ((Button)editor.CancelButton).PerformClick();
                });
                ui.WaitUntil(() => edited.IsCompleted, "the Mode states editor to close");
                Assert.Equal("On", ui.Invoke(() => states.StatusValues.Single().Text));
            }
        }

        /// <summary>A setting of the template's control as the server holds it.</summary>
        private static object Setting(NodeHost template, string name)
        {
            object control = template.GetSetting("Control");
            return control?.GetType().GetProperty(name).GetValue(control);
        }

        /// <summary>Every setting of the control in a grid adapter, as the theme designer's grid builds it.</summary>
        private static object AllSettings(NodeHost host, object control)
        {
            var settings = BOSCommon.Helpers.Namespace.NamespaceBrowser.GetControlTypeInfo(BOSCommon.Helpers.Serialization.BosSerializer.GetTypeName(control.GetType())).NodeSettings
                .Select(info => new BOSConfig.Editors.Common.Config.SettingsAdapters.SettingData(info, control)).ToList();
            return new BOSConfig.Editors.Common.Config.SettingsAdapters.ControlSettingsInfoGridAdapter(host, settings, control.GetType(), control);
        }

        /// <summary>The grid's property entries (below its categories).</summary>
        private static IEnumerable<GridItem> Items(PropertyGrid grid)
        {
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }

            return Below(root).Where(i => i.GridItemType == GridItemType.Property);
        }

        private static IEnumerable<GridItem> Below(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(Below(i)));
        }

        /// <summary>Types the text into the entry's cell and presses Enter, as the user does.</summary>
        private static void TypeInGrid(PropertyGrid grid, string name, string text)
        {
            grid.SelectedGridItem = Items(grid).Single(i => i.PropertyDescriptor.Name == name);
            Control view = Field<Control>(grid, "property_grid_view");
            // The text box hides Control.Text with its own (its inner TextBox's).
            Control textBox = Field<Control>(view, "grid_textbox");
            textBox.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).SetValue(textBox, text);
            Assert.True((bool)view.GetType().GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { Keys.Enter }));
        }

        /// <summary>Selects the entry and presses its editor button, as the user does; completed when the editor closed.</summary>
        private static IAsyncResult OpenEditorOf(ConfiguratorUi ui, PropertyGrid grid, string name)
        {
            return ui.Form.BeginInvoke((Action)(() =>
            {
                GridItem item = Items(grid).Single(i => i.PropertyDescriptor.Name == name);
                grid.SelectedGridItem = item;
                Control view = Field<Control>(grid, "property_grid_view");
                view.GetType().GetMethod("DropDownButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
            }));
        }
    }
}
