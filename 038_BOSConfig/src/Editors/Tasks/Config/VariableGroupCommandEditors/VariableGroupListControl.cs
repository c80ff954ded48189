/*
 * A Windows Forms editor that shows the values of a variable group's "GroupParameters" setting in
 * a grid and lets the user add, edit, delete, copy, paste, reorder, enable, disable and sync them.
 * LoadControl stores the node host and calls RefreshList, which reads the setting and rebuilds one
 * row per value, with each row's Tag holding its VariableGroupValue. Each edit changes
 * _groupParameters.Values directly, brackets the change with OnBeforeNodeEdited and
 * OnAfterNodeEdited, rebuilds the grid, then reselects the affected values by object. Copy and
 * paste pass cloned value lists through the clipboard under the "VariableGroupTaskList" format.
 */
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using BOSCommon.Object.Namespace;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.General.Config.Forms;
using RenriLia.Tasks.Common.VariableGroup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#nullable disable

namespace BOSConfig.Editors.Tasks.Config.VariableGroupCommandEditors
{
    public partial class VariableGroupListControl : ConfigControlBase
    {
        /// <summary>
        /// Node being edited; LoadControl must set it before RefreshList, which reads the setting
        /// from it.
        /// </summary>
        private NodeHost _host;
        /// <summary>
        /// Replaced on every RefreshList, so each handler works on the list most recently read from
        /// the host.
        /// </summary>
        private VariableGroupParameters _groupParameters;
        /// <summary>
        /// Type passed to the multiple-add form and, as a string, to the add and edit dialogs.
        /// </summary>
        private readonly Type _type;
        /// <summary>
        /// Static, so a size remembered from one multiple-add dialog is reused by every instance of
        /// this control.
        /// </summary>
        private static Size? _multipleAddFormSize;

        /// <summary>
        /// Returns the Tag of the last entry in SelectedRows, or null when no row is selected;
        /// OnEdit and double-click act on this single value.
        /// </summary>
        public VariableGroupValue SelectedObject
        {
            get
            {
                return dgvObjects.SelectedRows.Count > 0 ? dgvObjects.SelectedRows[dgvObjects.SelectedRows.Count - 1].Tag as VariableGroupValue : null;
            }
        }

        public List<VariableGroupValue> SelectedObjects
        {
            get
            {
                // Selection is gathered from cells rather than rows, reversed, then reduced to one
                // entry per value, so a row with several selected cells counts once.
                return dgvObjects.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow).Reverse().Cast<DataGridViewRow>().Select(row => (VariableGroupValue)row.Tag).Distinct().ToList();
            }
        }

        public int[] SelectedList
        {
            get
            {
                // Positions in the parameter list, sorted ascending; the move handlers rely on
                // this order.
                return SelectedObjects.ToList().Select(x => _groupParameters.Values.IndexOf(x)).OrderBy(x => x).ToArray();
            }
        }

        private string TypeAsString
        {
            get
            {
                return Reflector.GetTypeString(_type);
            }
        }

        public int SelectedIndex
        {
            get
            {
                // Highest selected row index, or -1 when nothing is selected; with rows 1 and 4
                // selected it returns 4.
                return dgvObjects.SelectedRows.Count > 0 ? dgvObjects.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index) : -1;
            }
        }

        /// <summary>
        /// Pushes the whole parameter object back to the host; every mutating path calls this after
        /// changing Values.
        /// </summary>
        public override void OnAfterNodeEdited()
        {
            Host.CallFunction("SetSettingsConfig", _groupParameters);
        }

        public override bool Docked
        {
            get
            {
                return true;
            }
        }

        public VariableGroupListControl(Type type)
        {
            _type = type;
            InitializeComponent();
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            // The base call runs first so that Host, Config and MainNode are available to
            // RefreshList and AddRows.
            base.LoadControl(configuration, selectedObject, value);

            _host = selectedObject;

            Enabled = true;

            RefreshList();

            dgvObjects.ClearSelection();

            // A new hover helper is attached on every load.
            DataGridViewHover dataGridViewHover = new DataGridViewHover(dgvObjects);
            dataGridViewHover.Attach();
        }

        public void RefreshList()
        {
            _groupParameters = (VariableGroupParameters)(_host.GetSetting("GroupParameters"));

            // Detached while rows are filled so that building cells does not write Enabled back
            // into the values or trigger host updates.
            dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;

            dgvObjects.Rows.Clear();
            foreach (VariableGroupValue vd in _groupParameters.Values)
            {
                // A value whose row fails to build is skipped, so the grid can hold fewer rows
                // than Values.
                try
                {
                    AddRows(vd);
                }
                catch (Exception)
                {
                }
            }

            EnableButtonsAndContextMenuStripItems();

            // Reattached only after all rows exist, so later checkbox edits by the user reach the
            // handler.
            dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
            dgvObjects.ClearSelection();
        }

        /// <summary>
        /// Cells are added in the column order Selected, Image, DisplayName, Template, Unit; a
        /// change to that order must match the designer columns.
        /// </summary>
        private void AddRows(VariableGroupValue vd)
        {
            DataGridViewRow row = new DataGridViewRow();
            row.Tag = vd;

            DataGridViewCheckBoxCell cb = new DataGridViewCheckBoxCell();
            cb.Value = vd.Enabled;

            row.Cells.Add(cb);
            DataGridViewImageCell image = new DataGridViewImageCell();

            string t = vd.GetImage();
            if (!string.IsNullOrEmpty(t))
            {
                // When the image path names no node, or resolves to the main node, the cell keeps
                // no value.
                NodeHost nodeHostImage = Host.MainNode.GetNode(t, true);
                if (nodeHostImage != null && nodeHostImage != Host.MainNode)
                {
                    Image ri = nodeHostImage.GetIcon(20);

                    image.Value = ri;
                }
            }
            else
            {
                // An empty image path gets a 1x1 bitmap as its placeholder.
                image.Value = new Bitmap(1, 1);
            }

            row.Cells.Add(image);
            // The reference is appended in parentheses after the display name.
            DataGridViewTextBoxCell display = new DataGridViewTextBoxCell { Value = $"{vd.DisplayName} ({vd.Reference})" };
            row.Cells.Add(display);
            DataGridViewTextBoxCell template = new DataGridViewTextBoxCell();
            if ((vd.ValueTemplate != null))
            {
                template.Value = vd.ValueTemplate;
            }
            row.Cells.Add(template);

            DataGridViewTextBoxCell unit = new DataGridViewTextBoxCell { Value = !string.IsNullOrEmpty(vd.Unit) ? vd.Unit : "" };
            row.Cells.Add(unit);
            unit.ReadOnly = true;

            dgvObjects.Rows.Add(row);
            // The colour is applied after the row joins the grid; values whose reference reports
            // an error are shown in light coral.
            if (vd.Reference.Error)
            {
                row.DefaultCellStyle.BackColor = Color.LightCoral;
            }
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            // Selection-dependent actions are enabled whenever at least one value is selected.
            toolStripButtonDelete.Enabled = toolStripButtonCopy.Enabled = toolStripButtonCut.Enabled = ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCut.Enabled = SelectedObjects.Count != 0;
            toolStripButtonEdit.Enabled = ToolStripMenuItemSvgEdit.Enabled = SelectedObjects.Count != 0;

            IDataObject classCopy = Clipboard.GetDataObject();
            // Paste is offered only when the clipboard holds the format OnCopy writes.
            if (classCopy != null && classCopy.GetDataPresent("VariableGroupTaskList"))
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
            }
        }

        /// <summary>
        /// Accepted values are inserted one after another below the highest selected row. The grid
        /// is not refreshed inside the loop, so SelectedIndex stays fixed; i grows only on
        /// insertion. With SelectedIndex 3 and the second of three values rejected, the others land
        /// at 4 and 5.
        /// </summary>
        private void AddCommands(List<VariableGroupValue> commands)
        {
            int i = 1;
            foreach (VariableGroupValue command in commands)
            {
                if (CheckIfCanBeAdded(command, null))
                {
                    if (dgvObjects.SelectedRows.Count > 0)
                    {
                        _groupParameters.Values.Insert(SelectedIndex + i++, command);
                    }
                    else
                    {
                        _groupParameters.Values.Add(command);
                    }
                }
            }

            OnAfterNodeEdited();
            RefreshList();

            // Reselects by object, so rejected values that are not in the list are simply not
            // matched.
            SelectItems(commands);
        }

        /// <summary>
        /// Inserts just below the highest selected row, or appends when nothing is selected; the
        /// host is updated only when the value is accepted.
        /// </summary>
        private void AddCommand(VariableGroupValue command)
        {
            if (CheckIfCanBeAdded(command, null))
            {
                if (dgvObjects.SelectedRows.Count > 0)
                {
                    _groupParameters.Values.Insert(SelectedIndex + 1, command);
                }
                else
                {
                    _groupParameters.Values.Add(command);
                }

                OnAfterNodeEdited();
                RefreshList();

                SelectItem(command);
            }
        }

        /// <summary>
        /// Rejects a value whose object and property names both match an existing entry, showing a
        /// warning at the first match. editedCommand, when given, is excluded from the comparison
        /// so a value does not collide with itself.
        /// </summary>
        private bool CheckIfCanBeAdded(VariableGroupValue command, VariableGroupValue editedCommand)
        {
            foreach (VariableGroupValue item in _groupParameters.Values)
            {
                if (editedCommand == null || !Equals(editedCommand, item))
                {
                    if (item.Reference.ObjectName == command.Reference.ObjectName && item.Reference.PropertyName == command.Reference.PropertyName)
                    {
                        _ = MessageBox.Show(this, $"Property {item.Reference.ObjectName}.{item.Reference.PropertyName} already exists.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }

            return true;
        }

        private void OnAdd(object sender, EventArgs e)
        {
            // The same object handed to the dialog is the one added on OK.
            VariableGroupAddForm d = new VariableGroupAddForm(new List<string> { TypeAsString }, _host, false);

            var item = new VariableGroupValue();
            // The new value is initialized against this node before the dialog sees it.
            item.Init(_host, null);

            d.Edit(item, Config, Host.MainNode);
            _ = d.ShowDialog(ParentForm);
            if (d.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();

                AddCommand(item);
            }
        }

        private void OnEdit(object sender, EventArgs e)
        {
            // The final argument is true here and false in the add paths.
            VariableGroupAddForm d = new VariableGroupAddForm(new List<string> { TypeAsString }, _host, true);
            // The list keeps this same object, so no replacement step is needed after the dialog
            // closes.
            var item = SelectedObject;
            d.Edit(item, Config, Host.MainNode);
            _ = d.ShowDialog(ParentForm);
            if (d.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();

                OnAfterNodeEdited();
                RefreshList();

                SelectItem(item);
            }
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if (SelectedObjects.Count > 0)
            {
                OnBeforeNodeEdited();
                foreach (VariableGroupValue item in SelectedObjects)
                {
                    _ = _groupParameters.Values.Remove(item);
                }
                // Computed before RefreshList, while the grid still shows the old selection. With
                // rows 2, 3 and 4 selected, next is 4 - 3 + 1 = 2, the row that followed the
                // deleted block.
                int next = SelectedIndex - SelectedObjects.Count + 1;
                OnAfterNodeEdited();
                RefreshList();


                // When next is out of range, the last remaining row is selected instead; an empty
                // list leaves nothing selected.
                if (dgvObjects.Rows.Count > 0)
                {
                    if (next >= 0 && dgvObjects.Rows.Count > next)
                    {
                        dgvObjects.Rows[next].Selected = true;
                    }
                    else
                    {
                        dgvObjects.Rows[dgvObjects.Rows.Count - 1].Selected = true;
                    }
                }
            }
        }

        private void OnCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject classCopy = new DataObject();
                List<VariableGroupValue> list = new List<VariableGroupValue>();
                foreach (VariableGroupValue item in SelectedObjects)
                {
                    // Clones are stored so that later edits in this grid do not change what sits
                    // on the clipboard.
                    VariableGroupValue cloned = (VariableGroupValue)item.Clone();

                    list.Add(cloned);
                }

                // Written with autoConvert false under the format that
                // EnableButtonsAndContextMenuStripItems and OnPaste check.
                classCopy.SetData("VariableGroupTaskList", false, list);
                Clipboard.SetDataObject(classCopy);
                // Run after writing so that Paste becomes available at once.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception exp)
            {
                _ = MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + exp.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnPaste(object sender, EventArgs e)
        {
            try
            {
                IDataObject classCopy = Clipboard.GetDataObject();
                if (classCopy != null)
                {
                    if (classCopy.GetDataPresent("VariableGroupTaskList"))
                    {
                        // Pasted values go through the same duplicate check as new ones, so
                        // pasting into the list they were copied from warns for each match.
                        List<VariableGroupValue> commands = (List<VariableGroupValue>)classCopy.GetData("VariableGroupTaskList");

                        OnBeforeNodeEdited();

                        AddCommands(commands);
                    }
                }
            }
            catch (Exception exp)
            {
                _ = MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + exp.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Delete runs after copy even if the copy step showed an error, since OnCopy catches its
        /// own exceptions.
        /// </summary>
        private void OnCut(object sender, EventArgs e)
        {
            OnCopy(sender, e);
            OnDelete(sender, e);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Copy is offered for any dragged data; the drop handler filters what it accepts.
            e.Effect = DragDropEffects.Copy;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // Only tree node drags are handled, and the node's Tag is cast to NodeHost.
            if (e.Data.GetDataPresent(typeof(TreeNode).FullName, false))
            {
                NodeHost n = (NodeHost)((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag;

                VariableGroupAddForm d = new VariableGroupAddForm(new List<string> { TypeAsString }, _host, false);
                // The reference starts with the dropped node's path as its object name.
                var item = new VariableGroupValue
                {
                    Reference = new ValueReference
                    {
                        ObjectName = n.Path
                    }
                };

                // The dropped node, not the main node, is passed as the dialog's context.
                d.Edit(item, Config, n);
                _ = d.ShowDialog(ParentForm);
                if (d.DialogResult == DialogResult.OK)
                {
                    OnBeforeNodeEdited();

                    AddCommand(item);
                }
            }
        }

        private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header row events carry index -1 and are ignored.
            if (e.RowIndex == -1)
            {
                return;
            }

            DataGridViewRow row = dgvObjects.Rows[e.RowIndex];

            // Only the Enabled checkbox column is written back; the other columns are read-only.
            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Selected))
            {
                OnBeforeNodeEdited();

                ((VariableGroupValue)row.Tag).Enabled = (bool)dgvObjects[e.ColumnIndex, e.RowIndex].Value;

                OnAfterNodeEdited();
            }
        }

        private void dgvObjects_SelectionChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Header double-clicks and empty selection are ignored; otherwise it behaves like the Edit
        /// button.
        /// </summary>
        private void dgvObjects_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || SelectedObject == null)
            {
                return;
            }
            OnEdit(null, null);
        }

        private void enableToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // Detached so that setting each checkbox does not fire a separate host update per row;
            // one Before/After pair covers the batch.
            dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;

            OnBeforeNodeEdited();
            foreach (DataGridViewRow row in dgvObjects.SelectedRows)
            {
                row.Cells[dgvObjects.Columns.IndexOf(Selected)].Value = true;
                ((VariableGroupValue)row.Tag).Enabled = true;
            }
            OnAfterNodeEdited();

            dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
        }

        private void disableToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;

            OnBeforeNodeEdited();
            foreach (DataGridViewRow row in dgvObjects.SelectedRows)
            {
                row.Cells[dgvObjects.Columns.IndexOf(Selected)].Value = false;
                ((VariableGroupValue)row.Tag).Enabled = false;
            }

            OnAfterNodeEdited();

            dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
        }

        /// <summary>
        /// Moves each selected value up one position, working in ascending order so adjacent
        /// selections keep their order: with 2 and 3 selected, 2 moves to 1 and then 3 moves to 2.
        /// </summary>
        private void toolStripButtonUp_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length < 1)
            {
                return;
            }

            List<VariableGroupValue> previus = SelectedObjects.ToList();

            OnBeforeNodeEdited();
            foreach (int index in SelectedList)
            {
                // Because indices ascend, 0 can only come first, so selecting the top value makes
                // the loop move nothing.
                if (index <= 0)
                {
                    break;
                }
                VariableGroupValue val = _groupParameters.Values[index];
                _groupParameters.Values.RemoveAt(index);
                _groupParameters.Values.Insert(index - 1, val);
            }
            OnAfterNodeEdited();
            RefreshList();

            SelectItems(previus);
        }
        /// <summary>
        /// Works in descending order for the same reason Up works in ascending order. If the
        /// highest selected index is already last, the method returns before any move or host
        /// update.
        /// </summary>
        private void toolStripButtonDown_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length < 1)
            {
                return;
            }

            List<VariableGroupValue> previus = SelectedObjects.ToList();

            OnBeforeNodeEdited();
            foreach (int index in SelectedList.Reverse())
            {
                if (index < (_groupParameters.Values.Count - 1))
                {
                    VariableGroupValue val = _groupParameters.Values[index];
                    _groupParameters.Values.RemoveAt(index);
                    _groupParameters.Values.Insert(index + 1, val);
                }
                else
                {
                    return;
                }
            }
            OnAfterNodeEdited();
            RefreshList();

            SelectItems(previus);
        }
        private void SelectItem(VariableGroupValue item)
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                // Compared with the static object Equals, so a value's own Equals override, if it
                // has one, decides the match.
                row.Selected = Equals((VariableGroupValue)row.Tag, item);
            }
        }

        private void SelectItems(List<VariableGroupValue> items)
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                row.Selected = items.Contains((VariableGroupValue)row.Tag);
            }
        }

        private void toolStripButtonAddMultiple_Click(object sender, EventArgs e)
        {
            VariableGroupMultipleAddForm commandEditor = new VariableGroupMultipleAddForm(_type);
            if (_multipleAddFormSize.HasValue)
            {
                commandEditor.Size = _multipleAddFormSize.Value;
            }
            // Stores the dialog's final size for the next time any instance opens it.
            commandEditor.FormClosed += (object s, FormClosedEventArgs args) =>
            {
                _multipleAddFormSize = commandEditor.Size;
            };

            commandEditor.ShowData(Config, _host);
            _ = commandEditor.ShowDialog(ParentForm);
            if (commandEditor.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                AddCommands(commandEditor.SelectedValues);
            }
        }

        /// <summary>
        /// Moves the selected values to the front in their original order. With 2 and 4 selected, 2
        /// goes to 0 and 4 goes to 1; inserting earlier does not shift later indices.
        /// </summary>
        private void toolStripButtonTop_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length < 1)
            {
                return;
            }

            List<VariableGroupValue> previus = SelectedObjects.ToList();

            int topIndex = 0;
            OnBeforeNodeEdited();
            foreach (int index in SelectedList)
            {
                // If index 0 is selected it comes first, so the loop stops before moving anything.
                if (index <= 0)
                {
                    break;
                }
                VariableGroupValue val = _groupParameters.Values[index];
                _groupParameters.Values.RemoveAt(index);
                _groupParameters.Values.Insert(topIndex++, val);
            }
            OnAfterNodeEdited();
            RefreshList();

            SelectItems(previus);
        }

        private void toolStripButtonBottom_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length < 1)
            {
                return;
            }

            List<VariableGroupValue> previus = SelectedObjects.ToList();

            // Starts at the last position and counts down as each value is placed.
            int targetIndex = (_groupParameters.Values.Count - 1);
            OnBeforeNodeEdited();
            // Descending order, with targetIndex counting down, keeps relative order. In six values,
            // selected 1 and 3 end at 4 and 5. Only the first, highest index can already be last,
            // and then the method returns before anything moves.
            foreach (int index in SelectedList.Reverse())
            {
                if (index < (_groupParameters.Values.Count - 1))
                {
                    VariableGroupValue val = _groupParameters.Values[index];
                    _groupParameters.Values.RemoveAt(index);
                    _groupParameters.Values.Insert(targetIndex--, val);
                }
                else
                {
                    return;
                }
            }
            OnAfterNodeEdited();
            RefreshList();

            SelectItems(previus);
        }

        private void toolStripButtonSvg1_Click(object sender, EventArgs e)
        {
            // Lists nodes of this node's own type as possible sync sources.
            ObjectReferenceForm objectReferenceControl = new ObjectReferenceForm(Config, Config.Configuration, null, new List<string> { _host.NodeObject.TypeData.Type });

            _ = objectReferenceControl.ShowDialog();

            if (objectReferenceControl.DialogResult == DialogResult.OK)
            {
                // Choosing the node being edited is rejected before the sync options are shown.
                if (objectReferenceControl.SelectedDeviceName == _host.Path)
                {
                    _ = MessageBox.Show("A node cannot reference itself. Please select a different reference node." +
                        "Please select a different reference node.", "Invalid selection");
                    return;
                }
                SceneCommandEditors.SyncForm sync = new SceneCommandEditors.SyncForm(false);
                sync.ShowDialog();
                if (sync.DialogResult == DialogResult.OK)
                {
                    string nodePath = objectReferenceControl.SelectedDeviceName;
                    NodeHost node = _host.MainNode.GetNode(nodePath, true);

                    // A selected node that is not a VariableGroup results in no change.
                    if (node.NodeObject is VariableGroup variableGroup)
                    {
                        OnBeforeNodeEdited();

                        // The keep flag is true only for the SyncList option.
                        bool keep = sync.SelectedSyncOption == SceneCommandEditors.SceneSyncEnum.SyncList;
                        // Entries are matched on "ObjectName.PropertyName", with "null" standing
                        // in for missing parts, the same pair CheckIfCanBeAdded treats as a
                        // duplicate. The other group's values are passed first and this list's
                        // values second; the return value is discarded.
                        _ = ListHelper.SyncByKey(variableGroup.GroupParameters.Values, _groupParameters.Values, x => $"{x?.Reference?.ObjectName ?? "null"}.{x?.Reference?.PropertyName ?? "null"}", keep);
                        OnAfterNodeEdited();

                        RefreshList();
                    }
                }
            }
        }
    }
}
