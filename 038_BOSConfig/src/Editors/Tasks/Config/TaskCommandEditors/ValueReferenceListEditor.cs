/*
 * Edits a list of ValueReference entries in a list box bound directly to CMObjectReferenceList.
 * LoadControl or ShowCMObjectReferences supplies that list together with the config, host, show
 * filter and type list, which are all passed on to ValueReferenceSelectorForm. Adding, editing,
 * drag-drop and paste change the shared list in place and then call RefreshList to rebind the list
 * box. The clipboard stores cloned entries under the ClipboardIdentifier format, and Cut is a Copy
 * followed by a Delete. CMObjectReferenceListChanged is raised after adds, edits, deletes and
 * pastes, while Up and Down reorder entries without raising it.
 */
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common;
using System.Windows.Forms;
using System.ComponentModel;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Node.Settings;
using BOSConfig.Editors.Common.Config.Controls;
using BOSCommon;
using BOSCommon.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using Newtonsoft.Json;
using BOSCommon.References;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public partial class ValueReferenceListEditor : ConfigControlBase
    {
        private IConfig _config;
        /// <summary>
        /// Host node; it is passed to the selector form, and AddCommand calls Init on each new
        /// reference with it when it is not null.
        /// </summary>
        private NodeHost _host;
        private List<string> _compatibleTypes;
        /// <summary>
        /// True from a mouse press inside the list until the mouse leaves it; passed to the scroll
        /// helper on every wheel event.
        /// </summary>
        private bool _allowListScroll;
        private ShowFilter _showFilter;
        /// <summary>
        /// Set by OnCopy so that OnCut can tell whether to go on with the delete.
        /// </summary>
        private bool _copyFailed;

        public ValueReferenceListEditor()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The identifier set here is replaced with "ObjectReferenceList" whenever LoadControl
        /// runs.
        /// </summary>
        public ValueReferenceListEditor(TaskClipboardEnum clipboardIdentifier)
        {
            ClipboardIdentifier = "CM" + clipboardIdentifier.ToString();
            InitializeComponent();
        }

        /// <summary>
        /// Handlers receive the editor's own list instance, the same object the list box is bound
        /// to, not a copy.
        /// </summary>
        public delegate void CMObjectReferenceListChangedDelegate(List<ValueReference> newPropertyList);
        public event CMObjectReferenceListChangedDelegate CMObjectReferenceListChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClipboardIdentifier { get; set; }

        /// <summary>
        /// When true, RefreshList sorts the list by display text and hides the Up/Down buttons,
        /// since a manual order would be lost on the next sort.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Sorted { get; set; }

        /// <summary>
        /// Because ShowCMObjectReferences assigns the caller's list here, every edit also changes
        /// the list the caller passed in, such as value.Value in LoadControl.
        /// </summary>
        public List<ValueReference> CMObjectReferenceList = new List<ValueReference>();


        public override bool Docked => true;

        /// <summary>
        /// value.Value is cast to List&lt;ValueReference&gt;, so any other type throws
        /// InvalidCastException at this point.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // Paste accepts only clipboard data stored under this same format name, so entries
            // move between editors that share this identifier.
            ClipboardIdentifier = "ObjectReferenceList";
            _showFilter = value.Attribute.ObjectListShowFilter;
            var objectTypes = value.ObjectListTypes;
            ShowCMObjectReferences(configuration, (List<ValueReference>)value.Value, selectedObject, objectTypes, _showFilter);

            listBox.MouseWheel += listBox_MouseWheel;
            listBox.MouseDown += listBox_MouseDown;
            listBox.MouseLeave += listBox_MouseLeave;

        }

        public void ShowCMObjectReferences(IConfig config, List<ValueReference> references, NodeHost icmobject, List<string> compatibleTypes, ShowFilter showFilter)
        {
            _compatibleTypes = compatibleTypes;
            CMObjectReferenceList = references;
            _config = config;
            _host = icmobject;
            _showFilter = showFilter;

            RefreshList();
        }

        /// <summary>
        /// Every change to the list goes through here, because a List&lt;T&gt; raises no change
        /// notifications and the list box only shows new contents after it is bound again.
        /// </summary>
        public void RefreshList()
        {
            if (Sorted)
            {
                // The ListBox cannot sort while it has a DataSource, so the bound list is sorted by
                // its display text instead.
                CMObjectReferenceList?.Sort((a, b) => string.Compare(a?.ToString(), b?.ToString(), StringComparison.CurrentCulture));
                toolStripButtonUp.Visible = false;
                toolStripButtonDown.Visible = false;
                toolStripSeparator5.Visible = false;
                // Owner drawing is switched off in sorted mode, so items are drawn by the list box
                // from their display text.
                listBox.DrawMode = DrawMode.Normal;
            }

            // Clearing the DataSource and giving the list box a new BindingContext drops the old
            // currency manager, so binding the same list instance again reloads all items.
            listBox.DataSource = null;
            listBox.BindingContext = new BindingContext();
            listBox.DataSource = CMObjectReferenceList;

            // Selection is cleared after each rebind, so callers that want an item selected, such
            // as AddCommand or OnPaste, set it after this call.
            listBox.ClearSelected();
            listBox.ContextMenuStrip = contextMenuStripRightClick;
            EnableButtonsAndContextMenuStripItems();
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            toolStripButtonDelete.Enabled = toolStripButtonEdit.Enabled = toolStripButtonCopy.Enabled
                = toolStripButtonCut.Enabled = listBox.SelectedItems.Count != 0;
            ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgEdit.Enabled = ToolStripMenuItemSvgCopy.Enabled
                = ToolStripMenuItemSvgCut.Enabled = listBox.SelectedItems.Count != 0;

            // This overrides the chained assignment above: with three items selected, Delete, Copy
            // and Cut stay enabled but Edit is disabled.
            toolStripButtonEdit.Enabled = listBox.SelectedItems.Count == 1;
            ToolStripMenuItemSvgEdit.Enabled = listBox.SelectedItems.Count == 1;

            // Paste is enabled only while the clipboard holds data under ClipboardIdentifier.
            IDataObject data = Clipboard.GetDataObject();
            if (data != null && data.GetDataPresent(ClipboardIdentifier) == true)
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
            }
        }

        /// <summary>
        /// Two entries are treated as duplicates when both ObjectName and PropertyName match.
        /// Example: with A.X in the list, adding A.X warns and returns false, while editing A.X and
        /// keeping A.X passes because the entry being edited is skipped.
        /// </summary>
        private bool CheckIfCanBeAdded(ValueReference command, ValueReference editedCommand)
        {
            foreach (var item in CMObjectReferenceList)
            {
                if (editedCommand != null && editedCommand == item)
                {
                    continue;
                }

                if (item.ObjectName == command.ObjectName && item.PropertyName == command.PropertyName)
                {
                    MessageBox.Show(this, "Property " + item.ObjectName + "." + item.PropertyName + " already exists.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The new entry goes right after the selected item, or is appended when nothing is
        /// selected or the last item is. Example: with 5 items and index 1 selected, it is inserted
        /// at 2; with index 4 selected, it is appended. After the insert the list is rebound and
        /// the new entry is selected, so a run of pastes keeps the clipboard order.
        /// </summary>
        private bool AddCommand(ValueReference reference)
        {
            if (CheckIfCanBeAdded(reference, null))
            {
                if (_host != null)
                {
                    reference.Init(_host);
                }

                var selectedIndex = listBox.SelectedIndex;
                if (selectedIndex >= 0 && selectedIndex < listBox.Items.Count - 1)
                {
                    selectedIndex += 1;
                    CMObjectReferenceList.Insert(selectedIndex, reference);
                }
                else
                {
                    CMObjectReferenceList.Add(reference);
                }
                CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);
                RefreshList();
                listBox.SelectedItem = reference;

                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty reference seeds the dialog, and the entry that gets added is form.Reference. A
        /// duplicate is refused inside AddCommand, but OnBeforeNodeEdited and OnAfterNodeEdited
        /// still run around that attempt.
        /// </summary>
        private void OnAdd(object sender, EventArgs e)
        {
            var reference = new ValueReference();
            var form = new ValueReferenceSelectorForm(_config, _host, reference, _showFilter, _compatibleTypes);
            if (form.ShowDialog(ParentForm) == DialogResult.OK)
            {
                ValueReference newComm = form.Reference;
                OnBeforeNodeEdited();
                AddCommand(newComm);
                OnAfterNodeEdited();
            }
        }

        private void OnEdit(object sender, EventArgs e)
        {
            if (listBox.SelectedItem == null)
            {
                return;
            }

            var selectedReference = (ValueReference)listBox.SelectedItem;
            // The dialog edits a clone, so cancelling or failing the duplicate check leaves the
            // stored entry unchanged.
            var selectorForm = new ValueReferenceSelectorForm(_config, _host, (ValueReference)selectedReference.Clone(), _showFilter, _compatibleTypes);
            if (selectorForm.ShowDialog(ParentForm) == DialogResult.OK)
            {
                ValueReference newComm = selectorForm.Reference;
                if (CheckIfCanBeAdded(selectorForm.Reference, selectedReference))
                {
                    OnBeforeNodeEdited();
                    // The list box is bound to this same list, so its SelectedIndex is also the
                    // position in CMObjectReferenceList.
                    CMObjectReferenceList[listBox.SelectedIndex] = newComm;
                    OnAfterNodeEdited();
                    RefreshList();
                    listBox.SelectedItem = newComm;
                    CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);
                }
            }
        }

        /// <summary>
        /// Before removing, the item to select afterwards is chosen. It is the item after the last
        /// selected one, or, when that one is at the end, the nearest unselected item scanning
        /// backwards. Example: in A B C D with B and D selected, the scan from D finds C; with A
        /// and B selected, C is taken; if every item is selected, nothing is reselected.
        /// </summary>
        private void OnDelete(object sender, EventArgs e)
        {
            if (listBox.SelectedItems.Count == 0)
            {
                return;
            }

            var lastSelectedItemIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
            ValueReference selectedItem = new ValueReference();
            if (lastSelectedItemIndex < (listBox.Items.Count - 1))
            {
                selectedItem = (ValueReference)listBox.Items[lastSelectedItemIndex + 1];
            }
            else if (lastSelectedItemIndex == listBox.Items.Count - 1)
            {
                for (int i = listBox.Items.Count - 1; i >= 0; i--)
                {
                    if (!listBox.SelectedItems.Contains(listBox.Items[i]))
                    {
                        selectedItem = (ValueReference)listBox.Items[i];
                        break;
                    }
                    selectedItem = null;
                }
            }

            OnBeforeNodeEdited();
            foreach (ValueReference item in listBox.SelectedItems)
            {
                CMObjectReferenceList.Remove((item));
            }
            OnAfterNodeEdited();
            CMObjectReferenceListChanged?.Invoke(CMObjectReferenceList);
            RefreshList();

            if (selectedItem != null)
            {
                listBox.SelectedItem = selectedItem;
            }
        }

        private void CMObjectReferenceListEditor_DragOver(object sender, DragEventArgs e)
        {
            // Every drag is shown as a copy; DragDrop then ignores anything that is not a tree
            // node.
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// The dropped tree node's Tag is read as a NodeHost, and its Path prefills ObjectName so
        /// the user only has to choose the rest in the selector form.
        /// </summary>
        private void CMObjectReferenceListEditor_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
            {
                NodeHost reference = (NodeHost)((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode")).Tag;

                var referenceCommand = new ValueReference
                {
                    ObjectName = reference.Path,
                };
                var reff = referenceCommand;
                ValueReferenceSelectorForm rsf = new ValueReferenceSelectorForm(_config, _host, reff, _showFilter, _compatibleTypes);
                if (rsf.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    ValueReference newComm = rsf.Reference;
                    OnBeforeNodeEdited();
                    AddCommand(newComm);
                    OnAfterNodeEdited();
                }
            }
        }

        private void OnCopy(object sender, EventArgs e)
        {
            _copyFailed = false;
            try
            {
                IDataObject data = new DataObject();
                ArrayList list = new ArrayList();
                foreach (var item in listBox.SelectedItems)
                {
                    // Entries are cloned, so later edits in this list do not change what was
                    // placed on the clipboard.
                    ValueReference newCommand = (ValueReference)((ValueReference)item).Clone();
                    list.Add(newCommand);
                }
                data.SetData(ClipboardIdentifier, false, list);
                Clipboard.SetDataObject(data);
                // Buttons are refreshed so that Paste becomes enabled right after a copy.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ex)
            {
                _copyFailed = true;
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Each clipboard entry goes through AddCommand, so duplicates are warned about and
        /// skipped; only the entries that were accepted are collected and selected at the end.
        /// </summary>
        private void OnPaste(object sender, EventArgs e)
        {
            List<ValueReference> list = new List<ValueReference>();

            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent(ClipboardIdentifier))
                {
                    ArrayList al = (ArrayList)data.GetData(ClipboardIdentifier);

                    OnBeforeNodeEdited();
                    foreach (ValueReference item in al)
                    {
                        if (AddCommand(item))
                        {
                            list.Add(item);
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
            // This runs even when the clipboard had no matching data or reading it threw, so the
            // list is always rebound.
            RefreshList();
            listBox.SelectedIndices.Clear();
            foreach (var item in list)
            {
                // RefreshList cleared the selection, so the pasted entries are selected again here
                // by looking up their positions.
                listBox.SetSelected(listBox.Items.IndexOf(item), true);
            }
        }

        private void OnCut(object sender, EventArgs e)
        {
            // Cut is a copy followed by a delete. The delete is skipped if the copy fails, so the
            // entries are kept.
            OnCopy(this, e);
            if (!_copyFailed)
            {
                OnDelete(this, e);
            }
        }

        /// <summary>
        /// Swaps the first selected entry with the one above it and moves the selection with it.
        /// Example: with index 2 selected, entries 1 and 2 are swapped and index 1 ends up
        /// selected.
        /// </summary>
        private void UpCommand(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex > 0)
            {
                int ind = listBox.SelectedIndex;
                var temp = CMObjectReferenceList[ind - 1];
                CMObjectReferenceList[ind - 1] = CMObjectReferenceList[ind];
                CMObjectReferenceList[ind] = temp;
                RefreshList();
                listBox.SelectedIndex = ind = ind - 1;
            }
        }

        private void DownCommand(object sender, EventArgs e)
        {
            // The upper bound ensures there is an entry below; with 3 items, index 2 does nothing.
            if (listBox.SelectedIndex >= 0 && listBox.SelectedIndex < CMObjectReferenceList.Count - 1)
            {
                int ind = listBox.SelectedIndex;
                var temp = CMObjectReferenceList[ind + 1];
                CMObjectReferenceList[ind + 1] = CMObjectReferenceList[ind];
                CMObjectReferenceList[ind] = temp;
                RefreshList();
                listBox.SelectedIndex = ind = ind + 1;
            }
        }

        /// <summary>
        /// Enabling the control selects the first item when there is one; disabling it clears every
        /// selection.
        /// </summary>
        private void CMObjectReferenceListEditor_EnabledChanged(object sender, EventArgs e)
        {
            if (Enabled && listBox.Items.Count > 0)
            {
                listBox.SelectedItem = listBox.Items[0];
                return;
            }
            if (!Enabled)
            {
                for (int i = 0; i < listBox.Items.Count; i++)
                {
                    listBox.SetSelected(i, false);
                }
            }
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void listBox_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }
        /// <summary>
        /// Focusing the list box lets it receive wheel events, and the flag is kept set until the
        /// mouse leaves the list.
        /// </summary>
        private void listBox_MouseDown(object sender, MouseEventArgs e)
        {
            _allowListScroll = true;
            listBox.Focus();
        }
        private void listBox_MouseLeave(object sender, EventArgs e)
        {
            _allowListScroll = false;
        }
        private void listBox_MouseWheel(object sender, MouseEventArgs e)
        {
            Editors.Common.Config.Helpers.ScrollParent.ScrollParentIfNeeded(this, _allowListScroll, e);
        }

    }
}
