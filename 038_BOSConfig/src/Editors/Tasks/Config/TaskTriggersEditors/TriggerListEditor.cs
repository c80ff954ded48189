using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskTriggers;
using UICommon.Controls;

namespace BOSConfig.Editors.Tasks.Config.TaskTriggersEditors
{
    public partial class TriggerListEditor : ConfigControlBase
    {
        private List<IfTrigger> _commandList;
        private IConfig _config;
        private NodeHost _host;
        private bool _allowListScroll;

        //Trigger list resize state variables
        private bool _resizingTriggerList;
        private int _resizeStartCursorY;
        private int _resizeStartHeight;
        private readonly int _minimumHeight;

        public NodeSettingData LastObjectState;
        public NodeSettingData NewObjectState;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClipboardIdentifier { get; set; }

        public TriggerListEditor()
        {
            // Paste only recognises clipboard data stored under this same format name.
            ClipboardIdentifier = "CMtriggers";
            InitializeComponent();
            // Must follow InitializeComponent so the designer height becomes the lower limit for
            // resizing.
            _minimumHeight = Height;
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            ShowTriggers(configuration, (Triggers)value.Value, selectedObject);

            listBox.MouseWheel += listBox_MouseWheel;
            listBox.MouseDown += listBox_MouseDown;
            listBox.MouseLeave += listBox_MouseLeave;
        }

        public void ShowTriggers(IConfig config, Triggers triggers, NodeHost icmObject)
        {
            // This keeps a reference to the Triggers object's own list, so every add, edit, delete
            // and paste changes that object directly.
            _commandList = triggers.TriggerList;
            _config = config;
            _host = icmObject;

            listBox.ContextMenuStrip = contextMenuStripRightClick;

            RefreshList();
        }

        public void RefreshList()
        {
            // List<T> raises no change notifications, so the binding is cleared and set again to
            // make the list box show inserts and removals; a new BindingContext drops the cached
            // position, which Mono selects on binding even when removals put it past the end.
            listBox.DataSource = null;
            listBox.BindingContext = new BindingContext();
            listBox.DataSource = _commandList;
            listBox.ClearSelected();
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Handles the Click event of the Add button and the Add context menu item.
        /// This method is called when the user wants to add a new If trigger.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The e contains the event data.</param>
        private void ifTriggerToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            var trigger = new IfTrigger();

            IfTriggerForm f = new IfTriggerForm();
            f.Edit(trigger, _config, _host);
            f.ShowDialog(this.ParentForm);
            
            if (f.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                OnBeforeNodeEdited();
                trigger.Init(_host);
                AddCommand(trigger);
                OnAfterNodeEdited();
            }
        }

        /// <summary>
        /// Checks if the given command can be added to the list of commands.
        /// </summary>
        /// <param name="command">The command to be added.</param>
        /// <param name="editedCommand">The edited command.</param>
        /// <returns>True if the command can be added, false otherwise.</returns>
        private bool CheckIfCanBeAdded(IfTrigger command, IfTrigger editedCommand)
        {
            // Duplicates are found by display text, not by reference. The edited trigger itself is
            // skipped by reference. The first clash shows a warning and refuses the add. An empty
            // list always passes.
            foreach (IfTrigger comm in _commandList)
            {
                if (editedCommand == null || editedCommand != comm)
                {
                    if (comm.ToString() == command.ToString())
                    {
                        MessageBox.Show(this, "Trigger " + comm + " already exists.", "",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a command to the command list.
        /// </summary>
        /// <param name="comm">The command to be added.</param>
        /// <returns>True if the command is successfully added; otherwise, false.</returns>
        private bool AddCommand(IfTrigger comm)
        {
            if (CheckIfCanBeAdded(comm, null))
            {
                comm.Init(_host);
                
                int index = listBox.SelectedIndex;
                // Inserts just after the selected item, unless the selection is the last item or
                // there is none. Example: 5 items with index 2 selected puts the new one at 3;
                // index 4 or -1 appends it.
                if (index >= 0 && index < listBox.Items.Count - 1)
                {
                    index++;
                    _commandList.Insert(index, comm);
                }
                else
                    _commandList.Add(comm);

                RefreshList();
                // Selecting the new item makes the next add or paste go after it, so pasted items
                // keep their clipboard order.
                listBox.SelectedItem = comm;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles the Click event of the EditComm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void EditComm_Click(object sender, System.EventArgs e)
        {
            if (listBox.SelectedItem != null)
            {
                IfTrigger selectedSource = (IfTrigger)listBox.SelectedItem;
                IfTriggerForm f = new IfTriggerForm();

                // The dialog edits a clone, so cancelling leaves the listed trigger unchanged.
                f.Edit((IfTrigger)selectedSource.Clone(), _config, _host);

                if (f.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    IfTrigger comm = f.Trigger;

                    if (CheckIfCanBeAdded(comm, selectedSource))
                    {
                        OnBeforeNodeEdited();
                        // The original is removed and the edited trigger takes its place in the
                        // list.
                        int index = _commandList.IndexOf(selectedSource);
                        _commandList.Remove(selectedSource);
                        comm.Init(_host);
                        _commandList.Insert(index, comm);
                        RefreshList();
                        listBox.SelectedItem = comm;
                        OnAfterNodeEdited();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the deletion of a node.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnNodeDelete(object sender, EventArgs e)
        {
            // SelectedItems is in index order, so this is the highest selected index. It needs at
            // least one selection; the Delete button and menu item are disabled otherwise.
            int selectedItemIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
            IfTrigger nextSelectedItem = new IfTrigger();

            // The next selection is chosen before removing, because RefreshList clears the
            // selection and shifts indices. The item after the highest selected one is never
            // itself selected.
            if (selectedItemIndex < listBox.Items.Count - 1)
                nextSelectedItem = (IfTrigger)listBox.Items[selectedItemIndex + 1];
            else if (selectedItemIndex == listBox.Items.Count - 1)
            {
                // When the selection reaches the end, walk back to the nearest unselected item.
                for (int i = listBox.Items.Count - 1; i >= 0; i--)
                {
                    if (!listBox.SelectedItems.Contains(listBox.Items[i]))
                    {
                        nextSelectedItem = (IfTrigger)listBox.Items[i];
                        break;
                    }
                    // Stays null when every item is selected, so nothing is reselected afterwards.
                    nextSelectedItem = null;
                }
            }

            OnBeforeNodeEdited();

            // Removes from the backing list, not from the list box, so the SelectedItems
            // collection being enumerated is not changed.
            foreach (IfTrigger comm in listBox.SelectedItems)
                _commandList.Remove(comm);

            OnAfterNodeEdited();

            RefreshList();

            if (nextSelectedItem != null)
                listBox.SelectedItem = nextSelectedItem;
        }

        /// <summary>
        /// Handles the copy event for the selected items in the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnNodeCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject data = new DataObject();
                System.Collections.ArrayList commands = new System.Collections.ArrayList();

                foreach (IfTrigger comm in listBox.SelectedItems)
                {
                    // Clones go to the clipboard, so later edits or deletes in the list do not
                    // change what was copied.
                    IfTrigger newComm = (IfTrigger)comm.Clone();
                    commands.Add(newComm);
                }

                data.SetData(ClipboardIdentifier, false, commands);
                Clipboard.SetDataObject(data);
                // Refreshes the button state so Paste becomes enabled right after a copy.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, @"Error copying data from clipboard. Error message:" +
                    Environment.NewLine + ex.Message, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Handles the paste event for the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnNodePaste(object sender, EventArgs e)
        {
            List<IfTrigger> addedItems = new List<IfTrigger>();

            try
            {
                //Assigns the IDataObject from the clipboard.
                IDataObject dataObject = Clipboard.GetDataObject();

                //Checks if the clipboard data contains the specified identifier.
                if (dataObject.GetDataPresent(ClipboardIdentifier))
                {
                    //Retrieves the clipboard data.
                    System.Collections.ArrayList commands = (System.Collections.ArrayList)dataObject.GetData(ClipboardIdentifier);

                    OnBeforeNodeEdited();

                    foreach (IfTrigger comm in commands)
                    {
                        // Each item goes through the duplicate check, so clashing items are
                        // skipped with a warning and the rest are still added.
                        if (AddCommand(comm))
                            addedItems.Add(comm);
                    }

                    OnAfterNodeEdited();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, @"Error copying data from clipboard. Error message:" +
                    Environment.NewLine + ex.Message, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            // Runs even after an exception, so the list shows any items added before the failure.
            RefreshList();
            // AddCommand leaves only the last added item selected, so every pasted item is
            // selected again here. Refused duplicates are not in addedItems.
            listBox.SelectedIndices.Clear();

            foreach (IfTrigger item in addedItems)
                listBox.SetSelected(listBox.Items.IndexOf(item), true);
        }

        /// <summary>
        /// Handles the cut event for the selected items in the list.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void OnNodeCut(object sender, EventArgs e)
        {
            // Copy must run before delete, because delete clears the selection that copy reads.
            OnNodeCopy(this, null);
            OnNodeDelete(this, null);
        }

        /// <summary>
        /// Updates the enabled state of the various buttons and context menu items based on the current state of the application.
        /// </summary>
        private void EnableButtonsAndContextMenuStripItems()
        {
            toolStripButtonDelete.Enabled = toolStripButtonCopy.Enabled = toolStripButtonCut.Enabled = listBox.SelectedItems.Count != 0;
            ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgCut.Enabled = listBox.SelectedItems.Count != 0;
            // Edit needs exactly one selected item; delete, copy and cut need at least one.
            toolStripButtonEdit.Enabled = ToolStripMenuItemSvgEdit.Enabled = listBox.SelectedItems.Count == 1;

            IDataObject dataObject = Clipboard.GetDataObject();

            // Paste is offered only when the clipboard holds data in this control's own format.
            if (dataObject != null && dataObject.GetDataPresent(ClipboardIdentifier))
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            else
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
        }

        /// <summary>
        /// Event handler for the SelectedIndexChanged event of the list box control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Event handler for when the listbox receives focus.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void listBox_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Event handler for the Draw Item event of the list box control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The DrawItemEventArgs that contains the event data.</param>
        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Owner drawing can be asked to draw index -1, for example when the list is empty.
            if (e.Index < 0) return;

            var item = ((ListBox)sender).Items[e.Index].ToString();
            var rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

            Color backColor, foreColor;

            // The selection colours take precedence over the error highlight.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backColor = e.BackColor;
                foreColor = Color.White;
            }
            else if (item.Contains("[Error]"))
            {
                backColor = Color.LightCoral;
                foreColor = Color.Black;
            }
            else
            {
                backColor = e.BackColor;
                foreColor = e.ForeColor;
            }

            using (var backBrush = new SolidBrush(backColor))
                e.Graphics.FillRectangle(backBrush, rect);

            TextRenderer.DrawText(e.Graphics, item, e.Font, rect, foreColor, TextFormatFlags.VerticalCenter);

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Handles the MouseDown event of the listBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        private void listBox_MouseDown(object sender, MouseEventArgs e)
        {
            // The flag is true only between a mouse press in the list and the mouse leaving it.
            _allowListScroll = true;
            listBox.Focus();
        }

        /// <summary>
        /// Handles the MouseLeave event of the listBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        private void listBox_MouseLeave(object sender, EventArgs e)
        {
            _allowListScroll = false;
        }

        /// <summary>
        /// Event handler for the MouseWheel event of the list box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        private void listBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ScrollParent.ScrollParentIfNeeded(this, _allowListScroll, e);
        }

        /// <summary>
        /// Handles the Paint event of the panelResizeGrip control.
        /// Draws the resize grip icon in the center of the panel.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The paint event data.</param>
        private void panelResizeGrip_Paint(object sender, PaintEventArgs e)
        {
            int centerX = panelResizeGrip.Width / 2;
            int centerY = panelResizeGrip.Height / 2;

            using (var brush = new SolidBrush(SystemColors.ControlDark))
            {
                for (int dot = -1; dot <= 1; dot++)
                {
                    // Draws three 2x2 dots 6 pixels apart. Example: width 770 gives centerX 385
                    // and dots starting at x 378, 384 and 390.
                    e.Graphics.FillRectangle(brush, centerX + dot * 6 - 1, centerY - 1, 2, 2);
                }
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the resize grip panel.
        /// Initiates the trigger list resize operation.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The mouse event data.</param>
        private void panelResizeGrip_MouseDown(object sender, MouseEventArgs e)
        {
            _resizingTriggerList = true;
            _resizeStartCursorY = Cursor.Position.Y;
            _resizeStartHeight = Height;
            // Capture keeps MouseMove and MouseUp arriving while the pointer is outside the 6
            // pixel grip.
            panelResizeGrip.Capture = true;
        }

        /// <summary>
        /// Handles the MouseMove event of the resize grip panel.
        /// Updates the control height based on the vertical mouse movement during a resize operation.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The mouse event data.</param>
        private void panelResizeGrip_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_resizingTriggerList)
            {
                return;
            }

            // Uses screen coordinates, not e.Y, because the grip moves down with the control as
            // Height changes, so panel-relative positions would drift. Example: start height 85
            // and cursor down 30 gives 115; cursor up 40 gives 45, which is clamped to 85.
            int deltaY = Cursor.Position.Y - _resizeStartCursorY;
            Height = Math.Max(_minimumHeight, _resizeStartHeight + deltaY);
        }

        /// <summary>
        /// Handles the MouseUp event of the resize grip panel.
        /// Ends the resize operation.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The mouse event data.</param>
        private void panelResizeGrip_MouseUp(object sender, MouseEventArgs e)
        {
            _resizingTriggerList = false;
            panelResizeGrip.Capture = false;
        }
    }
}
