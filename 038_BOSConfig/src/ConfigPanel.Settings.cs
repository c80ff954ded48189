using System.ComponentModel;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig
{
    /// <summary>
    /// The Settings tab: the selected node's own settings in a property grid (SettingsInfoGridAdapter, which leaves
    /// out hidden settings and those that have a ConfigControl), and below it the node's ConfigControl settings,
    /// each in its own panel (ConfigControlBase.LoadControl). The grid takes the height its adapter asks for when
    /// panels are shown; a docked panel shares the rest of the tab.
    /// </summary>
    public partial class ConfigPanel
    {
        private TableLayoutPanel mSettingsLayout;

        /// <summary>The selected node's own settings.</summary>
        public PropertyGrid SettingsGrid { get; private set; }

        /// <summary>The panels of the shown node's ConfigControl settings.</summary>
        public List<ConfigControlBase> ConfigControls { get; } = new List<ConfigControlBase>();

        private Control CreateSettingsView()
        {
            SettingsGrid = new PropertyGrid { Dock = DockStyle.Fill, Name = "settingsGrid", ToolbarVisible = false, Margin = Padding.Empty };
            mSettingsLayout = new TableLayoutPanel { Dock = DockStyle.Fill, Name = "settingsLayout", ColumnCount = 1 };
            return mSettingsLayout;
        }

        private void ShowNodeOwnSettings(NodeHost host)
        {
            var adapter = new SettingsInfoGridAdapter(host, host.NodeObject.NodeSettings, null);
            adapter.HeightChanged += size => SetGridHeight(size);
            adapter.Refresh += () => SettingsGrid.Refresh();
            adapter.SizeChangedRequired += () => SettingsGrid.Refresh();
            adapter.RefreshConfigControl += () => ShowConfigControls(host);
            ShowConfigControls(host);
            // Mono's grid files a category under a row labelled as it (Multi Admin, Error Handling), losing both or
            // looping for ever: such a node's settings are listed alphabetically (the sort is changed with no node shown).
            List<PropertyDescriptor> rows = adapter.GetProperties(new Attribute[0]).Cast<PropertyDescriptor>().ToList();
            SettingsGrid.SelectedObject = null;
            SettingsGrid.PropertySort = rows.Any(r => rows.Any(o => o.Category == r.DisplayName)) ? PropertySort.Alphabetical : PropertySort.CategorizedAlphabetical;
            SettingsGrid.SelectedObject = adapter;
        }

        /// <summary>The grid's height as the adapter asks for its rows, with the grid's own help below them and its borders.</summary>
        private void SetGridHeight(int size)
        {
            if (mSettingsLayout.RowStyles.Count > 0 && mSettingsLayout.RowStyles[0].SizeType == SizeType.Absolute)
            {
                mSettingsLayout.RowStyles[0].Height = size + SettingsGrid.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Bottom).Sum(c => c.Height) + 6;
                mSettingsLayout.PerformLayout();
            }
        }

        /// <summary>Lays out the grid and the panels of the node's shown ConfigControl settings again.</summary>
        private void ShowConfigControls(NodeHost host)
        {
            mSettingsLayout.SuspendLayout();
            foreach (ConfigControlBase control in ConfigControls)
            {
                control.Parent?.Dispose();
                control.Dispose();
            }

            ConfigControls.Clear();
            mSettingsLayout.Controls.Clear();
            mSettingsLayout.RowStyles.Clear();
            foreach (NodeSettingData setting in host.NodeObject.NodeSettings.Where(s => !s.Attribute.Hidden && !string.IsNullOrEmpty(s.Attribute.ConfigControl) && FilterMatches(host, s.Attribute)))
            {
                if (setting.GetEditor() is ConfigControlBase control)
                {
                    control.Dock = DockStyle.Fill;
                    control.LoadControl(this, host, setting);
                    ConfigControls.Add(control);
                }
            }

            mSettingsLayout.RowCount = ConfigControls.Count + 1;
            mSettingsLayout.RowStyles.Add(ConfigControls.Count == 0 ? new RowStyle(SizeType.Percent, 100) : new RowStyle(SizeType.Absolute, SettingsGrid.Height));
            mSettingsLayout.Controls.Add(SettingsGrid, 0, 0);
            foreach (ConfigControlBase control in ConfigControls)
            {
                // Made at its row's size: Mono's list box made less than one row high scrolls past its only item. The control goes in once the box is in the layout: put in before, it was sized before it was made, and Mono's tool strips kept an overflowed item's bounds.
                var box = new GroupBox { Dock = DockStyle.Fill, Text = control.Setting.DisplayName, Width = mSettingsLayout.Width, Height = control.Height + 20 };
                mSettingsLayout.RowStyles.Add(control.Docked ? new RowStyle(SizeType.Percent, 100f / ConfigControls.Count) : new RowStyle(SizeType.Absolute, control.Height + 20));
                mSettingsLayout.Controls.Add(box, 0, mSettingsLayout.RowStyles.Count - 1);
                box.Controls.Add(control);
            }

            mSettingsLayout.ResumeLayout(true);
        }

        /// <summary>A setting (or function) filtered on a setting is shown while that one holds the filter's value (as SettingsInfoGridAdapter compares them).</summary>
        internal static bool FilterMatches(NodeHost host, ObjectMemberAttribute attribute)
        {
            if (string.IsNullOrEmpty(attribute.FilterPropertyName))
            {
                return true;
            }

            object value = host.NodeObject.NodeSettings.FirstOrDefault(s => s.Name == attribute.FilterPropertyName)?.Value;
            return value is Enum ? Convert.ToInt32(value) == Convert.ToInt32(attribute.FilterPropertyValue) : value != null && value.ToString() == attribute.FilterPropertyValue?.ToString();
        }
    }
}
