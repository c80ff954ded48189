/*
 * Shows the configuration settings of a node and its descendants as rows in a sortable grid, and
 * writes edits back to the nodes. ShowNodeSettings stores the host, fills the grid through AddRows
 * and resets sorting to Path. Each row carries its NodeSettingData in Tag, and every edit path
 * funnels into CellChanged: direct cell edits, the multi-row "Set Value" dialog, and "Sync With
 * Reference". CellChanged validates the value and then pushes it to the setting and its host. The
 * context menu is rebuilt on every opening from the selected rows, and the sort state is kept in
 * _sortState because the columns sort programmatically.
 */
using System.ComponentModel;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Tasks.Config.SceneCommandEditors;
using BOSConfig.Validators;
using RenriLia.Tasks.Common.Scene;
using SortDescriptor = BOSConfig.Editors.Common.Config.Helpers.SortDescriptor;
using UICommon.Controls;

namespace BOSConfig.Editors.Common.Config.Forms
{
    public class SettingPanel : UserControl, ISettingsPanel
    {
        /// <summary>
        /// Set by ShowNodeSettings and null until then. CellChanged uses it for validation, and the
        /// sync handler uses its Config to resolve reference nodes.
        /// </summary>
        private NodeHost _host;

        private IContainer components;
        private Panel pnlTop;
        private DataGridView dgvObjects;
        private DataGridViewTextBoxColumn ValueName;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private GenericColumn genericrColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private ContextMenuStrip contextMenuStripType;
        private DataGridViewTextBoxColumn Path;
        private DataGridViewTextBoxColumn CategoryValue;
        private DataGridViewTextBoxColumn NameValue;
        private GenericColumn Value;

        /// <summary>
        /// Ordered sort keys shared by ShowNodeSettings and the header-click handler, so a
        /// Ctrl+click can extend the current sort instead of replacing it.
        /// </summary>
        private readonly List<SortDescriptor> _sortState = [];

        public SettingPanel()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the columns only exist once it has run.
            EnableMultipleColumnSorting();

            dgvObjects.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Rows are rebuilt from scratch on each call, and any earlier user sort is discarded in
        /// favour of Path ascending. Sorting happens after the rows are added, so it covers the
        /// whole new set.
        /// </summary>
        public void ShowNodeSettings(NodeHost host, string filter)
        {
            _host = host;

            dgvObjects.Rows.Clear();
            AddRows(_host.GetNodeWithDescendants(), filter);

            _sortState.Clear();
            _sortState.Add(new SortDescriptor("Path", ListSortDirection.Ascending));
            _sortState.ApplySorting(dgvObjects);
            _sortState.UpdateSortGlyphs(dgvObjects);
        }

        /// <summary>
        /// Programmatic mode stops the grid from sorting on its own when a header is clicked, which
        /// leaves sorting entirely to dgvObjects_ColumnHeaderMouseClick and _sortState.
        /// </summary>
        private void EnableMultipleColumnSorting()
        {
            foreach (DataGridViewColumn column in dgvObjects.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
        }


        /// <summary>
        /// Produces one row per visible setting of each host. A setting is dropped if it fails the
        /// text filter, is hidden, has a controlling sibling setting with a different value, or has
        /// a string form containing "..." or "-&gt;". Hosts with no settings are skipped entirely.
        /// </summary>
        private void AddRows(List<NodeHost> nodeHostList, string filterString)
        {
            foreach (NodeHost host in nodeHostList)
            {
                if (host.NodeObject.NodeSettings.Count <= 0)
                {
                    continue;
                }

                // If the node was loaded before we had the expected attributes we will need to update them on the existing node settings
                if (host.NodeObject.NodeSettings[0].LastChange.Year < DateTime.Now.Year)
                {
                    // The refreshed settings are taken from the configuration's node at the same
                    // path. Their node objects are re-pointed to the displayed node's Host before
                    // the list is swapped in, so later writes from CellChanged land on that host.
                    NodeBase configNodeObject = host.Config.GetNodeObject(host.Path) as NodeBase;

                    if (configNodeObject != null)
                    {
                        foreach (var setting in configNodeObject.NodeSettings)
                        {
                            NodeBase nodeObject = setting.NodeObject;
                            if (nodeObject != null)
                            {
                                nodeObject.Host = host.NodeObject.Host;
                            }
                        }

                        host.NodeObject.NodeSettings = configNodeObject.NodeSettings;
                    }
                }

                BOSCommon.Log.Filters.SearchFilter filter = null;

                // A blank or whitespace filter leaves filter null, and then every setting passes
                // this stage.
                if (!string.IsNullOrWhiteSpace(filterString))
                {
                    filter = new BOSCommon.Log.Filters.SearchFilter();
                    filter.SetSearchCriteria(filterString, ["path", "category", "name", "value"]);
                }

                foreach (NodeSettingData nodeSetting in host.NodeObject.NodeSettings)
                {
                    if (filter != null)
                    {
                        var columns = new List<BOSCommon.Log.Common.SearchFilterColumnDetails>
                            {
                                new("path", host.Path),
                                new("category", nodeSetting.Attribute.Category),
                                new("name", nodeSetting.Attribute.DisplayName)
                            };

                        // The value column is only offered to the filter when the value is
                        // non-null, so a null value can match on path, category or name only.
                        string valueAsString = nodeSetting.Value?.ToString();

                        if (valueAsString is not null)
                        {
                            columns.Add(new BOSCommon.Log.Common.SearchFilterColumnDetails("value", valueAsString));
                        }

                        if (!filter.FilterMatch(columns))
                        {
                            continue;
                        }
                    }

                    if (nodeSetting.Attribute.Hidden)
                    {
                        continue;
                    }

                    // Conditional visibility is checked by comparing string forms. For example,
                    // with FilterPropertyName "Mode" and FilterPropertyValue "Auto", a sibling
                    // Mode setting of "Manual" hides this row. If no sibling with that name
                    // exists, the row is shown.
                    if (nodeSetting.Attribute.FilterPropertyName != null && nodeSetting.Attribute.FilterPropertyValue != null)
                    {
                        NodeSettingData relatedSetting = host.NodeObject.NodeSettings.FirstOrDefault(x => x.Name == nodeSetting.Attribute.FilterPropertyName);
                        if (relatedSetting != null && relatedSetting.Value?.ToString() != nodeSetting.Attribute.FilterPropertyValue.ToString())
                        {
                            continue;
                        }
                    }

                    string value = nodeSetting.Value?.ToString();

                    if (value != null && (value.Contains("...") || value.Contains("->")))
                    {
                        continue;
                    }

                    // Tag is what CellChanged, the context menu and IsReferenceRow cast back to
                    // NodeSettingData, so every row added here must carry it.
                    var row = new DataGridViewRow
                        {
                            Tag = nodeSetting
                        };

                    // Attaches the node's host to a host-aware value that has none, so the value
                    // editor in the Value cell can resolve against it.
                    if (nodeSetting.Value is HostObject hostObject && hostObject.Host == null)
                    {
                        hostObject.Host = host.NodeObject.Host;
                    }

                    // Cells are added in column order Path, Category, Name, Value. Later code
                    // finds the Value cell through Columns.IndexOf(Value), so this order has to
                    // match the grid's columns.
                    DataGridViewTextBoxCell col0 = new();
                    col0.Value = host.Path;
                    row.Cells.Add(col0);
                    col0.ReadOnly = true;

                    DataGridViewTextBoxCell col1 = new();
                    col1.Value = nodeSetting.Attribute.Category;
                    row.Cells.Add(col1);
                    col1.ReadOnly = true;

                    DataGridViewTextBoxCell col2 = new();
                    col2.Value = nodeSetting.DisplayName;
                    row.Cells.Add(col2);
                    col2.ReadOnly = true;

                    GenericCell col3 = new(this, host.NodeObject.Host)
                    {
                        Value = nodeSetting.Value
                    };

                    row.Cells.Add(col3);

                    dgvObjects.Rows.Add(row);
                    // Only the Value cell follows the attribute's ReadOnly flag. The three text
                    // cells are always read-only.
                    col3.ReadOnly = nodeSetting.Attribute.ReadOnly;
                }
            }
        }

        /// <summary>
        /// Validation may rewrite value through the ref parameter. If it rejects the value, the
        /// cell reverts to the setting's stored value and nothing is pushed. Otherwise the possibly
        /// normalized value is shown, stored on the setting, and sent to the owning host. The host
        /// is then told the property changed.
        /// </summary>
        public void CellChanged(int columnIndex, int rowIndex)
        {
            object value = dgvObjects[columnIndex, rowIndex].Value;
            NodeSettingData svItem = (NodeSettingData)dgvObjects.Rows[rowIndex].Tag;
            // A row without a NodeSettingData tag is ignored.
            if (svItem == null)
            {
                return;
            }

            bool valid = ValidatorHelper.Validate(svItem.Attribute.Validator, _host, ref value);
            if (!valid)
            {
                // We reset the cell
                dgvObjects[columnIndex, rowIndex].Value = svItem.Value;
                return;
            }

            // The comparison is by reference, so the cell is only rewritten when the validator
            // returned a different object.
            if (dgvObjects[columnIndex, rowIndex].Value != value)
            {
                dgvObjects[columnIndex, rowIndex].Value = value;
            }

            svItem.SetValue(value);
            NodeBase node = svItem.NodeObject;
            node?.Host.SetSetting(svItem.Name, value, false);
            node?.Host.ForcePropertyChange(svItem.Name);
        }

        /// <summary>
        /// Commits each change as soon as the cell becomes dirty, so the new value reaches the cell
        /// without the user having to leave it.
        /// </summary>
        private void dgvObjects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            dgvObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// The menu is rebuilt on every opening. The first selected row supplies the type and the
        /// tag for the items.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // WinForms presets Cancel to true when the strip has no items, and the items are only
            // added below. Clearing the flag lets the menu open.
            e.Cancel = false;
            contextMenuStripType.Items.Clear();

            if (dgvObjects.SelectedRows.Count <= 0)
            {
                return;
            }

            NodeSettingData svItem = (NodeSettingData)dgvObjects.SelectedRows[0].Tag;

            bool allSelectRowAreOfSameType = true;
            bool anySelectedIsReadOnly = false;
            string type = svItem.Type;
            foreach (DataGridViewRow selRow in dgvObjects.SelectedRows)
            {
                NodeSettingData item = (NodeSettingData)selRow.Tag;
                if (type != item.Type)
                {
                    allSelectRowAreOfSameType = false;
                }
                if (item.Attribute.ReadOnly)
                {
                    anySelectedIsReadOnly = true;
                }
            }

            ToolStripMenuItemSvg setValueItem = new();
            setValueItem.Name = "SetValue";
            setValueItem.Text = "Set Value";
            setValueItem.Tag = svItem;
            // Setting one value across rows is only offered when every selected row has the same
            // setting type and none of them is read-only.
            setValueItem.Enabled = allSelectRowAreOfSameType && !anySelectedIsReadOnly;
            contextMenuStripType.Items.Add(setValueItem);

            if (allSelectRowAreOfSameType)
            {
                if (type == "RenriLia.Tasks.Common.Scene.SceneParameters, RenriLia.Tasks" || type == "RenriLia.Tasks.Common.VariableGroup.VariableGroupParameters, RenriLia.Tasks")
                {
                    ToolStripMenuItemSvg syncItem = new();
                    // The node's type string is carried in the item name after an underscore.
                    // ItemClicked splits it back out to limit the reference picker to that type.
                    syncItem.Name = "Sync_" + svItem.NodeObject.TypeString;
                    syncItem.Text = "Sync With Reference";
                    syncItem.Tag = svItem;
                    syncItem.Enabled = allSelectRowAreOfSameType;
                    contextMenuStripType.Items.Add(syncItem);
                }
            }
        }

        /// <summary>
        /// "SetValue" opens the value dialog for the selection. A "Sync" item lets the user pick a
        /// reference node of the encoded type and choose a sync option, then dispatches to the
        /// scene or variable-group sync. Cancelling any dialog, or a reference name that does not
        /// resolve to a NodeBase, ends the action.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
            if (item == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(item.Name))
            {
                return;
            }

            if (item.Name == "SetValue")
            {
                SetValue((NodeSettingData)item.Tag);
            }

            if (item.Name.StartsWith("Sync"))
            {
                // Takes the second segment of the name, which is the type string written there in
                // contextMenuStrip1_Opening.
                string nodeType = item.Name.Split('_')[1];

                var form = new General.Config.Forms.ObjectReferenceForm(_host.Config, _host.Config.Configuration, null, [nodeType]);
                form.ShowDialog();
                if (form.DialogResult == DialogResult.OK)
                {
                    string selectedDeviceName = form.SelectedDeviceName;

                    NodeBase selectedDevice = _host.Config.GetNodeObject(selectedDeviceName) as NodeBase;

                    if (selectedDevice == null)
                    {
                        MessageBox.Show("Could not load the reference node.", "Sync With Reference");
                        return;
                    }

                    // The flag is true unless the reference is a variable group, and it is the
                    // only input the sync dialog receives here.
                    SyncForm syncForm = new(selectedDevice is not RenriLia.Tasks.Common.VariableGroup.VariableGroup);

                    syncForm.ShowDialog();
                    if (syncForm.DialogResult == DialogResult.OK)
                    {
                        bool syncByList = syncForm.SelectedSyncOption == SceneSyncEnum.SyncList;

                        if (selectedDevice is RenriLia.Tasks.Scene scene)
                        {
                            SyncScenes(scene, selectedDeviceName, syncByList);
                        }
                        else if (selectedDevice is RenriLia.Tasks.Common.VariableGroup.VariableGroup variableGroup)
                        {
                            SyncVariableGroups(variableGroup, selectedDeviceName, syncByList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each selected row except the reference itself, the reference group's values are
        /// synced into the row's VariableGroupParameters. Entries are matched by the key
        /// "ObjectName.PropertyName", with "null" standing in for missing parts: a reference to
        /// object Pump1, property Speed gives "Pump1.Speed", and a missing reference gives
        /// "null.null". The value is then written back and run through CellChanged so it is
        /// validated and pushed to the host.
        /// </summary>
        private void SyncVariableGroups(RenriLia.Tasks.Common.VariableGroup.VariableGroup variableGroup, string referencePath, bool sync)
        {
            foreach (DataGridViewRow selRow in dgvObjects.SelectedRows)
            {
                if (IsReferenceRow(selRow, referencePath))
                {
                    continue;
                }

                object currentValue = selRow.Cells[dgvObjects.Columns.IndexOf(Value)].Value;

                if (currentValue is RenriLia.Tasks.Common.VariableGroup.VariableGroupParameters variableGroupParameters)
                {
                    variableGroup.GroupParameters.Values.SyncByKey(
                        variableGroupParameters.Values,
                        x => $"{x?.Reference?.ObjectName ?? "null"}.{x?.Reference?.PropertyName ?? "null"}",
                        sync, null);
                }

                selRow.Cells[dgvObjects.Columns.IndexOf(Value)].Value = currentValue;
                CellChanged(dgvObjects.Columns.IndexOf(Value), selRow.Index);

            }
        }

        /// <summary>
        /// Follows the same flow as SyncVariableGroups for SceneParameters, but passes
        /// SceneHelper.Sync to SyncByKey where the variable-group version passes null.
        /// </summary>
        private void SyncScenes(RenriLia.Tasks.Scene sceneNode, string referencePath, bool sync)
        {
            foreach (DataGridViewRow selRow in dgvObjects.SelectedRows)
            {
                if (IsReferenceRow(selRow, referencePath))
                {
                    continue;
                }

                object currentValue = selRow.Cells[dgvObjects.Columns.IndexOf(Value)].Value;

                if (currentValue is SceneParameters sceneParameters)
                {
                    sceneNode.Settings.Values.SyncByKey(
                        sceneParameters.Values,
                        x => $"{x?.Reference?.ObjectName ?? "null"}.{x?.Reference?.PropertyName ?? "null"}",
                        sync, SceneHelper.Sync);
                }

                selRow.Cells[dgvObjects.Columns.IndexOf(Value)].Value = currentValue;
                CellChanged(dgvObjects.Columns.IndexOf(Value), selRow.Index);

            }
        }
        /// <summary>
        /// The null-conditional chain makes a row with no tag, node or host compare as null, so
        /// such a row counts as the reference only when referencePath is itself null.
        /// </summary>
        private static bool IsReferenceRow(DataGridViewRow row, string referencePath)
        {
            return ((NodeSettingData)row.Tag)?.NodeObject?.Host?.Path == referencePath;
        }

        public void SetFocus()
        {
            dgvObjects.Select();
        }
        
        /// <summary>
        /// Cancelling suppresses the grid's default data-error dialog for values the grid cannot
        /// format or parse.
        /// </summary>
        private void dgvObjects_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
        }

        // This will set the value of the all selected items of a multi cell selection
        private void SetValue(NodeSettingData sv)
        {
            // Attaches a host to the sample value before the dialog shows it, the same way AddRows
            // does for row values.
            if (sv.Value is HostObject hostObject && hostObject.Host == null)
            {
                hostObject.Host = sv.NodeObject?.Host;
            }

            SetValueForm form = new();
            form.ShowValue(sv.Value, sv);
            form.ShowDialog();

            if (form.DialogResult == DialogResult.OK)
            {
                // Each selected row is validated separately through CellChanged, so a row that
                // rejects the new value reverts on its own while the others keep it.
                foreach (DataGridViewRow selRow in dgvObjects.SelectedRows)
                {
                    selRow.Cells[dgvObjects.Columns.IndexOf(Value)].Value = form.Value;
                    CellChanged(dgvObjects.Columns.IndexOf(Value), selRow.Index);
                }
            }
        }

        // This is used to sort in case the cells contain objects of different types
        private void dgvObjects_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Returning without setting Handled leaves the grid's default comparison in place
            // whenever either value is null or both values have the same type. Mixed types fall
            // back to comparing their strings, so an int 5 against the string "10" compares "5"
            // with "10", and "10" sorts first.
            if (e.CellValue1 == null || e.CellValue2 == null)
            {
                return;
            }

            if (e.CellValue1.GetType() == e.CellValue2.GetType())
            {
                return;
            }

            e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
            e.Handled = true;
        }

        private void dgvObjects_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var column = dgvObjects.Columns[e.ColumnIndex];
            // Holding Ctrl while clicking passes append as true, so the clicked column is added to
            // the existing sort keys rather than replacing them.
            var append = (ModifierKeys & Keys.Control) == Keys.Control;

            _sortState.UpdateSortState(column.Name, append);

            _sortState.ApplySorting(dgvObjects);
            _sortState.UpdateSortGlyphs(dgvObjects);
        }

        /// <summary>
        /// Releases the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a grid of four columns (Path, Category, Name and Value) inside a filling panel
        /// and wires the grid and menu handlers. FullRowSelect is what makes SelectedRows
        /// meaningful for the menu actions, and EditOnEnter opens the Value editor as soon as the
        /// cell gets focus.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            pnlTop = new Panel();
            dgvObjects = new DataGridView();
            Path = new DataGridViewTextBoxColumn();
            CategoryValue = new DataGridViewTextBoxColumn();
            NameValue = new DataGridViewTextBoxColumn();
            Value = new GenericColumn();
            contextMenuStripType = new ContextMenuStrip(components);
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            genericrColumn1 = new GenericColumn();
            pnlTop.SuspendLayout();
            ((ISupportInitialize)dgvObjects).BeginInit();
            SuspendLayout();
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(dgvObjects);
            pnlTop.Dock = DockStyle.Fill;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Margin = new Padding(4, 3, 4, 3);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(744, 503);
            pnlTop.TabIndex = 8;
            // 
            // dgvObjects
            // 
            dgvObjects.AllowUserToAddRows = false;
            dgvObjects.AllowUserToDeleteRows = false;
            dgvObjects.AllowUserToResizeRows = false;
            dgvObjects.BackgroundColor = Color.White;
            dgvObjects.BorderStyle = BorderStyle.None;
            dgvObjects.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dgvObjects.ColumnHeadersHeight = 25;
            dgvObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvObjects.Columns.AddRange(new DataGridViewColumn[] { Path, CategoryValue, NameValue, Value });
            dgvObjects.ContextMenuStrip = contextMenuStripType;
            dgvObjects.Dock = DockStyle.Fill;
            dgvObjects.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvObjects.EnableHeadersVisualStyles = false;
            dgvObjects.Location = new Point(0, 0);
            dgvObjects.Margin = new Padding(12);
            dgvObjects.Name = "dgvObjects";
            dgvObjects.RowHeadersVisible = false;
            dgvObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvObjects.Size = new Size(744, 503);
            dgvObjects.TabIndex = 0;
            dgvObjects.CurrentCellDirtyStateChanged += dgvObjects_CurrentCellDirtyStateChanged;
            dgvObjects.DataError += dgvObjects_DataError;
            dgvObjects.SortCompare += dgvObjects_SortCompare;
            dgvObjects.ColumnHeaderMouseClick += dgvObjects_ColumnHeaderMouseClick;
            // 
            // Path
            // 
            Path.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Path.HeaderText = "Path";
            Path.MinimumWidth = 100;
            Path.Name = "Path";
            Path.ReadOnly = true;
            Path.Resizable = DataGridViewTriState.False;
            // 
            // CategoryValue
            // 
            CategoryValue.HeaderText = "Category";
            CategoryValue.MinimumWidth = 150;
            CategoryValue.Name = "CategoryValue";
            CategoryValue.ReadOnly = true;
            CategoryValue.Width = 150;
            // 
            // NameValue
            // 
            NameValue.HeaderText = "Name";
            NameValue.MinimumWidth = 150;
            NameValue.Name = "NameValue";
            NameValue.ReadOnly = true;
            NameValue.Resizable = DataGridViewTriState.False;
            NameValue.Width = 150;
            // 
            // Value
            // 
            Value.HeaderText = "Value";
            Value.Name = "Value";
            Value.Resizable = DataGridViewTriState.False;
            Value.Width = 200;
            // 
            // contextMenuStripType
            // 
            contextMenuStripType.Name = "contextMenuStripType";
            contextMenuStripType.Size = new Size(61, 4);
            contextMenuStripType.Opening += contextMenuStrip1_Opening;
            contextMenuStripType.ItemClicked += contextMenuStrip1_ItemClicked;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn1.HeaderText = "Path";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.HeaderText = "Value";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.HeaderText = "Unit";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewTextBoxColumn4.HeaderText = "Unit";
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // genericrColumn1
            // 
            genericrColumn1.HeaderText = "Value";
            genericrColumn1.Name = "genericrColumn1";
            // 
            // SettingPanel
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlTop);
            Margin = new Padding(4, 3, 4, 3);
            Name = "SettingPanel";
            Size = new Size(744, 503);
            pnlTop.ResumeLayout(false);
            ((ISupportInitialize)dgvObjects).EndInit();
            ResumeLayout(false);
        }
    }
}
