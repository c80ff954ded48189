/*
 * Edits a list of ValueReference entries shown in a docked list box. Entries can be added, edited,
 * deleted, copied, cut, pasted, dropped from a tree node, and moved up or down. LoadControl or
 * ShowCMObjectReferences stores the config, host, filter and compatible types and binds the
 * caller's list; ValueReferenceSelectorForm is then opened with these same values for each add,
 * edit or drop. Each change mutates CMObjectReferenceList in place and then calls RefreshList,
 * which rebinds the list box, recomputes which buttons are enabled and resizes the control. Add,
 * edit, delete and paste are bracketed by OnBeforeNodeEdited/OnAfterNodeEdited and raise
 * CMObjectReferenceListChanged; entries whose ObjectName and PropertyName both match an existing
 * entry are rejected with a warning.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RenriLia.Tasks.Common;
using BOSCommon.Config.Interfaces;
using BOSCommon.Interfaces;
using BOSCommon.Helpers;
using BOSCommon.References;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using DialogResult = System.Windows.Forms.DialogResult;
using BOSCommon.Node.Attributes;

namespace RenriLia.Tasks.Config.TaskCommandEditors
{
    public partial class ValueReferenceListEditor : ConfigControlBase
    {
        /// <summary>
        /// Both are passed to every ValueReferenceSelectorForm; mHost is also used by AddCommand to
        /// initialise each new reference.
        /// </summary>
        private IConfig mConfig;
        private NodeHost mHost;

        /// <summary>
        /// The type filter and the show filter are forwarded unchanged to the selector form, which
        /// decides what can be picked.
        /// </summary>
        private List<string> mCompatibleTypes = null;
        private ShowFilter mShowFilter = ShowFilter.SHOW_ALL;
        /// <summary>
        /// OnCopy sets this so that OnCut can skip the delete step when the clipboard write threw.
        /// </summary>
        private bool mCopyFailed;

        public override bool Docked { get => true; }

        /// <summary>
        /// value.Value is cast to List&lt;ValueReference&gt;, so the setting must hold that type or
        /// the cast throws.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // Replaces any identifier given to the constructor, so controls loaded this way all
            // share one clipboard format name.
            ClipboardIdentifier = "ObjectReferenceList";
            mShowFilter = value.ObjectListShowFilter;
            List<string> c = value.ObjectListTypes;
            ShowCMObjectReferences(configuration, (List<ValueReference>)value.Value, selectedObject, c, mShowFilter);
        }
        public delegate void CMObjectReferenceListChangedDelegate(List<ValueReference> newPropertyList);

        public event CMObjectReferenceListChangedDelegate CMObjectReferenceListChanged;
        public bool Sorted { get; set; }

        /// <summary>
        /// ShowCMObjectReferences replaces this with the caller's list reference, so all edits land
        /// directly in the caller's list.
        /// </summary>
        public List<ValueReference> CMObjectReferenceList = new List<ValueReference>();
        public ValueReferenceListEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The format name becomes "CM" followed by the enum member name.
        /// </summary>
        public ValueReferenceListEditor(TaskClipboardEnum clipboardIdentifier)
        {
            ClipboardIdentifier = "CM" + clipboardIdentifier.ToString();
            InitializeComponent();
        }
        public string ClipboardIdentifier { get; set; }

        public void ShowCMObjectReferences(IConfig config, List<ValueReference> references, NodeHost icmobject, List<string> compatibleTypes, ShowFilter showFilter)
        {
            mCompatibleTypes = compatibleTypes;
            // Stored by reference, not copied, so the caller sees every insert, swap and removal.
            CMObjectReferenceList = references;
            mConfig = config;
            mHost = icmobject;
            mShowFilter = showFilter;

            RefreshList();
        }

        public void RefreshList()
        {
            // Once sorted, order comes from the sort, so the Up/Down buttons and their separator
            // are hidden.
            if (Sorted)
            {
                // The ListBox cannot sort while it has a DataSource, so the bound list is sorted instead.
                CMObjectReferenceList?.Sort((a, b) => string.Compare(a?.ToString(), b?.ToString(), StringComparison.CurrentCulture));
                toolStripButtonUp.Visible = false;
                toolStripButtonDown.Visible = false;
                toolStripSeparator5.Visible = false;
                // With DrawMode.Normal, listBox_DrawItem is no longer called, so sorted lists show
                // neither index prefixes nor error highlighting.
                listBox.DrawMode = DrawMode.Normal;
            }

            // Clearing DataSource first makes the ListBox re-read the items; assigning the same
            // list instance again would not pick up the changes.
            listBox.DataSource = null;
            listBox.DataSource = CMObjectReferenceList;

            listBox.ClearSelected();
            listBox.ContextMenuStrip = contextMenuStripRightClick;

            EnableButtonsAndContextMenuStripItems();

            // The control grows with its contents, for example 5 items of ItemHeight 13 give 30 +
            // 65 = 95 pixels.
            Height = 30 + (listBox.Items.Count * listBox.ItemHeight);
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            // Any selection enables copy, delete and cut; edit is then narrowed to exactly one
            // selected item just below.
            toolStripButtonCopy.Enabled = toolStripButtonEdit.Enabled = toolStripButtonDelete.Enabled = toolStripButtonCut.Enabled = (listBox.SelectedItems.Count != 0);
            ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgEdit.Enabled = ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCut.Enabled = (listBox.SelectedItems.Count != 0);

            toolStripButtonEdit.Enabled = (listBox.SelectedItems.Count == 1);
            ToolStripMenuItemSvgEdit.Enabled = (listBox.SelectedItems.Count == 1);

            // Paste is enabled only when the clipboard holds data under this control's
            // ClipboardIdentifier, so editors using other identifiers never paste into this one.
            IDataObject iData = Clipboard.GetDataObject();
            if (iData != null && iData.GetDataPresent(ClipboardIdentifier))
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
            }
        }

        /// <summary>
        /// Scans the whole list and, on the first entry with the same ObjectName and PropertyName,
        /// warns and returns false; editedCommand is skipped so an entry being edited does not
        /// clash with itself.
        /// </summary>
        bool CheckIfCanBeAdded(ValueReference command, ValueReference editedCommand)
        {
            foreach (ValueReference item in (CMObjectReferenceList))
            {
                if ((editedCommand != null) && (editedCommand == item)) { continue; }
                if (item.ObjectName == command.ObjectName && item.PropertyName == command.PropertyName)
                {
                    MessageBox.Show(this, "Property " + item.ObjectName + "." + item.PropertyName + " already exists.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }
        private bool AddCommand(ValueReference reference)
        {
            // When mHost is null the reference is added without Init.
            if (CheckIfCanBeAdded(reference, null))
            {
                if (mHost != null)
                    reference.Init(mHost, null);

                int selectedIndex = listBox.SelectedIndex;
                // New items go just after the selection, for example selected index 2 of 5 inserts
                // at 3; with no selection or the last row selected the item is appended.
                if (selectedIndex >= 0 && selectedIndex < (listBox.Items.Count - 1))
                {
                    selectedIndex++;
                    CMObjectReferenceList.Insert(selectedIndex, reference);
                }
                else
                {
                    CMObjectReferenceList.Add(reference);
                }
                // The event is raised before RefreshList, so handlers see the updated list before
                // the list box does.
                CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);

                RefreshList();
                listBox.SelectedItem = reference;

                return true;
            }
            return false;
        }

        private void OnAdd(object sender, EventArgs e)
        {
            // A fresh empty reference is edited in the dialog; the result is read from f.Reference
            // rather than p.
            ValueReference p = new ValueReference();

            ValueReferenceSelectorForm f = new ValueReferenceSelectorForm(mConfig, mHost, p, mShowFilter, mCompatibleTypes);
            if (f.ShowDialog(ParentForm) == DialogResult.OK)
            {
                ValueReference newItem = f.Reference;
                OnBeforeNodeEdited();
                AddCommand(newItem);
                OnAfterNodeEdited();
            }
        }

        private void OnEdit(object sender, EventArgs e)
        {
            if (listBox.SelectedItem != null)
            {
                ValueReference p = (ValueReference)listBox.SelectedItem;

                // A clone is edited so that cancelling the dialog leaves the stored entry
                // untouched.
                ValueReferenceSelectorForm f = new ValueReferenceSelectorForm(mConfig, mHost, (ValueReference)p.Clone(), mShowFilter, mCompatibleTypes);
                if (f.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    ValueReference value = f.Reference;
                    // Passing p as the edited entry lets an unchanged object and property name
                    // pass the duplicate check.
                    if (CheckIfCanBeAdded(f.Reference, p) == true)
                    {
                        OnBeforeNodeEdited();
                        // The list slot is replaced rather than the old object mutated, so the old
                        // instance stays unchanged.
                        CMObjectReferenceList[listBox.SelectedIndex] = value;
                        OnAfterNodeEdited();

                        RefreshList();
                        listBox.SelectedItem = value;
                        CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);
                    }
                }
            }
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if (listBox.SelectedItems.Count == 0)
                return;

            // The anchor is the last entry in SelectedItems; the item after it is reselected, or,
            // if it is the last row, the nearest unselected row above it.
            int selectedIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
            ValueReference select = new ValueReference();
            if (selectedIndex < (listBox.Items.Count - 1))
            {
                select = (ValueReference)listBox.Items[selectedIndex + 1];
            }
            else if (selectedIndex == (listBox.Items.Count - 1))
            {
                // Example: 5 rows with rows 1 and 4 selected; row 4 is selected, row 3 is not, so
                // row 3 is chosen; if every row is selected, select ends as null.
                for (int index = listBox.Items.Count - 1; index >= 0; index--)
                {
                    if (!listBox.SelectedItems.Contains(listBox.Items[index]))
                    {
                        select = (ValueReference)listBox.Items[index];
                        break;
                    }
                    else
                    {
                        select = null;
                    }
                }
            }

            OnBeforeNodeEdited();
            // Each selected item is removed through List.Remove, which drops its first matching
            // occurrence.
            foreach (ValueReference item in (listBox.SelectedItems))
            {
                CMObjectReferenceList.Remove(item);
            }
            OnAfterNodeEdited();
            CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);

            RefreshList();

            // The selection is restored after the rebind because RefreshList clears it.
            if (select != null)
                listBox.SelectedItem = select;
        }

        private void CMObjectReferenceListEditor_DragOver(object sender, DragEventArgs e)
        {
            // Copy is offered for any drag payload; DragDrop filters the payload.
            e.Effect = DragDropEffects.Copy;
        }

        private void CMObjectReferenceListEditor_DragDrop(object sender, DragEventArgs e)
        {
            // Only TreeNode drops are handled; the node's Tag must be a NodeHost, and its Path
            // pre-fills ObjectName in the dialog.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                NodeHost c = (NodeHost)((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode")).Tag;
                ValueReference p = new ValueReference() { ObjectName = c.Path };

                ValueReferenceSelectorForm f = new ValueReferenceSelectorForm(mConfig, mHost, p, mShowFilter, mCompatibleTypes);
                if (f.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    ValueReference newItem;
                    newItem = f.Reference;
                    OnBeforeNodeEdited();
                    AddCommand(newItem);
                    OnAfterNodeEdited();
                }
            }
        }
        private void OnCopy(object sender, EventArgs e)
        {
            mCopyFailed = false;
            try
            {
                IDataObject d = new DataObject();
                ArrayList a = new ArrayList();

                // Clones are placed on the clipboard so that later edits to the list do not change
                // the copied data.
                foreach (ValueReference item in (listBox.SelectedItems))
                {
                    ValueReference s = (ValueReference)item.Clone();
                    a.Add(s);
                }
                d.SetData(ClipboardIdentifier, false, a);
                Clipboard.SetDataObject(d);
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ex)
            {
                mCopyFailed = true;
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnPaste(object sender, EventArgs e)
        {
            // Collects only the entries that were actually added so they can be reselected
            // afterwards.
            var addedT = new List<ValueReference>();
            try
            {
                IDataObject iData = Clipboard.GetDataObject();
                if (iData != null && iData.GetDataPresent(ClipboardIdentifier))
                {
                    ArrayList a = (ArrayList)iData.GetData(ClipboardIdentifier);
                    OnBeforeNodeEdited();
                    foreach (ValueReference item in a)
                    {
                        // Each entry goes through AddCommand, so duplicates are rejected one at a
                        // time with a warning; each accepted one also refreshes the list and
                        // raises the event.
                        if (AddCommand(item))
                        {
                            addedT.Add(item);
                        }
                    }
                    OnAfterNodeEdited();
                    CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Runs even after an exception, so the list box always matches the list.
            RefreshList();

            // The pasted entries are selected together, which relies on the MultiExtended
            // selection mode.
            listBox.SelectedIndices.Clear();
            foreach (var item in addedT)
            {
                listBox.SetSelected(listBox.Items.IndexOf(item), true);
            }
        }

        private void OnCut(object sender, EventArgs e)
        {
            // Copy runs first because delete removes the selection that copy reads; a failed copy keeps the entries.
            OnCopy(this, e);
            if (!mCopyFailed)
                OnDelete(this, e);
        }

        /// <summary>
        /// Only SelectedIndex, the first selected row, is moved; for example, index 3 swaps with
        /// index 2 and the selection follows to 2.
        /// </summary>
        private void UpCommand(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex > 0)
            {
                int selectedIndex = listBox.SelectedIndex;
                ValueReference dummy = CMObjectReferenceList[selectedIndex - 1];
                CMObjectReferenceList[selectedIndex - 1] = CMObjectReferenceList[selectedIndex];
                CMObjectReferenceList[selectedIndex] = dummy;

                RefreshList();
                listBox.SelectedIndex = --selectedIndex;
            }
        }

        private void DownCommand(object sender, EventArgs e)
        {
            // The upper bound stops at Count - 2, so the last row cannot move down past the end.
            if (listBox.SelectedIndex >= 0 && listBox.SelectedIndex < CMObjectReferenceList.Count - 1)
            {
                int selectedIndex = listBox.SelectedIndex;
                ValueReference dummy = CMObjectReferenceList[selectedIndex + 1];
                CMObjectReferenceList[selectedIndex + 1] = CMObjectReferenceList[selectedIndex];
                CMObjectReferenceList[selectedIndex] = dummy;

                RefreshList();
                listBox.SelectedIndex = ++selectedIndex;
            }
        }

        #region Events
        /// <summary>
        /// Enabling selects the first row if there is one; disabling clears every selection.
        /// </summary>
        private void CMObjectReferenceListEditor_EnabledChanged(object sender, EventArgs e)
        {
            if (Enabled && (listBox.Items.Count > 0))
            {
                listBox.SelectedItem = listBox.Items[0];
            }
            else if (!Enabled)
            {
                for (int index = 0; index < listBox.Items.Count; index++)
                {
                    listBox.SetSelected(index, false);
                }
            }
        }

        /// <summary>
        /// Keeps the toolbar and context menu state in step with the current selection.
        /// </summary>
        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void listBox_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }
        #endregion

        /// <summary>
        /// Owner-drawn rows get a light coral background when their text contains "[Error]", and
        /// each row is prefixed with its zero-based index, for example "0: ".
        /// </summary>
        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            Graphics g = e.Graphics;

            ListBox list = sender as ListBox;
            // If the sender is not a ListBox, only the background and the focus rectangle are
            // drawn.
            if (list != null)
            {
                if (e.Index >= 0)
                {
                    if(list.Items[e.Index].ToString().Contains("[Error]"))
                    {
                        g.FillRectangle(new SolidBrush(Color.LightCoral), e.Bounds);
                    } 
                    g.DrawString(String.Format("{0}: {1}", e.Index, list.Items[e.Index]), e.Font, new SolidBrush(Color.Black), new PointF(e.Bounds.X, e.Bounds.Y));
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
