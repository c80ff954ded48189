/*
 * A WinForms editor control lists the SceneValue entries from the host node's "Settings" setting
 * in a grid. It lets the user add, edit, delete, copy, cut, paste, reorder, enable, disable, set
 * values and sync them from another scene node. Every change follows the same order:
 * OnBeforeNodeEdited, change _settings.Values, OnAfterNodeEdited to push the object back to the
 * host, RefreshList to rebuild every row, then reselect the affected entries. Each grid row
 * carries its SceneValue in Tag, and grid selection maps back to list entries through that Tag.
 * LoadControl must run first, because _host is set there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.General.Config.Forms;
using BOSCommon.Interfaces;
using RenriLia.Tasks.Common.Scene;
using UICommon.Editors;
using UICommon.Controls;
using BOSCommon.Helpers;
using System.Drawing;

namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors
{
    public class SceneListControl : ConfigControlBase
    {
        /// <summary>
        /// Node being edited; set in LoadControl and used by RefreshList to read settings and by
        /// the add, drop and sync paths.
        /// </summary>
        private NodeHost _host;
        /// <summary>
        /// Re-read from the host on every RefreshList, so after a refresh it is whatever object the
        /// host currently returns for "Settings".
        /// </summary>
        private SceneParameters _settings;
        /// <summary>
        /// True between a mouse press inside the grid and the pointer leaving it; passed to
        /// ScrollParent on each wheel event.
        /// </summary>
        private bool _allowGridScroll;
        /// <summary>
        /// Static, so one size is shared by every instance of this control for as long as the
        /// process runs; null until a multiple-add form has been closed once.
        /// </summary>
        private static Size? _sceneMultipleAddFormSize;

        /// <summary>
        /// Designer-created controls. Each toolbar button and its context-menu twin are wired to
        /// the same Click handler in InitializeComponent.
        /// </summary>
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonDelete;
        private ToolStripButtonSvg toolStripButtonEdit;
        private ToolStripButtonSvg toolStripButtonCopy;
        private ToolStripButtonSvg toolStripButtonPaste;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButtonSvg toolStripButtonCut;
        private ContextMenuStrip contextMenuStripRightClick;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
        private DataGridView dgvObjects;
        private DataGridViewTextBoxColumn ValueName;
        private DataGridViewCheckBoxColumn Selected;
        private DataGridViewImageColumn Image;
        private DataGridViewTextBoxColumn DisplayName;
        private DataGridViewTextBoxColumn Template;
        private DataGridViewTextBoxColumn Unit;
        private GenericColumn Value;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItemSvg enableToolStripMenuItemSvg;
        private ToolStripMenuItemSvg disableToolStripMenuItemSvg;
        private ToolStripMenuItemSvg setValueToolStripMenuItemSvg;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButtonSvg toolStripButtonUp;
        /// <summary>
        /// toolStripButton carries the "Down" text and is wired to toolStripButtonDown_Click.
        /// </summary>
        private ToolStripButtonSvg toolStripButton;
        private ToolStripSeparator ToolStripMenuItemSvg2;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgUp;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgDown;
        private ToolStripButtonSvg toolStripButtonAddMultiple;
        private ToolStripButtonSvg toolStripButtonTop;
        private ToolStripButtonSvg toolStripButtonBottom;
        private ToolStripMenuItemSvg toolStripMenuItemSvgTop;
        private ToolStripMenuItemSvg toolStripMenuItemSvgBottom;
        private ToolStripButtonSvg toolStripButtonSync;

        /// <summary>
        /// Takes the Tag of the last entry in the grid's SelectedRows collection, or null when no
        /// row is selected.
        /// </summary>
        public SceneValue SelectedObject
        {
            get
            {
                if (dgvObjects.SelectedRows.Count > 0)
                {
                    return dgvObjects.SelectedRows[dgvObjects.SelectedRows.Count - 1].Tag as SceneValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Built from selected cells rather than rows. With full-row selection each row contributes
        /// several cells, so Distinct collapses them to one SceneValue per row, in reversed
        /// selected-cell order.
        /// </summary>
        public List<SceneValue> SelectedObjects =>
            dgvObjects.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow).Reverse().Cast<DataGridViewRow>().Select(row => (SceneValue)row.Tag).Distinct().ToList();

        /// <summary>
        /// Positions of the selected entries in _settings.Values, sorted ascending; e.g. selected
        /// entries at list positions 4 and 1 give [1, 4]. The move handlers depend on this order.
        /// </summary>
        public int[] SelectedList =>
            SelectedObjects.ToList().Select(x => _settings.Values.IndexOf(x)).OrderBy(x => x).ToArray();

        /// <summary>
        /// Highest grid row index among the selected rows, or -1 with none selected; add and paste
        /// insert just below it.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (dgvObjects.SelectedRows.Count > 0)
                {
                    return dgvObjects.SelectedRows.Cast<DataGridViewRow>().Max(r => r.Index);
                }

                return -1;
            }
        }

        /// <summary>
        /// Hands the whole SceneParameters object to the host through the "SetSettings2" function.
        /// Every editing path calls this after changing the list or an entry.
        /// </summary>
        public override void OnAfterNodeEdited()
        {
            Host.CallFunction("SetSettings2", _settings);
        }

        public override bool Docked => true;

        public SceneListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base load runs first so Host and Config are in place before RefreshList and AddRows
        /// use Host.MainNode.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value); 

            _host = selectedObject;
            Enabled = true;
            RefreshList();
            dgvObjects.ClearSelection();
            // Wheel, mouse-down and mouse-leave handlers feed _allowGridScroll; see the mouse
            // handlers below.
            dgvObjects.MouseWheel += new MouseEventHandler(dgvObjects_MouseWheel);
            dgvObjects.MouseDown += new MouseEventHandler(dgvObjects_MouseDown);
            dgvObjects.MouseLeave += new EventHandler(dgvObjects_MouseLeave);
            DataGridViewHover ha = new DataGridViewHover(dgvObjects);
            ha.Attach();
        }

        /// <summary>
        /// Rebuilds the grid from scratch, one row per SceneValue in list order, so grid row index
        /// and list index agree whenever every entry produced a row.
        /// </summary>
        public void RefreshList()
        {
            _settings = (SceneParameters)_host.GetSetting("Settings");        
            // Unhooked while rows are filled so that setting cell values does not write back into
            // the SceneValues or raise edit notifications; hooked again once the grid is built.
            dgvObjects.CellValueChanged -= new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            dgvObjects.Rows.Clear();        
            foreach (SceneValue vd in _settings.Values)
            {
                // An entry whose row cannot be built is skipped, and the remaining entries are
                // still listed.
                try
                {
                    AddRows(vd);
                }
                catch (Exception)
                {
                    continue;
                }
            }
            EnableButtonsAndContextMenuStripItems();
            dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            dgvObjects.ClearSelection();
            ControlResize.ResizeDataGridAndParent(dgvObjects, this);            
        }

        /// <summary>
        /// Cells are added in the grid's column order (Enabled, Image, Display Name, Template,
        /// Unit, Value); a different order would put values under the wrong headers and break the
        /// column checks in dgvObjects_CellValueChanged.
        /// </summary>
        private void AddRows(SceneValue vd)
        {
            DataGridViewRow row = new DataGridViewRow {Tag = vd};

            DataGridViewCheckBoxCell check = new DataGridViewCheckBoxCell {Value = vd.Enabled};
            row.Cells.Add(check);

            DataGridViewImageCell image = new DataGridViewImageCell();
            var imagePath = vd.GetImage();
            // A non-empty image path is resolved to a node, and its 20-pixel icon is shown unless
            // the path finds nothing or resolves to the main node itself. An empty path gets a 1×1
            // bitmap.
            if (!string.IsNullOrEmpty(imagePath))
            {
                var node = Host.MainNode.GetNode(imagePath, true);
                if (node != null && node != Host.MainNode)
                {
                    var icon = node.GetIcon(20);
                    image.Value = icon;
                }
            }
            else
            {
                image.Value = new Bitmap(1, 1);
            }
            row.Cells.Add(image);

            // Shows the display name followed by the reference text in brackets, e.g. "Lamp (" +
            // reference text + ")"; a null reference leaves the brackets empty.
            DataGridViewTextBoxCell command = new DataGridViewTextBoxCell {Value = vd.DisplayName + " (" + vd.Reference?.ToString() + ")"};
            row.Cells.Add(command);

            DataGridViewTextBoxCell template = new DataGridViewTextBoxCell();
            if (vd.ValueTemplate != null)
            {
                template.Value = vd.ValueTemplate;
            }
            row.Cells.Add(template);
            DataGridViewTextBoxCell unit = new DataGridViewTextBoxCell {Value = (!string.IsNullOrEmpty(vd.Unit) ? vd.Unit : "") };
            row.Cells.Add(unit);
            unit.ReadOnly = true;

            GenericCell value = new GenericCell {Value = vd.Value};
            row.Cells.Add(value);

            // The row is added to the grid before the reference check, so a row for an entry whose
            // reference reports Error is still listed, only tinted.
            dgvObjects.Rows.Add(row);
            // Check if the reference is valid
            if (vd.Reference.Error)
            {
                row.DefaultCellStyle.BackColor = Color.LightCoral; // Background color for invalid reference
            }
        }

        /// <summary>
        /// Copy, Delete, Cut and Edit depend only on whether any cell is selected. Paste depends
        /// only on whether the clipboard holds the "SceneTaskList" format, so it can be enabled
        /// with nothing selected.
        /// </summary>
        private void EnableButtonsAndContextMenuStripItems()
        {
            bool itemsSelected = toolStripButtonCopy.Enabled = toolStripButtonDelete.Enabled = toolStripButtonCut.Enabled = ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCut.Enabled = SelectedObjects.Count != 0;
            toolStripButtonEdit.Enabled = ToolStripMenuItemSvgEdit.Enabled = SelectedObjects.Count > 0;

            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent("SceneTaskList"))
                {
                    toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = itemsSelected = true;
                }
                else
                {
                    toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = itemsSelected = false;
                }
            }

        }

        /// <summary>
        /// Inserts accepted commands directly below the highest selected row, keeping their order;
        /// i only advances on an insert. Example: SelectedIndex 2, three commands with the second
        /// rejected: the first goes to 3 and the third to 4. Without a selection they are appended.
        /// The grid is not refreshed inside the loop, so SelectedIndex stays the same throughout.
        /// </summary>
        private void AddCommands(List<SceneValue> commands)
        {
            var i = 1;
            foreach (SceneValue command in commands)
            {
                if (CheckIfCanBeAdded(command, null))
                {
                    if (dgvObjects.SelectedRows.Count > 0)
                    {
                        _settings.Values.Insert(SelectedIndex + i++, command);
                    }
                    else
                    {
                        _settings.Values.Add(command);
                    }
                }
            }
            OnAfterNodeEdited();
            RefreshList();
            // Reselects the whole input list; rejected commands match no row and are simply not
            // selected.
            SelectItems(commands);
            ControlResize.ResizeDataGridAndParent(dgvObjects, this);            
        }

        /// <summary>
        /// Single-command counterpart of AddCommands: inserts below the highest selected row or
        /// appends. Notification, refresh and reselection happen only when the duplicate check
        /// passes.
        /// </summary>
        private void AddCommand(SceneValue command)
        {
            if (CheckIfCanBeAdded(command, null))
            {
                if (dgvObjects.SelectedRows.Count > 0)
                {
                    _settings.Values.Insert(SelectedIndex + 1, command);
                }
                else
                {
                    _settings.Values.Add(command);
                }
                OnAfterNodeEdited();
                RefreshList();
                ControlResize.ResizeDataGridAndParent(dgvObjects, this);
                SelectItem(command);
            }
        }

        /// <summary>
        /// Two entries clash when both ObjectName and PropertyName of their references match.
        /// editedCommand, when given, is excluded so an entry is not compared with itself. Shows a
        /// warning and returns false on the first clash. Every caller shown passes null.
        /// </summary>
        private bool CheckIfCanBeAdded(SceneValue command, SceneValue editedCommand)
        {
            foreach (SceneValue vd in _settings.Values)
            {
                if (editedCommand == null || !Equals(editedCommand, vd))
                {
                    if (vd.Reference.ObjectName == command.Reference.ObjectName && vd.Reference.PropertyName == command.Reference.PropertyName)
                    {
                        MessageBox.Show(this, @"Property " + vd.Reference.ObjectName + "." + vd.Reference.PropertyName + @" already exists.", @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a fresh SceneValue initialised against the host, lets SceneAddForm fill it, and
        /// adds it only when the dialog ends with OK.
        /// </summary>
        private void OnAdd(object sender, EventArgs e)
        {
            SceneAddForm commandEditor = new SceneAddForm(_host);
            SceneValue command = new SceneValue();
            command.Init(_host, null);
            commandEditor.Edit(command, Config, Host.MainNode);
            commandEditor.ShowDialog(ParentForm);

            if (commandEditor.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                AddCommand(command);
            }
        }

        /// <summary>
        /// The form is given the selected SceneValue object itself and nothing is copied back
        /// afterwards, so on OK the handler only notifies the host, rebuilds the grid and reselects
        /// that object.
        /// </summary>
        private void OnEdit(object sender, EventArgs e)
        {
            SceneAddForm commandEditor = new SceneAddForm(_host);
            SceneValue command = SelectedObject;
            commandEditor.Edit(command, Config, Host.MainNode);
            commandEditor.ShowDialog(ParentForm);
            if (commandEditor.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                OnAfterNodeEdited();
                RefreshList();
                SelectItem(command);
            }
        }

        /// <summary>
        /// Removes every selected entry and then selects the row that now sits where the deleted
        /// block started. Example: rows 2, 3 and 4 selected; the grid has not been refreshed yet,
        /// so SelectedIndex is still 4, and 4 - (3 - 1) = 2. If that index is past the end, the
        /// last row is selected.
        /// </summary>
        private void OnDelete(object sender, EventArgs e)
        {
            if (SelectedObjects.Count > 0)
            {
                OnBeforeNodeEdited();
                {
                    foreach (SceneValue item in SelectedObjects)
                    {
                        _settings.Values.Remove(item);
                    }

                    var index = SelectedIndex - (SelectedObjects.Count - 1);
                    OnAfterNodeEdited();
                    RefreshList();

                    if (dgvObjects.Rows.Count > 0)
                    {
                        if (index >= 0 && dgvObjects.Rows.Count > index)
                        {
                            dgvObjects.Rows[index].Selected = true;
                        }
                        else
                        {
                            dgvObjects.Rows[dgvObjects.Rows.Count - 1].Selected = true;
                        }
                    }
                    ControlResize.ResizeDataGridAndParent(dgvObjects, this);
                }
            }
        }

        /// <summary>
        /// Puts clones of the selected entries on the clipboard under the "SceneTaskList" format,
        /// so later edits to the list do not change what gets pasted. It then re-evaluates the
        /// buttons so Paste becomes available.
        /// </summary>
        private void OnCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject clipboardData = new DataObject();
                List<SceneValue> items = new List<SceneValue>();
                {
                    foreach (SceneValue item in SelectedObjects)
                    {
                        var vdClone = (SceneValue)item.Clone();
                        items.Add(vdClone);
                    }

                    clipboardData.SetData("SceneTaskList", false, items);
                    Clipboard.SetDataObject(clipboardData);
                    EnableButtonsAndContextMenuStripItems();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, @"Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reads the cloned list back and inserts it through AddCommands. Entries whose
        /// object/property pair already exists are rejected there, so pasting into the same list
        /// adds only pairs that are missing from it.
        /// </summary>
        private void OnPaste(object sender, EventArgs e)
        {
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent("SceneTaskList"))
                {
                    List<SceneValue> commands =
                        (List<SceneValue>)data.GetData("SceneTaskList");
                    OnBeforeNodeEdited();
                    AddCommands(commands);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, @"Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Copy must run before delete, because deleting refreshes the grid and clears the
        /// selection the copy reads from.
        /// </summary>
        private void OnCut(object sender, EventArgs e)
        {
            OnCopy(sender, e);
            OnDelete(sender, e);
        }

        /// <summary>
        /// Any drag over the control is offered as a copy; only tree-node drops are acted on in
        /// OnDragDrop.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// A dropped tree node must carry a NodeHost in its Tag. Its path becomes the ObjectName of
        /// a new reference, and the add form is opened against that dropped node rather than the
        /// main node.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                NodeHost n = (NodeHost)((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode")).Tag;
                SceneAddForm commandEditor = new SceneAddForm(_host);
                SceneValue command = new SceneValue {Reference = new BOSCommon.References.ValueReference {ObjectName = n.Path}};
                commandEditor.Edit(command, Config, n);
                commandEditor.ShowDialog(ParentForm);
                if (commandEditor.DialogResult == DialogResult.OK)
                {
                    OnBeforeNodeEdited();
                    AddCommand(command);
                }
            }
        }

        /// <summary>
        /// Header-row events (index -1) are ignored. Only the Enabled checkbox and Value columns
        /// write back to the entry; each change is wrapped in its own before/after notification
        /// pair.
        /// </summary>
        private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            DataGridViewRow row = dgvObjects.Rows[e.RowIndex];
            if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Selected))
            {
                OnBeforeNodeEdited();
                ((SceneValue) row.Tag).Enabled = (bool) dgvObjects[e.ColumnIndex, e.RowIndex].Value;
                OnAfterNodeEdited();
            }
            else if (e.ColumnIndex == dgvObjects.Columns.IndexOf(Value))
            {
                OnBeforeNodeEdited();
                ((SceneValue) row.Tag).Value = dgvObjects[e.ColumnIndex, e.RowIndex].Value;
                OnAfterNodeEdited();
            }
        }

        // While a cell is edited, Delete and Ctrl+C/V/X edit its text instead of the rows.
        private void dgvObjects_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            SetEditShortcuts(false);
        }

        private void dgvObjects_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            SetEditShortcuts(true);
        }

        /// <summary>
        /// Clearing ShortcutKeys lets the keystrokes reach the cell's editing control; CellEndEdit
        /// restores the row commands.
        /// </summary>
        private void SetEditShortcuts(bool on)
        {
            ToolStripMenuItemSvgDelete.ShortcutKeys = on ? Keys.Delete : Keys.None;
            ToolStripMenuItemSvgCopy.ShortcutKeys = on ? (Keys.Control | Keys.C) : Keys.None;
            ToolStripMenuItemSvgPaste.ShortcutKeys = on ? (Keys.Control | Keys.V) : Keys.None;
            ToolStripMenuItemSvgCut.ShortcutKeys = on ? (Keys.Control | Keys.X) : Keys.None;
        }

        private void dgvObjects_SelectionChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void dgvObjects_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores double-clicks on the header row and clicks made while no row is selected.
            if (e.RowIndex < 0 || SelectedObject == null)
                return;
            OnEdit(null, null);
        }

        /// <summary>
        /// Set Value is enabled only when every selected row's value has the same runtime type as
        /// the first one's, since one value is applied to all of them. With no rows selected, the
        /// count 0 equals 0, so it stays enabled; the click handler itself returns early in that
        /// case.
        /// </summary>
        private void contextMenuStripRightClick_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            int cnt = 0;
            Type t = null;
            foreach (DataGridViewRow row in dgvObjects.SelectedRows)
            {
                SceneValue command = (SceneValue) row.Tag;
                if (t == null)
                {
                    t = command.Value.GetType();
                }

                if (t == command.Value.GetType())
                {
                    cnt++;
                }

            }
            setValueToolStripMenuItemSvg.Enabled = (cnt == dgvObjects.SelectedRows.Count);
       }

        /// <summary>
        /// The cell event is unhooked so that writing the checkbox cells does not raise one
        /// notification pair per row. A single before/after pair covers the whole batch, and both
        /// the cell and the entry are set by hand.
        /// </summary>
        private void enableToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            dgvObjects.CellValueChanged -= new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            OnBeforeNodeEdited();
            foreach (DataGridViewRow row in dgvObjects.SelectedRows)
            {
                row.Cells[dgvObjects.Columns.IndexOf(Selected)].Value = true;
                ((SceneValue) row.Tag).Enabled = true;
            }

            OnAfterNodeEdited();
            dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
        }

        /// <summary>
        /// Mirror of the Enable handler, setting false on every selected row under one before/after
        /// pair.
        /// </summary>
        private void disableToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            dgvObjects.CellValueChanged -= new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            OnBeforeNodeEdited();
            foreach (DataGridViewRow row in dgvObjects.SelectedRows)
            {
                row.Cells[dgvObjects.Columns.IndexOf(Selected)].Value = false;
                ((SceneValue) row.Tag).Enabled = false;
            }
            OnAfterNodeEdited();
            dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
        }

        /// <summary>
        /// The dialog is seeded with the first selected row's value, and on OK that single value
        /// goes to every selected row, both to the cell and to the entry. The cell handler stays
        /// unhooked for the whole span, including while the dialog is open.
        /// </summary>
        private void setValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            if (dgvObjects.SelectedRows.Count == 0)
            {
                return;
            }
            dgvObjects.CellValueChanged -= new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            SetValueForm frm = new SetValueForm();
            SceneValue command = (SceneValue) dgvObjects.SelectedRows[0].Tag;
            frm.ShowValue(command.Value);
            frm.ShowDialog();
            if (frm.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                foreach (DataGridViewRow row in dgvObjects.SelectedRows)
                {
                    row.Cells[dgvObjects.Columns.IndexOf(Value)].Value = frm.Value;
                    ((SceneValue) row.Tag).Value = frm.Value;
                }
                OnAfterNodeEdited();
            }
            dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
        }

        /// <summary>
        /// Walks selected positions in ascending order and swaps each one with the entry above it.
        /// Example: [1, 2] moves 1 to 0, then 2 to 1, so the block rises by one. If position 0 is
        /// selected, the loop stops at once and nothing moves, but the host is still notified and
        /// the grid rebuilt.
        /// </summary>
        private void toolStripButtonUp_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length <= 0)
            {
                return;
            }

            // Captured before the move so the same entries can be reselected after RefreshList
            // rebuilds the rows.
            var sel = SelectedObjects.ToList();

            OnBeforeNodeEdited();
            foreach (var index in SelectedList)
            {
                if (index <= 0)
                {
                    break;
                }
                {
                    SceneValue item = _settings.Values[index];
                    _settings.Values.RemoveAt(index);
                    _settings.Values.Insert(index - 1, item);
                }
            }
            OnAfterNodeEdited();
            RefreshList();
            SelectItems(sel);
        }

        /// <summary>
        /// Walks selected positions from highest to lowest and moves each down one. Example: five
        /// entries, [2, 3]: 3 goes to 4, then 2 to 3. If the last entry is selected, the first step
        /// finds it and the method returns before anything moves, notification or refresh.
        /// </summary>
        private void toolStripButtonDown_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length <= 0)
            {
                return;
            }

            var sel = SelectedObjects.ToList();

            OnBeforeNodeEdited();
            foreach (var index in SelectedList.Reverse())
            {
                if (index < _settings.Values.Count - 1)
                {
                    SceneValue item = _settings.Values[index];
                    _settings.Values.RemoveAt(index);
                    _settings.Values.Insert(index + 1, item);
                }
                else
                {
                    return;
                }
            }
            OnAfterNodeEdited();
            RefreshList();
            SelectItems(sel);
        }

        /// <summary>
        /// Selects rows whose Tag equals the given entry and deselects every other row.
        /// </summary>
        private void SelectItem(SceneValue item)
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                row.Selected = Equals((SceneValue)row.Tag, item);
            }
        }
        /// <summary>
        /// Same as SelectItem for a set of entries; rows whose entry is not in the list are
        /// deselected.
        /// </summary>
        private void SelectItems(List<SceneValue> items)
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                row.Selected = items.Contains((SceneValue)row.Tag);
            }
        }

        /// <summary>
        /// Restores the size remembered from the last time a multiple-add form was closed, and
        /// records the new size on close whatever the result. On OK it inserts the chosen values
        /// through AddCommands.
        /// </summary>
        private void toolStripButtonAddMultiple_Click(object sender, EventArgs e)
        {
            var commandEditor = new SceneMultipleAddForm();

            if (_sceneMultipleAddFormSize != null)
            {
                commandEditor.Size = _sceneMultipleAddFormSize.Value;
            }

            commandEditor.FormClosed += (s, args) =>
            {
                _sceneMultipleAddFormSize = commandEditor.Size;
            };

            commandEditor.ShowData(Config, _host.MainNode);
            commandEditor.ShowDialog(ParentForm);

            if (commandEditor.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                AddCommands(commandEditor.SelectedValues);
            }
        }

        /// <summary>
        /// Moves the selected entries, in ascending order, to positions 0, 1, 2 and so on. Removing
        /// at index i and inserting above it leaves higher indices unchanged, so the precomputed
        /// list stays valid. Example: [2, 5] puts 2 at 0 and 5 at 1, keeping their relative order.
        /// If position 0 is selected, the loop stops at once.
        /// </summary>
        private void toolStripButtonTop_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length <= 0)
            {
                return;
            }

            var sel = SelectedObjects.ToList();

            var moveToIndex = 0;
            OnBeforeNodeEdited();
            foreach (var index in SelectedList)
            {
                if (index <= 0)
                {
                    break;
                }

                {
                    SceneValue item = _settings.Values[index];
                    _settings.Values.RemoveAt(index);
                    _settings.Values.Insert(moveToIndex++, item);
                }
            }
            OnAfterNodeEdited();
            RefreshList();
            SelectItems(sel);
        }

        /// <summary>
        /// Moves the selected entries, from highest to lowest, to the last, second-last and so on.
        /// Example: six entries, [1, 3]: 3 goes to 5, then 1 to 4. Lower indices are unaffected by
        /// each move. If the last entry is selected, the method returns before anything moves.
        /// </summary>
        private void toolStripButtonBottom_Click(object sender, EventArgs e)
        {
            if (SelectedList.Length <= 0)
            {
                return;
            }

            var sel = SelectedObjects.ToList();

            var moveToIndex = _settings.Values.Count - 1;
            OnBeforeNodeEdited();
            foreach (var index in SelectedList.Reverse())
            {
                if (index < _settings.Values.Count - 1)
                {
                    SceneValue item = _settings.Values[index];
                    _settings.Values.RemoveAt(index);
                    _settings.Values.Insert(moveToIndex--, item);
                }
                else
                {
                    return;
                }
            }
            OnAfterNodeEdited();
            RefreshList();
            SelectItems(sel);
        }

        /// <summary>
        /// Focusing the grid on a press makes later wheel events go to it.
        /// </summary>
        private void dgvObjects_MouseDown(object sender, MouseEventArgs e)
        {
            _allowGridScroll = true;
            dgvObjects.Focus();
        }

        private void dgvObjects_MouseLeave(object sender, EventArgs e)
        {
            _allowGridScroll = false;
        }

        /// <summary>
        /// Hands this control, the wheel event and the current _allowGridScroll flag to
        /// ScrollParent.ScrollParentIfNeeded.
        /// </summary>
        private void dgvObjects_MouseWheel(object sender, MouseEventArgs e)
        {
            ScrollParent.ScrollParentIfNeeded(this, _allowGridScroll, e);
        }

        /// <summary>
        /// The reference picker is limited to the current node's own type, and picking this node's
        /// own path is refused. After SyncForm confirms, only a target whose NodeObject is a
        /// RenriLia.Tasks.Scene is used. The first SceneParameters among its settings is passed to
        /// ListHelper.SyncByKey as the first list, with this node's values as the second.
        /// SceneHelper.Sync is passed as the per-entry function, and the flag is true when the
        /// SyncList option was chosen.
        /// </summary>
        private void toolStripButtonSync_Click(object sender, EventArgs e)
        {
            ObjectReferenceForm refForm = new ObjectReferenceForm(Config, Config.Configuration, null, new List<string>{_host.NodeObject.TypeData.Type});
            refForm.ShowDialog();
            if (refForm.DialogResult == DialogResult.OK)
            {
                if (refForm.SelectedDeviceName == _host.Path)
                {
                    MessageBox.Show("A node cannot reference itself. Please select a different reference node.", "Invalid selection");
                    return;
                }
                SyncForm form = new SyncForm(true);
                form.ShowDialog();
                if (form.DialogResult == DialogResult.OK)
                {
                    var n = refForm.SelectedDeviceName;
                    var otherObject = _host.MainNode.GetNode(n).NodeObject;
                    if (otherObject != null)
                    {
                        if (otherObject is RenriLia.Tasks.Scene)
                        {
                            OnBeforeNodeEdited();
                            var sync = form.SelectedSyncOption == SceneSyncEnum.SyncList;
                            foreach (var nodeSettingData in otherObject.NodeSettings)
                            {
                                if(nodeSettingData.Value is SceneParameters s)
                                {
                                    // Entries are keyed by "ObjectName.PropertyName", with "null"
                                    // standing in for a missing reference or part; e.g. ObjectName
                                    // "A" with no property gives "A.null".
                                    ListHelper.SyncByKey(s.Values, _settings.Values,
                                        x => $"{x?.Reference?.ObjectName ?? "null"}.{x?.Reference?.PropertyName ?? "null"}",
                                        sync, SceneHelper.Sync);
                                    break;
                                }
                            }
                            OnAfterNodeEdited();
                            RefreshList();
                        }
                        
                    }
                }
            }
        }

        private void SceneListControl_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer container, which owns the context menu, before the base class
        /// disposal.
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
        /// Designer setup. The six grid columns are added in the order AddRows fills cells.
        /// CellValueChanged is hooked here, which the unhook/rehook pairs elsewhere rely on.
        /// AllowDrop enables the drag handlers. Several context-menu shortcuts set here are swapped
        /// at runtime by SetEditShortcuts.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
            toolStrip1 = new ToolStrip();
            toolStripButtonAddMultiple = new ToolStripButtonSvg();
            toolStripButtonDelete = new ToolStripButtonSvg();
            toolStripButtonEdit = new ToolStripButtonSvg();
            toolStripButtonSync = new ToolStripButtonSvg();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStripButtonCopy = new ToolStripButtonSvg();
            toolStripButtonPaste = new ToolStripButtonSvg();
            toolStripButtonCut = new ToolStripButtonSvg();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripButtonTop = new ToolStripButtonSvg();
            toolStripButtonUp = new ToolStripButtonSvg();
            toolStripButton = new ToolStripButtonSvg();
            toolStripButtonBottom = new ToolStripButtonSvg();
            contextMenuStripRightClick = new ContextMenuStrip(components);
            ToolStripMenuItemSvgAdd = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgDelete = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgEdit = new ToolStripMenuItemSvg();
            toolStripSeparator1 = new ToolStripSeparator();
            ToolStripMenuItemSvgCopy = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgPaste = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgCut = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvg2 = new ToolStripSeparator();
            toolStripMenuItemSvgTop = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgUp = new ToolStripMenuItemSvg();
            ToolStripMenuItemSvgDown = new ToolStripMenuItemSvg();
            toolStripMenuItemSvgBottom = new ToolStripMenuItemSvg();
            toolStripSeparator3 = new ToolStripSeparator();
            enableToolStripMenuItemSvg = new ToolStripMenuItemSvg();
            disableToolStripMenuItemSvg = new ToolStripMenuItemSvg();
            setValueToolStripMenuItemSvg = new ToolStripMenuItemSvg();
            dgvObjects = new DataGridView();
            Selected = new DataGridViewCheckBoxColumn();
            Image = new DataGridViewImageColumn();
            DisplayName = new DataGridViewTextBoxColumn();
            Template = new DataGridViewTextBoxColumn();
            Unit = new DataGridViewTextBoxColumn();
            Value = new GenericColumn();
            toolStrip1.SuspendLayout();
            contextMenuStripRightClick.SuspendLayout();
            ((ISupportInitialize)dgvObjects).BeginInit();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonAddMultiple, toolStripButtonDelete, toolStripButtonEdit, toolStripButtonSync, toolStripSeparator2, toolStripButtonCopy, toolStripButtonPaste, toolStripButtonCut, toolStripSeparator5, toolStripButtonTop, toolStripButtonUp, toolStripButton, toolStripButtonBottom });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(490, 25);
            toolStrip1.TabIndex = 6;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonAddMultiple
            // 
            toolStripButtonAddMultiple.ImageSvg = "Add";
            toolStripButtonAddMultiple.ImageTransparentColor = Color.Magenta;
            toolStripButtonAddMultiple.Name = "toolStripButtonAddMultiple";
            toolStripButtonAddMultiple.Size = new Size(49, 22);
            toolStripButtonAddMultiple.Text = "Add";
            toolStripButtonAddMultiple.Click += new EventHandler(toolStripButtonAddMultiple_Click);
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.ImageSvg = "Delete";
            toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
            toolStripButtonDelete.Name = "toolStripButtonDelete";
            toolStripButtonDelete.Size = new Size(60, 22);
            toolStripButtonDelete.Text = "Delete";
            toolStripButtonDelete.Click += new EventHandler(OnDelete);
            // 
            // toolStripButtonEdit
            // 
            toolStripButtonEdit.ImageSvg = "Edit";
            toolStripButtonEdit.ImageTransparentColor = Color.Magenta;
            toolStripButtonEdit.Name = "toolStripButtonEdit";
            toolStripButtonEdit.Size = new Size(47, 22);
            toolStripButtonEdit.Text = "Edit";
            toolStripButtonEdit.Click += new EventHandler(OnEdit);
            // 
            // toolStripButtonSync
            // 
            toolStripButtonSync.ImageSvg = "Refresh";
            toolStripButtonSync.ImageTransparentColor = Color.Magenta;
            toolStripButtonSync.Name = "toolStripButtonSync";
            toolStripButtonSync.Size = new Size(52, 22);
            toolStripButtonSync.Text = "Sync";
            toolStripButtonSync.Click += new EventHandler(toolStripButtonSync_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripButtonCopy
            // 
            toolStripButtonCopy.ImageSvg = "Copy";
            toolStripButtonCopy.ImageTransparentColor = Color.Magenta;
            toolStripButtonCopy.Name = "toolStripButtonCopy";
            toolStripButtonCopy.Size = new Size(55, 22);
            toolStripButtonCopy.Text = "Copy";
            toolStripButtonCopy.Click += new EventHandler(OnCopy);
            // 
            // toolStripButtonPaste
            // 
            toolStripButtonPaste.ImageSvg = "Paste";
            toolStripButtonPaste.ImageTransparentColor = Color.Magenta;
            toolStripButtonPaste.Name = "toolStripButtonPaste";
            toolStripButtonPaste.Size = new Size(55, 22);
            toolStripButtonPaste.Text = "Paste";
            toolStripButtonPaste.Click += new EventHandler(OnPaste);
            // 
            // toolStripButtonCut
            // 
            toolStripButtonCut.ImageSvg = "Cut";
            toolStripButtonCut.ImageTransparentColor = Color.Magenta;
            toolStripButtonCut.Name = "toolStripButtonCut";
            toolStripButtonCut.Size = new Size(46, 22);
            toolStripButtonCut.Text = "Cut";
            toolStripButtonCut.Click += new EventHandler(OnCut);
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(6, 25);
            // 
            // toolStripButtonTop
            // 
            toolStripButtonTop.ImageSvg = "Top";
            toolStripButtonTop.ImageTransparentColor = Color.Magenta;
            toolStripButtonTop.Name = "toolStripButtonTop";
            toolStripButtonTop.Size = new Size(47, 22);
            toolStripButtonTop.Text = "Top";
            toolStripButtonTop.Click += new EventHandler(toolStripButtonTop_Click);
            // 
            // toolStripButtonUp
            // 
            toolStripButtonUp.ImageSvg = "Up";
            toolStripButtonUp.ImageTransparentColor = Color.Magenta;
            toolStripButtonUp.Name = "toolStripButtonUp";
            toolStripButtonUp.Size = new Size(42, 22);
            toolStripButtonUp.Text = "Up";
            toolStripButtonUp.Click += new EventHandler(toolStripButtonUp_Click);
            // 
            // toolStripButton
            // 
            toolStripButton.ImageSvg = "Down";
            toolStripButton.ImageTransparentColor = Color.Magenta;
            toolStripButton.Name = "toolStripButton";
            toolStripButton.Size = new Size(58, 20);
            toolStripButton.Text = "Down";
            toolStripButton.Click += new EventHandler(toolStripButtonDown_Click);
            // 
            // toolStripButtonBottom
            // 
            toolStripButtonBottom.ImageSvg = "Bottom";
            toolStripButtonBottom.ImageTransparentColor = Color.Magenta;
            toolStripButtonBottom.Name = "toolStripButtonBottom";
            toolStripButtonBottom.Size = new Size(67, 20);
            toolStripButtonBottom.Text = "Bottom";
            toolStripButtonBottom.Click += new EventHandler(toolStripButtonBottom_Click);
            // 
            // contextMenuStripRightClick
            // 
            contextMenuStripRightClick.Items.AddRange(new ToolStripItem[] { ToolStripMenuItemSvgAdd, ToolStripMenuItemSvgDelete, ToolStripMenuItemSvgEdit, toolStripSeparator1, ToolStripMenuItemSvgCopy, ToolStripMenuItemSvgPaste, ToolStripMenuItemSvgCut, ToolStripMenuItemSvg2, toolStripMenuItemSvgTop, ToolStripMenuItemSvgUp, ToolStripMenuItemSvgDown, toolStripMenuItemSvgBottom, toolStripSeparator3, enableToolStripMenuItemSvg, disableToolStripMenuItemSvg, setValueToolStripMenuItemSvg });
            contextMenuStripRightClick.Name = "contextMenuStrip1";
            contextMenuStripRightClick.Size = new Size(212, 308);
            contextMenuStripRightClick.Opening += new CancelEventHandler(contextMenuStripRightClick_Opening);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            ToolStripMenuItemSvgAdd.ShortcutKeys = Keys.Control | Keys.Shift | Keys.A;
            ToolStripMenuItemSvgAdd.Size = new Size(211, 22);
            ToolStripMenuItemSvgAdd.Text = "Add";
            ToolStripMenuItemSvgAdd.Click += new EventHandler(OnAdd);
            // 
            // ToolStripMenuItemSvgDelete
            // 
            ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            ToolStripMenuItemSvgDelete.ShortcutKeys = Keys.Delete;
            ToolStripMenuItemSvgDelete.Size = new Size(211, 22);
            ToolStripMenuItemSvgDelete.Text = "Delete";
            ToolStripMenuItemSvgDelete.Click += new EventHandler(OnDelete);
            // 
            // ToolStripMenuItemSvgEdit
            // 
            ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            ToolStripMenuItemSvgEdit.ShortcutKeys = Keys.F2;
            ToolStripMenuItemSvgEdit.Size = new Size(211, 22);
            ToolStripMenuItemSvgEdit.Text = "Edit";
            ToolStripMenuItemSvgEdit.Click += new EventHandler(OnEdit);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(208, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            ToolStripMenuItemSvgCopy.ShortcutKeys = Keys.Control | Keys.C;
            ToolStripMenuItemSvgCopy.Size = new Size(211, 22);
            ToolStripMenuItemSvgCopy.Text = "Copy";
            ToolStripMenuItemSvgCopy.Click += new EventHandler(OnCopy);
            // 
            // ToolStripMenuItemSvgPaste
            // 
            ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            ToolStripMenuItemSvgPaste.ShortcutKeys = Keys.Control | Keys.V;
            ToolStripMenuItemSvgPaste.Size = new Size(211, 22);
            ToolStripMenuItemSvgPaste.Text = "Paste";
            ToolStripMenuItemSvgPaste.Click += new EventHandler(OnPaste);
            // 
            // ToolStripMenuItemSvgCut
            // 
            ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            ToolStripMenuItemSvgCut.ShortcutKeys = Keys.Control | Keys.X;
            ToolStripMenuItemSvgCut.Size = new Size(211, 22);
            ToolStripMenuItemSvgCut.Text = "Cut";
            ToolStripMenuItemSvgCut.Click += new EventHandler(OnCut);
            // 
            // ToolStripMenuItemSvg2
            // 
            ToolStripMenuItemSvg2.Name = "ToolStripMenuItemSvg2";
            ToolStripMenuItemSvg2.Size = new Size(208, 6);
            // 
            // toolStripMenuItemSvgTop
            // 
            toolStripMenuItemSvgTop.Name = "toolStripMenuItemSvgTop";
            toolStripMenuItemSvgTop.ShortcutKeys = Keys.Control | Keys.Shift | Keys.Up;
            toolStripMenuItemSvgTop.Size = new Size(211, 22);
            toolStripMenuItemSvgTop.Text = "Top";
            toolStripMenuItemSvgTop.Click += new EventHandler(toolStripButtonTop_Click);
            // 
            // ToolStripMenuItemSvgUp
            // 
            ToolStripMenuItemSvgUp.Name = "ToolStripMenuItemSvgUp";
            ToolStripMenuItemSvgUp.ShortcutKeys = Keys.Control | Keys.Up;
            ToolStripMenuItemSvgUp.Size = new Size(211, 22);
            ToolStripMenuItemSvgUp.Text = "Up";
            ToolStripMenuItemSvgUp.Click += new EventHandler(toolStripButtonUp_Click);
            // 
            // ToolStripMenuItemSvgDown
            // 
            ToolStripMenuItemSvgDown.Name = "ToolStripMenuItemSvgDown";
            ToolStripMenuItemSvgDown.ShortcutKeys = Keys.Control | Keys.Down;
            ToolStripMenuItemSvgDown.Size = new Size(211, 22);
            ToolStripMenuItemSvgDown.Text = "Down";
            ToolStripMenuItemSvgDown.Click += new EventHandler(toolStripButtonDown_Click);
            // 
            // toolStripMenuItemSvgBottom
            // 
            toolStripMenuItemSvgBottom.Name = "toolStripMenuItemSvgBottom";
            toolStripMenuItemSvgBottom.ShortcutKeys = Keys.Control | Keys.Shift | Keys.Down;
            toolStripMenuItemSvgBottom.Size = new Size(211, 22);
            toolStripMenuItemSvgBottom.Text = "Bottom";
            toolStripMenuItemSvgBottom.Click += new EventHandler(toolStripButtonBottom_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(208, 6);
            // 
            // enableToolStripMenuItemSvg
            // 
            enableToolStripMenuItemSvg.Name = "enableToolStripMenuItemSvg";
            enableToolStripMenuItemSvg.ShortcutKeys = Keys.Control | Keys.E;
            enableToolStripMenuItemSvg.Size = new Size(211, 22);
            enableToolStripMenuItemSvg.Text = "Enable";
            enableToolStripMenuItemSvg.Click += new EventHandler(enableToolStripMenuItemSvg_Click);
            // 
            // disableToolStripMenuItemSvg
            // 
            disableToolStripMenuItemSvg.Name = "disableToolStripMenuItemSvg";
            disableToolStripMenuItemSvg.ShortcutKeys = Keys.Control | Keys.D;
            disableToolStripMenuItemSvg.Size = new Size(211, 22);
            disableToolStripMenuItemSvg.Text = "Disable";
            disableToolStripMenuItemSvg.Click += new EventHandler(disableToolStripMenuItemSvg_Click);
            // 
            // setValueToolStripMenuItemSvg
            // 
            setValueToolStripMenuItemSvg.Name = "setValueToolStripMenuItemSvg";
            setValueToolStripMenuItemSvg.ShortcutKeys = Keys.Control | Keys.S;
            setValueToolStripMenuItemSvg.Size = new Size(211, 22);
            setValueToolStripMenuItemSvg.Text = "Set Value";
            setValueToolStripMenuItemSvg.Click += new EventHandler(setValueToolStripMenuItemSvg_Click);
            // 
            // dgvObjects
            // 
            dgvObjects.AllowUserToAddRows = false;
            dgvObjects.AllowUserToDeleteRows = false;
            dgvObjects.AllowUserToResizeRows = false;
            dgvObjects.BackgroundColor = Color.White;
            dgvObjects.BorderStyle = BorderStyle.None;
            dgvObjects.ColumnHeadersHeight = 25;
            dgvObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvObjects.Columns.AddRange(new DataGridViewColumn[] { Selected, Image, DisplayName, Template, Unit, Value });
            dgvObjects.ContextMenuStrip = contextMenuStripRightClick;
            dgvObjects.Dock = DockStyle.Top;
            dgvObjects.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvObjects.EnableHeadersVisualStyles = false;
            dgvObjects.Location = new Point(0, 25);
            dgvObjects.Margin = new Padding(12, 11, 12, 11);
            dgvObjects.MinimumSize = new Size(385, 48);
            dgvObjects.Name = "dgvObjects";
            dgvObjects.RowHeadersVisible = false;
            dgvObjects.RowHeadersWidth = 62;
            dgvObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowsCellStyle.SelectionForeColor = Color.White;
            dgvObjects.RowsDefaultCellStyle = rowsCellStyle;
            dgvObjects.ScrollBars = ScrollBars.Vertical;
            dgvObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvObjects.Size = new Size(490, 458);
            dgvObjects.TabIndex = 106;
            dgvObjects.CellDoubleClick += new DataGridViewCellEventHandler(dgvObjects_CellDoubleClick);
            dgvObjects.CellValueChanged += new DataGridViewCellEventHandler(dgvObjects_CellValueChanged);
            dgvObjects.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgvObjects_EditingControlShowing);
            dgvObjects.CellEndEdit += new DataGridViewCellEventHandler(dgvObjects_CellEndEdit);
            dgvObjects.SelectionChanged += new EventHandler(dgvObjects_SelectionChanged);
            // 
            // Selected
            // 
            Selected.HeaderText = "Enabled";
            Selected.MinimumWidth = 8;
            Selected.Name = "Selected";
            Selected.Width = 50;
            // 
            // Image
            // 
            Image.HeaderText = "Image";
            Image.MinimumWidth = 8;
            Image.Name = "Image";
            Image.ReadOnly = true;
            Image.Resizable = DataGridViewTriState.True;
            Image.Width = 50;
            // 
            // DisplayName
            // 
            DisplayName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DisplayName.HeaderText = "Display Name";
            DisplayName.MinimumWidth = 8;
            DisplayName.Name = "DisplayName";
            DisplayName.ReadOnly = true;
            // 
            // Template
            // 
            Template.HeaderText = "Template";
            Template.MinimumWidth = 8;
            Template.Name = "Template";
            Template.ReadOnly = true;
            Template.Resizable = DataGridViewTriState.True;
            Template.Width = 150;
            // 
            // Unit
            // 
            Unit.HeaderText = "Unit";
            Unit.MinimumWidth = 8;
            Unit.Name = "Unit";
            Unit.ReadOnly = true;
            Unit.Width = 150;
            // 
            // Value
            // 
            Value.HeaderText = "Value";
            Value.MinimumWidth = 8;
            Value.Name = "Value";
            Value.Width = 150;
            // 
            // SceneListControl
            // 
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.White;
            Controls.Add(dgvObjects);
            Controls.Add(toolStrip1);
            Margin = new Padding(4);
            MinimumSize = new Size(490, 69);
            Name = "SceneListControl";
            Size = new Size(490, 483);
            Load += new EventHandler(SceneListControl_Load);
            DragDrop += new DragEventHandler(OnDragDrop);
            DragOver += new DragEventHandler(OnDragOver);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            contextMenuStripRightClick.ResumeLayout(false);
            ((ISupportInitialize)dgvObjects).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
