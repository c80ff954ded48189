/*
 * Lists configuration values in a grid, one row per NodeValueData kept in the row's Tag, and
 * writes user changes back to the node that owns each value. ShowNodeValues fills the grid with a
 * single node's values or with those of all its descendants, and ShowCustomValues appends rows;
 * both build rows through AddRows, which drops values whose attribute filter does not match. Edits
 * to the Template and Value cells reach dgvObjects_CellValueChanged, while cell clicks and context
 * menu items open dialogs for image, units and value. After any change, UpdateValueData reloads
 * the row's data from its host. Code that writes cells itself first detaches the CellValueChanged
 * handler so the write is not sent back as a user edit, and the help panel follows the current row
 * or else the first row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Media;
using UICommon;
using UICommon.Controls;
using Application = System.Windows.Forms.Application;
using IMessageFilter = System.Windows.Forms.IMessageFilter;
using UserControl = System.Windows.Forms.UserControl;

namespace BOSConfig.Editors.Common.Config.Forms
{
    public partial class ValueSettingPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// The host
        /// </summary>
        public NodeHost Host;

        /// <summary>
        /// Filter flag
        /// </summary>
        private bool _filter;

        /// <summary>
        /// Ordered sort columns, with the first entry as the primary sort; ShowNodeValues resets it
        /// to Path ascending and header clicks change it.
        /// </summary>
        private readonly List<SortDescriptor> _sortState = [];

        #endregion Fields

        #region Interop

        /// <summary>
        /// Used only to send CB_SETDROPPEDWIDTH to the template combo box, so its drop-down list
        /// can be wider than the cell.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region Methods

        /// <summary>
        /// Events not wired in InitializeComponent are attached here; the message filter added at
        /// the end stays registered until OnHandleDestroyed removes it.
        /// </summary>
        public ValueSettingPanel()
        {
            InitializeComponent();
            // Rows are built by hand in AddRows, so the grid must keep exactly the designer's
            // seven columns in their order.
            dgvObjects.AutoGenerateColumns = false;
            dgvObjects.SelectionChanged += dgvObjects_SelectionChanged;
            dgvObjects.Enter += dgvObjects_Enter;
            dgvObjects.Leave += dgvObjects_Leave;
            dgvObjects.MouseDown += dgvObjects_MouseDown;
            contextMenuStripType.Closed += contextMenuStripType_Closed;
            // The hover helper is attached to the grid and is not kept in a field.
            DataGridViewHover hover = new DataGridViewHover(dgvObjects);
            hover.Attach();
            // The filter gets the grid and the IsContextMenuOpen check. It is registered
            // application-wide, which is why it is kept in _mouseDownFilter for removal.
            _mouseDownFilter = new GlobalMouseDownFilter(dgvObjects, IsContextMenuOpen);
            Application.AddMessageFilter(_mouseDownFilter);
        }

        /// <summary>
        /// Refreshes the values.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void RefreshValues(string propertyName, object value)
        {
            // Rows are matched by value name only. In the descendant view several rows from
            // different nodes can share a name, and each of them gets the value.
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                var data = (NodeValueData)row.Tag;
                if (propertyName == data.Name)
                {
                    // Without this detach, writing the cell would raise
                    // dgvObjects_CellValueChanged and send the same value back to the host through
                    // SetValueAsync.
                    dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
                    try
                    {
                        // The index comes from the column object rather than a constant, so it
                        // follows the designer order (Value is the seventh column, index 6).
                        row.Cells[dgvObjects.Columns.IndexOf(Value)].Value = value;
                        // If the user is editing this very cell, the open editor must show the new
                        // value too, or ending the edit would restore the old one.
                        ShowInEditor(row.Cells[dgvObjects.Columns.IndexOf(Value)]);

                        // For enum values the unit text is built from Descriptions, so
                        // descriptions and unit are read again from the host and the Unit cell is
                        // rewritten.
                        if (data.Value is BOSEnum)
                        {
                            // Refresh text with descriptions
                            var nv = data.Host?.GetValueData(data.Name);
                            if (nv != null)
                            {
                                data.Descriptions = nv.Descriptions;
                                data.Unit = nv.Unit;
                                ((DataGridViewTextBoxCell)row.Cells[dgvObjects.Columns.IndexOf(Unit)]).Value = data.UnitDescription;
                            }
                        }
                    }
                    catch (Exception _)
                    {
                    }
                    finally
                    {
                        // Reattached in finally so later user edits still reach the host even if a
                        // step above throws.
                        dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the node values for the specified host. When all is true, shows descendant node values; otherwise shows only the node's own values.
        /// Optional filterString applies a general filter across: path, name, template, unit, type and value.
        /// </summary>
        /// <param name="host">The hosting node.</param>
        /// <param name="all">Gets or sets a value indicating whether all values should be shown.</param>
        /// <param name="filterString">Optional search string to filter rows.</param>
        public void ShowNodeValues(NodeHost host, bool all, string filterString = null)
        {
            // The whole fill runs with both grid handlers detached; finally reattaches them and
            // sets the help text once, after loading.
            try
            {
                dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
                dgvObjects.SelectionChanged -= dgvObjects_SelectionChanged;
                // Rows are cleared here, whereas ShowCustomValues appends to the rows already
                // shown.
                dgvObjects.Rows.Clear();
                // _filter is true in the single-node view; it later decides whether the Path
                // column is shown.
                _filter = !all;
                Host = host;

                if (all)
                {
                    // A null filter, from an empty or whitespace string, lists every descendant
                    // value that has value data.
                    BOSCommon.Log.Filters.SearchFilter filter = null;
                    if (!string.IsNullOrWhiteSpace(filterString))
                    {
                        filter = new BOSCommon.Log.Filters.SearchFilter();
                        filter.SetSearchCriteria(filterString, new List<string> { "path", "name", "template", "unit", "type", "value" });
                    }

                    // Each entry gives a descendant's Path and its Values. The node is resolved by
                    // path, and vd is the value data from that node's object; values without data
                    // get no row.
                    var list = host.GetDescendantsWithValuesList();
                    foreach (var s in list)
                    {
                        foreach (var v in s.Values)
                        {
                            var valueHost = host.Config.Configuration.GetNode(s.Path, true);
                            var vd = valueHost.NodeObject?.GetValueData(v.Name);
                            // The search runs on vd's own fields before they are overwritten from
                            // the list entry v below. Matching therefore uses the node's current
                            // data, while the row shows the entry's value, template, unit and
                            // image.
                            if (vd !=null)
                            {
                                // Filter if filter is set
                                if (filter != null)
                                {
                                    // Add columns to filter
                                    var colFilter = new List<BOSCommon.Log.Common.SearchFilterColumnDetails>()
                                    {
                                        new ("path", vd.Host.Path),
                                        new ("name",vd.DisplayName),
                                        new ("template", vd.Template),
                                        new ("unit", vd.UnitDescription),
                                    };

                                    // The declared type name is preferred, with the runtime type
                                    // as fallback. When both are missing, no "type" column is
                                    // offered, so a type search cannot match this value.
                                    if (vd.ValueType != null)
                                        colFilter.Add(new ("type", vd.ValueType.Name));
                                    else if (vd.Value != null)
                                        colFilter.Add(new("type", vd.Value.GetType().Name));

                                    // A null value adds no "value" column to the search.
                                    var strValue = vd.Value?.ToString();
                                    if (strValue != null)
                                        colFilter.Add(new("value", strValue));

                                    // Values rejected by the search get no row.
                                    if (!filter.FilterMatch(colFilter))
                                    {
                                        // No match, skip this value
                                        continue;
                                    }
                                }

                                // Set value properties from source value
                                vd.Value = v.Value;
                                // Template, unit and image are taken from the descendant list
                                // entry, so the row shows these rather than the node's own
                                // settings.
                                vd.Template = v.Template;
                                vd.Unit = v.Unit;
                                vd.Image = v.Image;
                                v.Host = valueHost;
                                // AddRows can still drop the value through its attribute filter.
                                AddRows(vd);
                            }
                        }
                    }
                }
                else
                {
                    // Each value gets this node as its host, so AddRows can show its path and
                    // MatchesFilter can read the node's settings.
                    var list = host.GetNodeValues();
                    foreach (var s in list)
                        foreach (var v in s.Values)
                        {
                            v.Host = host;
                            AddRows(v);
                        }
                }

                // Set default sort
                dgvObjects.AutoGenerateColumns = false;
                // Default sort is Path ascending. _sortState is reset to that single entry so the
                // glyphs match and a later Shift-click adds to Path.
                dgvObjects.Sort(Path, ListSortDirection.Ascending);
                _sortState.Clear();
                _sortState.Add(new SortDescriptor(Path.Name, ListSortDirection.Ascending));
                _sortState.UpdateSortGlyphs(dgvObjects);

                // In the single-node view every row shares one path, so the Path column is hidden
                // and Name fills the space.
                if (_filter)
                {
                    // Hide Path column
                    Path.Visible = false;
                    NameValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                else
                    Path.Visible = true;

                // No cell starts selected, so the help panel falls back to the first row after
                // sorting.
                ClearGridSelection();
            }
            finally
            {
                dgvObjects.SelectionChanged += dgvObjects_SelectionChanged;
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                UpdateHelpTextForCurrentOrDefault();
            }
        }

        /// <summary>
        /// Shows the custom values.
        /// </summary>
        /// <param name="host">The hosting node.</param>
        /// <param name="customValues">The custom values.</param>
        public void ShowCustomValues(NodeHost host, List<NodeValueData> customValues)
        {
            // Rows are appended without clearing, and only values with a non-null template are
            // shown. Sort order and Path visibility are left as they are.
            try
            {
                dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
                dgvObjects.SelectionChanged -= dgvObjects_SelectionChanged;
                Host = host;

                foreach (var v in customValues)
                {
                    if (v.Template != null)
                        AddRows(v);
                }
                ClearGridSelection();
            }
            finally
            {
                dgvObjects.SelectionChanged += dgvObjects_SelectionChanged;
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                UpdateHelpTextForCurrentOrDefault();
            }
        }

        /// <summary>
        /// Clears the grid selection.
        /// </summary>
        private void ClearGridSelection()
        {
            // Both steps are wrapped so a failure here does not reach the event handler that
            // called this.
            try
            {
                dgvObjects.ClearSelection();
                dgvObjects.CurrentCell = null;
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Dgv objects selection changed.
        /// </summary>
        private void dgvObjects_SelectionChanged(object sender, System.EventArgs e)
        {
            // Selection changes drive the help panel.
            UpdateHelpTextForCurrentOrDefault();
        }

        /// <summary>
        /// Updates the help text.
        /// </summary>
        private void UpdateHelpTextForCurrentOrDefault()
        {
            // Guards against the labels not existing yet.
            if (helpTitle == null || helpDescription == null)
                return;

            // With no current row, as after ClearGridSelection, the first row's help is shown; an
            // empty grid gives blank text.
            NodeValueData nvData = dgvObjects.CurrentRow?.Tag as NodeValueData;
            if (nvData == null && dgvObjects.Rows.Count > 0)
                nvData = dgvObjects.Rows[0].Tag as NodeValueData;

            string label = "";
            string description = "";

            if (nvData != null)
            {
                var host = nvData.Host;
                var node = host?.NodeObject;
                var type = node?.GetType();
                // The help comes from the NodeValueAttribute on the node object's property with
                // the value's name, found by reflection. For example, a value named "Setpoint"
                // reads the attribute on the node's Setpoint property; with no property or
                // attribute, both texts stay blank.
                var property = type?.GetProperty(nvData.Name);
                var attr = property?.GetCustomAttribute(typeof(NodeValueAttribute)) as NodeValueAttribute;
                if (attr != null)
                {
                    // The attribute's DisplayName wins; when it is blank, the value data's
                    // DisplayName is used.
                    label = string.IsNullOrWhiteSpace(attr.DisplayName) ? nvData.DisplayName : attr.DisplayName;
                    description = attr.Description ?? "";
                }
            }

            // Only update if different to avoid flicker (optional, but helps if selection changes frequently)
            if (helpTitle.Text != label || helpDescription.Text != description)
                SetFormattedHelpText(label, description);
        }

        /// <summary>
        /// Writes the title and description labels exactly as given.
        /// </summary>
        private void SetFormattedHelpText(string display, string description)
        {
            helpTitle.Text = display;
            helpDescription.Text = description;
        }

        /// <summary>
        /// Adds the rows.
        /// </summary>
        private void AddRows(NodeValueData vd)
        {
            // Is rule set
            if (!MatchesFilter(vd))
                return;

            // Every handler casts row.Tag back to NodeValueData, so each row must carry one. Cells
            // must be added in designer column order (Path, Name, Type, Template, Image, Unit,
            // Value) because lookups go by column index.
            var row = new DataGridViewRow();
            row.Tag = vd;

            // Add cell
            // Description
            var nameCell = new DataGridViewTextBoxCell();
            // The first cell shows the owning node's path.
            nameCell.Value = vd.Host.Path;
            row.Cells.Add(nameCell);
            nameCell.ReadOnly = true;

            // Value
            var dnCell = new DataGridViewTextBoxCell();
            dnCell.Value = vd.DisplayName;
            row.Cells.Add(dnCell);
            dnCell.ReadOnly = true;


            // Type
            var typeCell = new DataGridViewTextBoxCell();
            // Nullable types get a trailing "?": int? shows "Int32?" and int shows "Int32". With
            // no type and a null value, the cell stays empty.
            if (vd.ValueType != null)
            {
                var t = Nullable.GetUnderlyingType(vd.ValueType);
                typeCell.Value = (t ?? vd.ValueType).Name + (t != null ? "?" : "");
            }
            else if (vd.Value != null)
                typeCell.Value = vd.Value.GetType().Name;

            row.Cells.Add(typeCell);
            nameCell.ReadOnly = true;


            // Template
            if (vd.Template != null)
            {
                // The sorted template names become the combo box items, with vd.Template selected.
                // A template missing from the list makes the grid raise DataError, which
                // dgvObjects_DataError handles.
                var templateValues = vd.GetTemplateList(Host).OrderBy(x => x).ToList();
                if (templateValues.Count > 0)
                {
                    DataGridViewComboBoxCell cbCell = new DataGridViewComboBoxCell
                    {
                        DataSource = templateValues,
                        Value = vd.Template,
                        FlatStyle = FlatStyle.Flat
                    };
                    row.Cells.Add(cbCell);
                }
                else
                {
                    // With no template, or an empty list, a plain blank text cell is used, so this
                    // row has no drop-down.
                    row.Cells.Add(new DataGridViewTextBoxCell() { Value = null });
                }
            }
            else
                row.Cells.Add(new DataGridViewTextBoxCell() { Value = null });

            DataGridViewImageCell imgCell = new DataGridViewImageCell()
                ;
            // The image path is resolved against the building node and shown as a 20-pixel icon,
            // with the path kept in the cell's Tag for dgvObjects_CellClick. An empty path gets a
            // 1×1 bitmap instead of a null value.
            var p = vd.GetImage();
            if (!string.IsNullOrEmpty(p))
            {
                var tempNode = Host.BuildingNode.GetNode(p);
                // A path that resolves to nothing or to the main node leaves the cell without a
                // value or Tag.
                if (tempNode != null && tempNode != Host.MainNode)
                {
                    var img = tempNode.GetIcon(20);
                    imgCell.Value = img;
                    imgCell.Tag = p;
                }
            }
            else
            {
                imgCell.Value = new Bitmap(1, 1);
            }
            row.Cells.Add(imgCell);

            // Unit
            var unitCell = new DataGridViewTextBoxCell() { Value = vd.UnitDescription };

            row.Cells.Add(unitCell);
            unitCell.ReadOnly = true;

            // Value
            var valueCell = new GenericCell() { Value = vd.Value };
            // The value cell is editable unless the value's attribute marks it read-only.
            row.Cells.Add(valueCell);
            valueCell.ReadOnly = vd.Attribute.ReadOnly;

            // Add row
            dgvObjects.Rows.Add(row);
        }

        /// <summary>
        /// A value's attribute can make it visible only while another setting of the same node has
        /// a given value. For example, with FilterPropertyName "Mode" and FilterPropertyValue 2,
        /// the row appears only while Mode equals 2. Enums compare by integer value, everything
        /// else by ToString text.
        /// </summary>
        private static bool MatchesFilter(NodeValueData valueData)
        {
            var attr = valueData.Attribute;
            if (attr == null)
                // No filter attribute, always match
                return true;

            if (!string.IsNullOrEmpty(attr.FilterPropertyName))
            {
                // The setting is looked up by name among the node's NodeSettings; a missing host
                // or node object yields no setting.
                var settingData = valueData.Host?.NodeObject?.NodeSettings
                    .FirstOrDefault(x => x.Name == attr.FilterPropertyName);

                if (settingData?.Value != null)
                {
                    // Handle enums and simple equality
                    if (settingData.Value is Enum enumValue)
                        return Convert.ToInt32(enumValue) == (int)attr.FilterPropertyValue;
                    else
                        return settingData.Value.ToString() == attr.FilterPropertyValue.ToString();
                }
                // A named filter setting that is missing or null hides the value.
                return false; // No matching setting, filter out
            }

            // No filter defined, always match
            return true;
        }

        /// <summary>
        /// Handle cell editvalue
        /// </summary>
        private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only two columns react: Template sends the chosen template to the host, and Value
            // sends the new value.
            var row = dgvObjects.Rows[e.RowIndex];
            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Template))
            {
                var value = ((string)dgvObjects[e.ColumnIndex, e.RowIndex].Value);
                if (value == null)
                {
                    // A cleared combo gives null. It is stored back as an empty string with the
                    // handler detached, so the write is not processed a second time.
                    value = "";
                    dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
                    try
                    {
                        dgvObjects[e.ColumnIndex, e.RowIndex].Value = value;
                    }
                    catch (Exception _)
                    {
                    }
                    finally
                    {
                        dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                    }
                }
                if (!string.IsNullOrEmpty(value))
                    SetTemplate(row, value);
                else
                    SetTemplate(row, value);
            }

            // The value's own node, vd.Host, receives the change rather than the panel's Host; in
            // the descendant view these differ. The UI thread waits until SetValueAsync completes.
            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Value))
            {
                object val = dgvObjects[e.ColumnIndex, e.RowIndex].Value;
                var vd = (NodeValueData)dgvObjects.Rows[e.RowIndex].Tag;

                // Non-blocking, run in ThreadPool (to detach thread) - but still block here until finished (sync)
                Task.Run(() =>
                {
                    return Host.Config.SetValueAsync(vd.Host, vd.Name, val, CancellationToken.None);
                }).GetAwaiter().GetResult();
            }
        }

        #region events and actions

        /// <summary>
        /// Committing as soon as the cell becomes dirty makes combo choices and checkbox-style
        /// edits raise CellValueChanged right away, not only when the cell loses focus.
        /// </summary>
        private void dgvObjects_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            dgvObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
        } // dgvObjects_CurrentCellDirtyStateChanged

        /// <summary>
        /// The menu is rebuilt on every opening from the current selection. The flag is set first
        /// so IsContextMenuOpen is already true before the strip becomes visible.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            _contextMenuOpening = true;
            e.Cancel = false;

            // Need to clear items
            contextMenuStripType.Items.Clear();

            // Get selected rows
            var rows = GetSelectedRows();
            // With no selected cells, the menu is cancelled and the flag is cleared here, since
            // Closed may not follow a cancelled opening.
            if (rows.Count == 0)
            {
                _contextMenuOpening = false;
                e.Cancel = true;
                return;
            }

            // One row of the selection serves as the reference: its image, template list and data
            // feed the menu items.
            var vd = (NodeValueData)rows.First().Tag;

            // Only enable context menu selected if everything is the same type
            bool multiChange = true;
            // If any selected row's Type differs from the reference, Templates, Unit and Value are
            // disabled, while Image and Reset stay enabled.
            var firstType = vd.Type;
            foreach (var r in rows)
            {
                var rowData = (NodeValueData)r.Tag;
                var type = rowData.Type;
                if (firstType != type)
                    multiChange = false;
            }

            // Add contextmenu
            var tsMenuTemplate = new ToolStripMenuItemSvg() { Text = "Templates" };
            tsMenuTemplate.DropDown = new ScrollableToolStripDropDownMenu();

            contextMenuStripType.Items.Add(tsMenuTemplate);
            var tsMenuImage = new ToolStripMenuItemSvg() { Text = "Image", Tag = vd.Image };
            contextMenuStripType.Items.Add(tsMenuImage);

            if (multiChange)
            {
                // Each template item carries its name in Tag, and Item_Click applies it to every
                // selected row.
                var templateValues = vd.GetTemplateList(Host).OrderBy(x => x).ToList();
                foreach (string t in templateValues)
                {
                    var tsi = tsMenuTemplate.DropDownItems.Add(t);
                    tsi.Tag = t;
                    tsi.Click += Item_Click;
                }
            }
            else
                tsMenuTemplate.Enabled = false;

            // Unit
            var tsMenUnit = new ToolStripMenuItemSvg() { Text = "Unit", Tag = vd, Enabled = multiChange };
            contextMenuStripType.Items.Add(tsMenUnit);

            // Value
            var tsMenValue = new ToolStripMenuItemSvg() { Text = "Value", Tag = vd, Enabled = multiChange };
            contextMenuStripType.Items.Add(tsMenValue);

            var tsSep = new ToolStripSeparator();
            contextMenuStripType.Items.Add(tsSep);

            var tsMenReset = new ToolStripMenuItemSvg() { Text = "Reset", Tag = vd, Enabled = true };
            contextMenuStripType.Items.Add(tsMenReset);
        } // contextMenuStrip_Opening

        /// <summary>
        /// Applies the clicked template to all selected rows, each through SetTemplate, which posts
        /// the setting and refreshes the row.
        /// </summary>
        private void Item_Click(object sender, System.EventArgs e)
        {
            if (((ToolStripItem)sender).Tag is string value)
            {
                foreach (var r in GetSelectedRows())
                {
                    if (!string.IsNullOrEmpty(value))
                        SetTemplate(r, value);
                    else
                        SetTemplate(r, value);
                }
            }
        }

        /// <summary>
        /// Items are dispatched by their Text, so captions and these strings must stay identical.
        /// Clicking the Templates item itself does nothing here, because its children use
        /// Item_Click.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Check selected
            var ti = e.ClickedItem;

            // Image
            if (ti.Text == "Image")
            {
                // The reference row's image path, if it is a string, seeds the image editor;
                // otherwise an empty reference is passed.
                if (ti.Tag is string val)
                    SetImage(new ImageReference(val));
                else
                    SetImage(new());
            }

            if (ti.Text == "Unit")
            {
                var rows = GetSelectedRows();
                // One selected row opens the units dialog, and EditValue copies the result to all
                // selected rows.
                EditValue(rows.First());
            }

            if (ti.Text == "Value")
            {
                SetValue((NodeValueData)ti.Tag);
            }

            if (ti.Text == "Reset")
            {
                ResetValue();
            }
        }

        /// <summary>
        /// Sets the template.
        /// </summary>
        private void SetTemplate(DataGridViewRow row, string newTemplate)
        {
            // Writes the "Template" setting on the row's own node, reloads the row's data, then
            // shows the name in the combo with the handler detached, so no second CellValueChanged
            // follows.
            var d = (NodeValueData)row.Tag;
            d.Host.SetValueSetting(d.Name, "Template", newTemplate);
            UpdateValueData(row);
            UpdateTemplates(row, newTemplate);
        }

        /// <summary>
        /// Sets the template of the value with the given name.
        /// </summary>
        public void SetTemplate(string valueName, string newTemplate)
        {
            // Only the first row whose value name matches is changed; when no row matches, nothing
            // happens.
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                if (row.Tag is NodeValueData data && data.Name == valueName)
                {
                    data.Host.SetValueSetting(data.Name, "Template", newTemplate);
                    UpdateValueData(row);
                    UpdateTemplates(row, newTemplate);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the image.
        /// </summary>
        private void SetImage(ImageReference ir)
        {
            // Modal image picker seeded with ir. Only OK with a selected item changes anything:
            // each selected row's "Image" setting becomes the item's ObjectName.
            var editor = new ImagesEditor();
            editor.ShowData(Host.Config, ir);
            editor.ShowDialog();

            if (editor.DialogResult == DialogResult.OK)
            {
                if (editor.SelectedItem != null)
                    foreach (DataGridViewRow row in GetSelectedRows())
                    {
                        var vd = (NodeValueData)row.Tag;
                        vd.Host.SetValueSetting(vd.Name, "Image", editor.SelectedItem.ObjectName);
                        UpdateValueData(row);
                    }
            }
        }

        /// <summary>
        /// Updates the value data.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        private NodeValueData UpdateValueData(DataGridViewRow row)
        {
            // Reloads the stored data and copies it field by field into the same NodeValueData
            // object, so the row's Tag keeps its identity, then refreshes the Image and Unit
            // cells. The Value and Template cells are not rewritten here.
            var vd = (NodeValueData)row.Tag;
            var stored = vd.Host.GetValueData(vd.Name);

            vd.Value = stored.Value;
            vd.Template = stored.Template;
            vd.Image = stored.Image;
            vd.TextTrue = stored.TextTrue;
            vd.TextFalse = stored.TextFalse;
            vd.Unit = stored.Unit;
            vd.DecimalPlaces = stored.DecimalPlaces;
            vd.Descriptions = stored.Descriptions;
            vd.MinValue = stored.MinValue;
            vd.MaxValue = stored.MaxValue;

            var ip = (DataGridViewImageCell)row.Cells[dgvObjects.Columns.IndexOf(Image)];
            // The image is resolved against the main node; an empty or unresolved path gives a 1×1
            // bitmap.
            var img = Host.MainNode.GetNode(vd.GetImage())?.GetIcon(20) ?? new Bitmap(1, 1);
            ip.Value = img;

            var cell = (DataGridViewTextBoxCell)row.Cells[dgvObjects.Columns.IndexOf(Unit)];
            cell.Value = vd.UnitDescription;
            return vd;
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="ir">The ir.</param>
        private void EditValue(DataGridViewRow ir)
        {
            var editor = new ValueDataEditor();
            editor.ShowData((NodeValueData)ir.Tag);
            editor.ShowDialog();

            // This runs after the dialog closes, whatever its result. The units of this row, as the
            // dialog left them in its data, are then copied to every selected row.
            var vd = (NodeValueData)ir.Tag;

            foreach (DataGridViewRow row in GetSelectedRows())
            {
                var rowData = (NodeValueData)row.Tag;
                // Each row keeps its own node path and value name but receives the reference row's
                // unit fields. For example, three selected rows all get the reference row's Unit
                // and DecimalPlaces.
                var unitsParams = new BOSCommon.Services.Params.SetValueUnitsParams()
                {
                    objectName = rowData.Host.Path,
                    valueName = rowData.Name,
                    Descriptions = vd.Descriptions,
                    DecimalPlaces = vd.DecimalPlaces,
                    MaxValue = vd.MaxValue,
                    MinValue = vd.MinValue,
                    TextFalse = vd.TextFalse,
                    TextTrue = vd.TextTrue,
                    Unit = vd.Unit
                };

                // After the host stores the units, the row is reloaded, so it shows what the host
                // actually kept.
                rowData.Host.SetValueUnits(rowData.Name, unitsParams);
                UpdateValueData(row);
            }
        }

        /// <summary>
        /// Updates the templates.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="name">The name.</param>
        private void UpdateTemplates(DataGridViewRow row, string name)
        {
            // Only combo cells are updated; rows with a plain template cell keep it blank. The
            // handler is detached so the write does not call SetTemplate again.
            try
            {
                dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
                var columnIndex = dgvObjects.Columns.IndexOf(Template);
                var editcell = row.Cells[columnIndex] as DataGridViewComboBoxCell;
                if (editcell != null)
                    editcell.Value = name;
            }
            finally
            {
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
            }
        }

        #endregion events and actions

        #region events dgvObjects

        /// <summary>
        /// Clears this instance.
        /// </summary>
        /// <returns></returns>
        public void Clear()
        {
            // Removes the rows only; Host, sort state and help text stay as they were.
            dgvObjects.Rows.Clear();
        }

        /// <summary>
        /// Set focus
        /// </summary>
        public void SetFocus()
        {
            // Moves focus to the grid.
            dgvObjects.Select();
        }

        /// <summary>
        /// Dgvs the objects cell click.
        /// </summary>
        private void dgvObjects_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row index -1) are left to ColumnHeaderMouseClick.
            if (e.RowIndex == -1) return;

            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Image))
            {
                // The Tag holds the path set in AddRows; a row without an image passes null.
                string value = (string)dgvObjects.Rows[e.RowIndex].Cells[dgvObjects.Columns.IndexOf(Image)].Tag;
                SetImage(new ImageReference(value));
            }

            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Unit))
            {
                // Unit cells are read-only, so clicking them is how units are edited.
                EditValue(dgvObjects.Rows[e.RowIndex]);
            }
        }

        private void dgvObjects_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks on cells return at once. Only empty area and header clicks end the edit and
            // clear the selection, which also happens before a header click sorts.
            var hit = dgvObjects.HitTest(e.X, e.Y);
            // Check if its non data clicked (empty area)
            if (hit.Type != DataGridViewHitTestType.None
                && hit.Type != DataGridViewHitTestType.ColumnHeader
                && hit.Type != DataGridViewHitTestType.RowHeader
                && hit.Type != DataGridViewHitTestType.TopLeftHeader)
                return;

            try
            {
                if (dgvObjects.IsCurrentCellInEditMode)
                    dgvObjects.EndEdit();
                dgvObjects.ClearSelection();
                dgvObjects.CurrentCell = null;
            }
            catch
            {
                // ignore
            }
        }

        private void dgvObjects_Enter(object sender, System.EventArgs e)
        {
            // A mouse click keeps the clicked cell; keyboard entry clears the selection after the
            // focus change, posted with BeginInvoke.
            if (IsMouseActivatingGrid()) return;
            this.BeginInvoke((System.Windows.Forms.MethodInvoker)ClearGridSelection);
        }

        private bool IsMouseActivatingGrid()
        {
            // True while the left button is down and the pointer is inside the grid's client area,
            // in screen coordinates.
            return (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left
                   && dgvObjects.RectangleToScreen(dgvObjects.ClientRectangle).Contains(System.Windows.Forms.Control.MousePosition);
        }

        private void dgvObjects_Leave(object sender, System.EventArgs e)
        {
            // While the context menu is open, the selection its items act on is kept.
            if (IsContextMenuOpen()) return;

            try
            {
                // EndEdit commits a pending edit, which can raise CellValueChanged and send the
                // value to the host before the selection is cleared.
                dgvObjects.EndEdit();
                dgvObjects.ClearSelection();
                dgvObjects.CurrentCell = null;
            }
            catch
            {
                // ignore
            }
        }

        private void dgvObjects_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // The grid reuses editing controls, so the DropDown handler is removed before
                // being added, which keeps it attached once.
                if ((dgvObjects.CurrentCell.OwningColumn == Template))
                {
                    if (e.Control is ComboBox combo)
                    {
                        combo.DropDown -= Template_ComboDropDown;
                        combo.DropDown += Template_ComboDropDown;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ensures the template combobox dropdown list is wide enough to show all items without needing horizontal scroll.
        /// </summary>
        private void Template_ComboDropDown(object sender, System.EventArgs e)
        {
            try
            {
                // The list width is the widest item text plus scroll bar, two borders and 8
                // pixels, and never less than the combo. For example, text 150 with scroll bar 17
                // and border 1 gives 150+17+2+8 = 177.
                var combo = (ComboBox)sender;
                int maxWidth = 0;
                foreach (var item in combo.Items)
                {
                    string text = combo.GetItemText(item);
                    if (string.IsNullOrEmpty(text)) continue;
                    int w = TextRenderer.MeasureText(text, combo.Font).Width;
                    if (w > maxWidth) maxWidth = w;
                }
                int scrollBarWidth = SystemInformation.VerticalScrollBarWidth + SystemInformation.BorderSize.Width * 2 + 8;
                int desired = Math.Max(combo.Width, maxWidth + scrollBarWidth);
                SendMessage(combo.Handle, CB_SETDROPPEDWIDTH, (IntPtr)desired, IntPtr.Zero);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        #endregion events dgvObjects

        // Context menu open guard helpers
        private bool _contextMenuOpening = false;
        /// <summary>
        /// Clears the flag that Opening set.
        /// </summary>
        private void contextMenuStripType_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _contextMenuOpening = false;
        }
        /// <summary>
        /// True from the start of Opening until Closed, or while the strip is visible; Leave uses
        /// it and so does the mouse-down filter.
        /// </summary>
        private bool IsContextMenuOpen()
        {
            return _contextMenuOpening || contextMenuStripType.Visible;
        }

        /// <summary>
        /// Win32 combo box message that sets the minimum drop-down list width in pixels.
        /// </summary>
        private const int CB_SETDROPPEDWIDTH = 0x0160;
        /// <summary>
        /// Kept so OnHandleDestroyed can unregister the filter.
        /// </summary>
        private GlobalMouseDownFilter _mouseDownFilter;

        private void dgvObjects_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling the event keeps the grid's default error dialog from appearing, for example
            // for a template value missing from its combo list.
            e.Cancel = true;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        private void SetValue(NodeValueData sv)
        {
            // The dialog is seeded with the reference row's value. On OK the value goes into every
            // selected row's Value cell; the handler is attached, so each write raises
            // CellValueChanged and reaches that row's node.
            var SVF = new SetValueForm();
            SVF.ShowValue(sv.Value);
            SVF.ShowDialog();

            if (SVF.DialogResult == DialogResult.OK)
            {
                foreach (DataGridViewRow row in GetSelectedRows())
                {
                    row.Cells[dgvObjects.Columns.IndexOf(Value)].Value = SVF.Value;
                    ShowInEditor(row.Cells[dgvObjects.Columns.IndexOf(Value)]);
                }
            }
        }

        /// <summary>
        /// A value written to the cell being edited (a value cell is edited once clicked) goes to its editor too: when the
        /// editing ends (another node clicked) the grid takes the editor's value into the cell, and an editor still showing
        /// the old value sent that back to the node.
        /// </summary>
        private void ShowInEditor(DataGridViewCell cell)
        {
            // Only the current cell in edit mode has a live editor to update.
            if (dgvObjects.IsCurrentCellInEditMode && cell == dgvObjects.CurrentCell && dgvObjects.EditingControl is IDataGridViewEditingControl editor)
                editor.EditingControlFormattedValue = cell.Value;
        }

        /// <summary>
        /// Resets the value.
        /// </summary>
        private void ResetValue()
        {
            foreach (DataGridViewRow row in GetSelectedRows())
            {
                var sv = (NodeValueData)row.Tag;

                // Sends a "Reset" setting for each selected value, reloads it, and shows the
                // reloaded TemplatePath in its combo.
                sv.Host.SetValueSetting(sv.Name, "Reset", true);
                var updatedValue = UpdateValueData(row);
                UpdateTemplates(row, updatedValue.TemplatePath);
            }
        }

        /// <summary>
        /// Gets the selected rows.
        /// </summary>
        private System.Collections.Generic.HashSet<DataGridViewRow> GetSelectedRows()
        {
            // A HashSet keeps each row once: two selected cells in row 3 and one in row 5 give two
            // rows.
            var rows = new System.Collections.Generic.HashSet<DataGridViewRow>();

            foreach (DataGridViewCell cell in dgvObjects.SelectedCells)
            {
                rows.Add(dgvObjects.Rows[cell.RowIndex]);
            }

            return rows;
        }

        /// <summary>
        /// Support sorting for types.
        /// </summary>
        private void dgvObjects_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // A null value on either side is left to the grid's default comparison.
            if (e.CellValue1 == null || e.CellValue2 == null)
                return;

            // Skip sorting for numbers and strings
            if (e.CellValue1.GetType() == e.CellValue2.GetType())
                return;

            // Only values of different types reach here, and they compare as text. For example,
            // Int32 10 and String "9" give "10" before "9".
            e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
            e.Handled = true;
        }

        // Implement multi-column sorting on header click with Shift for adding secondary columns
        private void dgvObjects_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var column = dgvObjects.Columns[e.ColumnIndex];
            // Unit is set NotSortable in the designer, so clicking its header does nothing.
            if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
                return;

            // With Shift held, the multi flag is passed to UpdateSortState, then the sort and the
            // header glyphs are applied.
            bool multi = (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            _sortState.UpdateSortState(column.Name, multi);
            _sortState.ApplySorting(dgvObjects);
            _sortState.UpdateSortGlyphs(dgvObjects);
        }

        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            if (_mouseDownFilter != null)
            {
                // The filter was registered application-wide in the constructor, so it is removed
                // here together with the grid's handle.
                Application.RemoveMessageFilter(_mouseDownFilter);
                _mouseDownFilter = null;
            }
            base.OnHandleDestroyed(e);
        }
        #endregion Methods
    }
}
