using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;

namespace Config.Tests
{
    /// <summary>
    /// The configurator's Settings tab worked as a user works it: the selected node's own settings grid
    /// (ConfigPanel.SettingsGrid, Mono's PropertyGrid) and the ConfigControl panels drawn below it.
    /// </summary>
    public static class SettingsGridUi
    {
        /// <summary>Selects the node in the tree and shows its Settings tab (on the window's thread).</summary>
        public static PropertyGrid ShowSettings(ConfigPanel panel, string path)
        {
            panel.ShowSettings(panel.Configuration.GetNode(path));
            return panel.SettingsGrid;
        }

        /// <summary>The grid's setting rows (below their categories).</summary>
        public static IEnumerable<GridItem> Items(PropertyGrid grid)
        {
            GridItem root = grid.SelectedGridItem;
            while (root?.Parent != null)
            {
                root = root.Parent;
            }

            return root == null ? Enumerable.Empty<GridItem>() : Below(root).Where(i => i.GridItemType == GridItemType.Property);
        }

        private static IEnumerable<GridItem> Below(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(Below(i)));
        }

        /// <summary>Shows the node's settings and selects the setting's row (on the window's thread).</summary>
        public static GridItem Select(ConfigPanel panel, string path, string setting)
        {
            PropertyGrid grid = ShowSettings(panel, path);
            GridItem item = Items(grid).SingleOrDefault(i => i.PropertyDescriptor.Name == setting)
                ?? throw new InvalidOperationException(path + " shows no setting " + setting + ": " + string.Join(", ", Items(grid).Select(i => i.PropertyDescriptor.Name)));
            grid.SelectedGridItem = item;
            return item;
        }

        /// <summary>
        /// Selects the setting's row and presses its editor button, as a user clicks it; posted to the window's
        /// thread, so that a modal editor stays open for the test to work.
        /// </summary>
        public static void OpenEditor(ConfiguratorUi ui, ConfigPanel panel, string path, string setting)
        {
            ui.Form.BeginInvoke((Action)(() =>
            {
                Select(panel, path, setting);
                Control view = View(panel.SettingsGrid);
                view.GetType().GetMethod("DropDownButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
            }));
        }

        /// <summary>Runs the editor of the selected row with a drop-down service standing for the grid's (on the window's thread).</summary>
        public static object EditWith(ConfigPanel panel, string path, string setting, IServiceProvider dropDown)
        {
            GridItem item = Select(panel, path, setting);
            return ((UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).EditValue((ITypeDescriptorContext)item, dropDown, item.Value);
        }

        /// <summary>
        /// The setting's row in a settings grid of the node (the configurator's or the server's own copy), as the
        /// context the grid hands the row's editor.
        /// </summary>
        public static ITypeDescriptorContext Context(NodeHost host, string setting)
        {
            var grid = new PropertyGrid { SelectedObject = new BOSConfig.Editors.Common.Config.SettingsAdapters.SettingsInfoGridAdapter(host, host.NodeObject.NodeSettings, null) };
            return (ITypeDescriptorContext)Items(grid).Single(i => i.PropertyDescriptor.Name == setting);
        }

        /// <summary>Types the text into the setting's cell and presses Enter, as the user does (on the window's thread).</summary>
        public static void TypeIn(ConfigPanel panel, string path, string setting, string text)
        {
            Select(panel, path, setting);
            Control view = View(panel.SettingsGrid);
            // The text box hides Control.Text with its own (its inner TextBox's).
            Control textBox = Field<Control>(view, "grid_textbox");
            textBox.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).SetValue(textBox, text);
            view.GetType().GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { Keys.Enter });
        }

        /// <summary>Toggles a check setting (True/False) as a double click on its value does (on the window's thread).</summary>
        public static void Toggle(ConfigPanel panel, string path, string setting)
        {
            Select(panel, path, setting);
            Control view = View(panel.SettingsGrid);
            view.GetType().GetMethod("grid_textbox_ToggleValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Whether the grid's selected row shows an editor's "..." button (on the window's thread).</summary>
        public static bool DialogButtonShown(PropertyGrid grid)
        {
            Control textBox = Field<Control>(View(grid), "grid_textbox");
            return (bool)textBox.GetType().GetProperty("DialogButtonVisible").GetValue(textBox);
        }

        /// <summary>The panel of the type drawn below the shown node's settings grid; null when none is.</summary>
        public static T ConfigControl<T>(ConfigPanel panel)
        {
            return panel.ConfigControls.OfType<T>().FirstOrDefault();
        }

        private static Control View(PropertyGrid grid)
        {
            return Field<Control>(grid, "property_grid_view");
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
