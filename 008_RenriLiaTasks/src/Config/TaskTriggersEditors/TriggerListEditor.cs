using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Config.Interfaces;

using BOSCommon.Config.Controls;

using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskTriggers;

namespace RenriLia.Tasks.Config.TaskTriggersEditors
{
    /// <summary>
    /// List of cummands
    /// </summary>
    public partial class TriggerListEditor : ConfigControlBase
    {
        private System.Collections.Generic.List<IfTrigger> mCommandList;
        private IConfig mConfig;
        private NodeHost mHost;
        private string mClipboardIdentifier;

        public NodeSettingData LastObjectState;
        public NodeSettingData NewObjectState;

        /// <summary>
        /// C'tor
        /// </summary>
        public TriggerListEditor()
        {
            // Default clipboard format name. Editors given a different identifier cannot paste
            // each other's triggers.
            ClipboardIdentifier = "CMtriggers";
            InitializeComponent();
        }

        /// <summary>
        /// Identifier used in clipboard copying/pasting
        /// </summary>
        public string ClipboardIdentifier
        {
            get
            {
                return mClipboardIdentifier;
            }
            set
            {
                mClipboardIdentifier = value;
            }
        }

        /// <summary>
        /// Load triggers
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // value.Value must be a Triggers instance; anything else makes this cast throw.
            ShowTriggers(configuration, (Triggers)value.Value, selectedObject);
        }

        /// <summary>
        /// Shows triggers
        /// </summary>
        public void ShowTriggers(IConfig config, Triggers triggers, NodeHost icmObject)
        {
            // The list is shared by reference, so every add, edit and delete here changes the
            // Triggers object passed in.
            mCommandList = triggers.TriggerList;
            mConfig      = config;
            mHost        = icmObject;

            //Set right-click menu
            listBox.ContextMenuStrip = contextMenuStripRightClick;

            // Update display
            RefreshList();
        }
        
        /// <summary>
        /// Recreates display of elements.
        /// </summary>
        public void RefreshList()
        {
            // Refresh display
            listBox.DataSource = null;
            // Resetting to null and then assigning the same list forces a rebind, since List<T>
            // raises no change notifications.
            listBox.DataSource = mCommandList;
            // Rebinding leaves no selection, so callers that want an item selected must select it
            // after this call.
            listBox.ClearSelected();

            //Set max height of the UserControl
            Height = 50 + listBox.Items.Count * listBox.ItemHeight;

            //Enable buttons
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// if trigger context menu Selected
        /// </summary>
        private void ifTriggerToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            IfTrigger comm = new IfTrigger();
            IfTriggerForm frm = new IfTriggerForm();
            frm.Edit(comm, mConfig, mHost);
            frm.ShowDialog(ParentForm);
            if (frm.DialogResult == DialogResult.OK)
            {
                // Only an accepted dialog changes the list; each change sits between
                // OnBeforeNodeEdited and OnAfterNodeEdited.
                OnBeforeNodeEdited();
                comm.Init(mHost, null);
                AddCommand(comm);
                OnAfterNodeEdited();
            }
        }

        /// <summary>
        /// Check if command can be added (no same one must already exists)
        /// </summary>
        private bool CheckIfCanBeAdded(IfTrigger command, IfTrigger editedCommand)
        {
            foreach (IfTrigger comm in mCommandList)
            {
                // The trigger being edited is skipped, so it may keep its own text.
                if (editedCommand == null || editedCommand != comm)
                {
                    // Duplicates are found by display text, not by reference. The first match
                    // shows a warning and rejects the trigger.
                    if (comm.ToString() == command.ToString())
                    {
                        MessageBox.Show(this, "Trigger " + comm + " already exists.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds command to the list
        /// </summary>
        private bool AddCommand(IfTrigger comm)
        {
            if (CheckIfCanBeAdded(comm, null))
            {
                comm.Init(mHost, null);
                int idx = listBox.SelectedIndex;
                // The new trigger goes after the selected one unless nothing or the last item is
                // selected; then it is appended. With 5 items and index 2 selected, it goes to
                // index 3; with index 4 selected, it is appended.
                if (idx >= 0 && idx < listBox.Items.Count - 1)
                {
                    idx++;
                    mCommandList.Insert(idx, comm);
                }
                else
                    mCommandList.Add(comm);

                RefreshList();

                // RefreshList cleared the selection, so the added trigger is selected again by
                // reference.
                listBox.SelectedItem = comm;
                return true;
            }
            return false;
        }
     
        private void EditComm_Click(object sender, EventArgs e)
        {
            if (listBox.SelectedItem != null)
            {
                IfTrigger comm = (IfTrigger)listBox.SelectedItem;
                IfTriggerForm frm = new IfTriggerForm();
                // The dialog works on a clone, so Cancel leaves the listed trigger unchanged.
                frm.Edit((IfTrigger)comm.Clone(), mConfig, mHost);
                if (frm.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    IfTrigger comm1 = frm.Trigger;
                    if (CheckIfCanBeAdded(comm1, comm))
                    {
                        OnBeforeNodeEdited();
                        // The old entry is removed and the edited trigger takes its place in the
                        // list.
                        int idx = mCommandList.IndexOf(comm);
                        mCommandList.Remove(comm);
                        comm1.Init(mHost, null);
                        mCommandList.Insert(idx, comm1);
                        RefreshList();
                        listBox.SelectedItem = comm1;
                        OnAfterNodeEdited();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes node when delete button is clicked.
        /// </summary>
        private void OnNodeDelete(object sender, EventArgs e)
        {
            // The index of the last selected item is used to find the item to select later.
            int selIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
            // The anchor is taken before removal because the indices shift afterwards.
            IfTrigger selItem = new IfTrigger();

            // Trying to remember element just below. If the last element is
            // deleted then the nearest unselected element above is remembered.
            if (selIndex < listBox.Items.Count - 1)
                selItem = (IfTrigger)listBox.Items[selIndex + 1];
            else if (selIndex == listBox.Items.Count - 1)
            {
                // Scans upward for the nearest unselected item. With A,B,C,D and C,D selected, B
                // is chosen. If every item from the end up is selected, selItem stays null and
                // nothing is selected again.
                for(int i = listBox.Items.Count - 1; i >= 0; i--)
                {
                    if(!listBox.SelectedItems.Contains(listBox.Items[i]))
                    {
                        selItem = (IfTrigger)listBox.Items[i];
                        break;
                    }
                    selItem = null;
                }
            }
              
            OnBeforeNodeEdited();

            // Delete selected object.
            foreach (IfTrigger command in listBox.SelectedItems)
                mCommandList.Remove(command);

            // Save changes.
            OnAfterNodeEdited();

      
            // RefreshList clears the selection, so the anchor is restored afterwards.
            RefreshList();
            if (selItem != null)
                listBox.SelectedItem = selItem;
        }
        
        /// <summary>
        /// Copies node when copy button is clicked.
        /// </summary>
        private void OnNodeCopy(object sender, EventArgs e)
        {
            try
            {
                // Data is stored only under ClipboardIdentifier, which is the format that paste
                // and the paste button check for.
                IDataObject clipboard = new DataObject();
                ArrayList data = new ArrayList();
                foreach (IfTrigger comm in listBox.SelectedItems)
                {
                    // Clones are stored, so later edits in the list do not change what gets
                    // pasted.
                    IfTrigger comm1 = (IfTrigger)comm.Clone();
                    data.Add(comm1);
                }
                // Store node data to internal clipboard
                clipboard.SetData(ClipboardIdentifier, false, data);
                // Store node data to system clipboard
                Clipboard.SetDataObject(clipboard);
                // Enable/Disable editor buttons/menus
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Pastes node when paste button is clicked.
        /// </summary>
        private void OnNodePaste(object sender, EventArgs e)
        {
            List<IfTrigger> commands = new List<IfTrigger>();
            try
            {
                // Get data from internal clipboard
                IDataObject idata = Clipboard.GetDataObject();
                // Get data from internal clipboard
                if (idata.GetDataPresent(ClipboardIdentifier))
                {
                    ArrayList rcl = (ArrayList)idata.GetData(ClipboardIdentifier);
                    OnBeforeNodeEdited();
                    // Each accepted trigger becomes the selection, so the next one goes right
                    // after it. With index 1 selected, pasting X,Y gives X at 2 and Y at 3.
                    // Duplicates are skipped, each with its own warning.
                    foreach (IfTrigger comm in rcl)
                    {
                        if (AddCommand(comm))
                        {
                            commands.Add(comm);
                        }
                    }
                    OnAfterNodeEdited();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Runs even after a paste error, so the display matches whatever was added.
            RefreshList();

            listBox.SelectedIndices.Clear();
            foreach (IfTrigger comm in commands)
            {
                // Only triggers that were really added are selected again, looked up by reference.
                listBox.SetSelected(listBox.Items.IndexOf(comm), true);
            }

        }

        /// <summary>
        /// Removes node when cut button is clicked.
        /// </summary>
        private void OnNodeCut(object sender, EventArgs e)
        {
            // Copy node to clipboard.
            OnNodeCopy(this, null);

            // Delete node.
            OnNodeDelete(this, null);
        }

        /// <summary>
        /// Enables button anfd menuitems depending on how many items are selected
        /// </summary>
        private void EnableButtonsAndContextMenuStripItems()
        {
            // Delete, copy and cut need at least one selected item. Edit needs exactly one.
            toolStripButtonCopy.Enabled =
            toolStripButtonDelete.Enabled =
            ToolStripMenuItemSvgDelete.Enabled =
            toolStripButtonCut.Enabled =
            ToolStripMenuItemSvgCopy.Enabled =
            ToolStripMenuItemSvgCut.Enabled = listBox.SelectedItems.Count != 0;

            toolStripButtonEdit.Enabled =
            ToolStripMenuItemSvgEdit.Enabled = listBox.SelectedItems.Count == 1;

            IDataObject idata = Clipboard.GetDataObject();
            // GetDataObject can return null. Paste stays disabled unless the clipboard holds this
            // control's format.
            if (idata != null && idata.GetDataPresent(ClipboardIdentifier))
            {
                // IT'S POSSIBLE TO PASTE only data with exact format type
                // is stored in clipboard.
                toolStripButtonPaste.Enabled =
                ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled =
                ToolStripMenuItemSvgPaste.Enabled = false;
            }
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void listBox_Enter(object sender, EventArgs e)
        {
            //Because List dont need contextMenuStrip to be active (if comboe is click after list)
            EnableButtonsAndContextMenuStripItems();
        }
    }
}
