/*
 * Lets the user edit an ordered list of math operations through a toolbar, a right-click menu and
 * a list box. LoadControl or LoadSubControls takes the list by reference, so every add, edit,
 * delete, paste and move changes the caller's list directly. After each change RefreshList
 * re-marks the first operation, re-initialises every entry against the host and rebinds the list
 * box. Changes that go through the dialog or the clipboard are wrapped in OnBeforeNodeEdited and
 * OnAfterNodeEdited, and most of them also raise ListChanged. Copy and paste pass cloned
 * operations through the system clipboard under a string format key.
 */
using BOSCommon.Config.Controls;
using BOSCommon.Config.Interfaces;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Tasks.MathCommands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RenriLia.Tasks.Config.MathCommandEditors
{
    public partial class MathOperationsListEditor : BOSCommon.Config.Interfaces.ConfigControlBase
    {
        /// <summary>
        /// The list being edited; it is assigned by reference in LoadControl or LoadSubControls and
        /// is the list box's data source, so list box indexes match list indexes.
        /// </summary>
        private List<RenriLia.Tasks.MathCommands.MathOperation> mOperations = null;
        private string mClipboardIdentifier;
        private bool mSubOperations;

        #region Delegates & Events
        /// <summary>
        /// Receives the whole edited list, not just the entries that changed.
        /// </summary>
        public delegate void ListChangedDelegate(List<RenriLia.Tasks.MathCommands.MathOperation> newPropertyList);    

        public event ListChangedDelegate ListChanged;

        #endregion
        #region Overrides
        /// <summary>
        /// Always reports true for the base configuration control.
        /// </summary>
        public override bool Docked
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Code

        public MathOperationsListEditor()
        {
            InitializeComponent();
            ClipboardIdentifier = "MathOperationsListEditor";
        }


        /// <summary>
        /// If muliple MathOperationsListEditors are in the same form, the clipboard identifier must be different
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
        /// The setting value must hold a List&lt;MathOperation&gt;; the cast throws for any other
        /// type.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            mOperations = (List<RenriLia.Tasks.MathCommands.MathOperation>)value.Value;

            RefreshList();
        }

        /// <summary>
        /// Used when the editor is nested and the list does not come from a NodeSettingData; it
        /// sets Config and Host itself instead of calling base.LoadControl.
        /// </summary>
        public void LoadSubControls(IConfig configuration, NodeHost selectedObject, List<RenriLia.Tasks.MathCommands.MathOperation> value)
        {
            Config = configuration;
            Host = selectedObject;
            mOperations = value;
            mSubOperations = true;
            RefreshList();
        }

        /// <summary>
        /// Must run after every change to mOperations, because other code depends on FirstCommand
        /// and on the entries having been initialised against Host.
        /// </summary>
        public void RefreshList()
        {
            //Find the first command

            foreach (MathOperation o in mOperations)
            {
                // All flags are cleared first so that only index 0 ends up marked after a reorder
                // or a delete; an empty list leaves nothing marked.
                o.FirstCommand = false;
            }

            if (mOperations.Count > 0)
            {
                mOperations[0].FirstCommand = true;
            }

            foreach (MathOperation o in mOperations)
            {
                o.Init(Host, null);
            }


            // Setting the data source to null before reassigning the same list instance makes the
            // list box rebind and show the list's current contents.
            listBox.DataSource = null;
            listBox.DataSource = mOperations;

            listBox.ClearSelected();
            listBox.ContextMenuStrip = contextMenuStripRightClick;

            EnableButtonsAndContextMenuStripItems();

            // The control grows with the item count, so with an item height of 13 four items give
            // a height of 50 + 4 × 13 = 102.
            this.Height = 50 + listBox.Items.Count * listBox.ItemHeight;
        }

        /// <summary>
        /// Delete, cut and copy need at least one selected item, and edit needs exactly one. Paste
        /// is enabled only when the clipboard holds data under the identifier.
        /// </summary>
        private void EnableButtonsAndContextMenuStripItems()
        {
            toolStripButtonDelete.Enabled = toolStripButtonCut.Enabled = toolStripButtonCopy.Enabled = toolStripButtonEdit.Enabled = listBox.SelectedItems.Count != 0;
            ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCut.Enabled = ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgEdit.Enabled = listBox.SelectedItems.Count != 0;

            // This overrides the edit state set two lines up, because editing works on a single
            // item.
            toolStripButtonEdit.Enabled = listBox.SelectedItems.Count == 1;
            ToolStripMenuItemSvgEdit.Enabled = listBox.SelectedItems.Count == 1;

            ClipboardIdentifier = "MathOperationsListEditor";
            IDataObject data = Clipboard.GetDataObject();
            if (data != null && data.GetDataPresent(ClipboardIdentifier))
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
            }

        }

        /// <summary>
        /// Inserts the operation just after the selected item, or at the selected index when isEdit
        /// is true. With four items and index 1 selected, an add goes in at index 2. If nothing is
        /// selected or the last item is selected, the operation is appended. It raises ListChanged,
        /// rebinds, selects the new operation and always returns true.
        /// </summary>
        private bool AddCommand(RenriLia.Tasks.MathCommands.MathOperation operation, bool isEdit)
        {
            if (Host != null)
            {
                // Initialises the operation's input property against the host when there is one;
                // without a host this step is skipped.
                operation.InputProperty.Init(Host, null);
            }

            int index = listBox.SelectedIndex;
            if (index >= 0 && index < listBox.Items.Count - 1)
            {
                if (!isEdit)
                    index++;

                mOperations.Insert(index, operation);
            }
            else
            {
                mOperations.Add(operation);
            }
            if (ListChanged != null)
                ListChanged(mOperations);
            RefreshList();

            listBox.SelectedItem = operation;
            return true;
        }

        #region OnButtonAdd
        /// <summary>
        /// Opens the operation dialog on a new operation and adds the result only when the dialog
        /// returns OK, so cancelling changes nothing.
        /// </summary>
        private void OnAdd(object sender, EventArgs e)
        {
            RenriLia.Tasks.MathCommands.MathOperation newOperation = new MathOperation();
            if(mOperations.Count == 0)
                newOperation.FirstCommand = true;

            MathOperationForm form = new MathOperationForm();
            form.Edit(newOperation, Config, Host);

            // When this editor sits inside another operation dialog, the new dialog is shifted 10
            // pixels so it does not cover its parent exactly.
            if (ParentForm is MathOperationForm)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Left = ParentForm.Left + 10;
                form.Top = ParentForm.Top + 10;
            }

            if (form.ShowDialog(ParentForm) == DialogResult.OK)
            {
                RenriLia.Tasks.MathCommands.MathOperation operation = form.Operation;

                OnBeforeNodeEdited();
                this.AddCommand(operation, false);
                OnAfterNodeEdited();
            }

        }

        #endregion

        #region OnButtonEdit
        /// <summary>
        /// Also runs on a double-click in the list. The dialog works on a clone, so cancelling
        /// leaves the original untouched; on OK the original is removed and the result goes back in
        /// at the selected index.
        /// </summary>
        private void OnEdit(object sender, EventArgs e)
        {
            if (listBox.SelectedItem == null)
                return;

            RenriLia.Tasks.MathCommands.MathOperation oldOperation = (RenriLia.Tasks.MathCommands.MathOperation)listBox.SelectedItem;

            MathOperationForm form = new MathOperationForm();
            RenriLia.Tasks.MathCommands.MathOperation newOperation = (RenriLia.Tasks.MathCommands.MathOperation)oldOperation.Clone();
            newOperation.InputProperty.Init(Host, null);
            form.Edit(newOperation, Config, Host);

            if (form.ShowDialog(ParentForm) == DialogResult.OK)
            {
                OnBeforeNodeEdited();

                RenriLia.Tasks.MathCommands.MathOperation operation = form.Operation;
                this.mOperations.Remove(oldOperation);
                this.AddCommand(operation, true);

                OnAfterNodeEdited();
            }

        }

        #endregion

        #region OnButtonDelete
        /// <summary>
        /// Works out which item to select once the selection is gone, then removes every selected
        /// operation.
        /// </summary>
        private void OnDelete(object sender, EventArgs e)
        {
            if (listBox.SelectedItems.Count == 0)
                return;
            int lastIndex = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);

            MathOperation operationSelectAfterDelete = new MathOperation();
            // If the last selected item has a successor, that successor is selected next. For
            // items A, B, C, D with A and B selected, C ends up selected.
            if (lastIndex < listBox.Items.Count - 1)
            {
                //Gets the next item after the selected item
                operationSelectAfterDelete = (MathOperation)listBox.Items[lastIndex + 1];
            }
            else if (lastIndex == listBox.Items.Count - 1)
            {
                //Gets the last not selected item
                for (int i = listBox.Items.Count - 1; i >= 0; i--)
                {
                    // When the selection reaches the end of the list, the code walks backwards to
                    // the last unselected item. For A, B, C, D with B and D selected, C is picked;
                    // if every item is selected the result is null and nothing gets selected.
                    if (!listBox.SelectedItems.Contains(listBox.Items[i]))
                    {
                        operationSelectAfterDelete = (MathOperation)listBox.Items[i];
                        break;
                    }
                    else
                    {
                        operationSelectAfterDelete = null;
                    }
                }
            }

            OnBeforeNodeEdited();
            foreach (MathOperation operation in listBox.SelectedItems)
            {
                mOperations.Remove(operation);
            }
            OnAfterNodeEdited();
            
            if(ListChanged!=null)
                ListChanged(mOperations);
            RefreshList();

            if (operationSelectAfterDelete != null)
            {
                listBox.SelectedItem = operationSelectAfterDelete;
            }


        }
        #endregion


        #region OnButtonCopy
        /// <summary>
        /// Places clones of the selected operations on the clipboard as an ArrayList under the
        /// identifier. Because they are clones, later edits in the list do not change the clipboard
        /// data.
        /// </summary>
        private void OnCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject ido = new DataObject();
                System.Collections.ArrayList obj = new System.Collections.ArrayList();

                foreach (object o in listBox.SelectedItems)
                {
                 
                    MathOperation cmStatement = (MathOperation)((MathOperation)o).Clone();

                    obj.Add(cmStatement);
                    
                }

                ido.SetData(ClipboardIdentifier, false, obj);

                Clipboard.SetDataObject(ido);
                // Refreshes the button states so paste becomes enabled as soon as the copy
                // succeeds.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region OnButtonPaste

        /// <summary>
        /// Adds a fresh clone of each clipboard entry, so the same clipboard data can be pasted
        /// several times without sharing instances.
        /// </summary>
        private void OnPaste(object sender, EventArgs e)
        {
            List<RenriLia.Tasks.MathCommands.MathOperation> operations = new List<RenriLia.Tasks.MathCommands.MathOperation>();

            try
            {
                IDataObject ido = Clipboard.GetDataObject();

                if (ido.GetDataPresent(ClipboardIdentifier))
                {
                    OnBeforeNodeEdited();

                    foreach (RenriLia.Tasks.MathCommands.MathOperation clipboardOperation in (System.Collections.ArrayList)ido.GetData(ClipboardIdentifier))
                    {
                        RenriLia.Tasks.MathCommands.MathOperation operation = (RenriLia.Tasks.MathCommands.MathOperation)clipboardOperation.Clone();
                        // AddCommand selects each operation it inserts, so the next pasted entry
                        // goes after it, which keeps the clipboard order. ListChanged is raised
                        // once for each entry and once more at the end.
                        if (AddCommand(operation, false))
                        {
                            operations.Add(operation);
                        }
                    }
                    OnAfterNodeEdited();
                    if (ListChanged != null)
                        ListChanged(mOperations);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // This runs even when the paste failed, so the list box always matches the list.
            RefreshList();

            listBox.SelectedIndices.Clear();

            // Every pasted operation is selected again after the rebind, ready to be moved or cut
            // as a group.
            foreach (MathOperation operation in operations)
            {
                listBox.SetSelected(listBox.Items.IndexOf(operation), true);
            }
        }

        #endregion

        #region OnCut

        /// <summary>
        /// Copies before deleting, because OnDelete removes the selection that OnCopy reads.
        /// </summary>
        private void OnCut(object sender, EventArgs e)
        {
            OnCopy(this, e);
            OnDelete(this, e);
        }

        #endregion
        
        #region OnUp / Down

        /// <summary>
        /// Moves only the item at SelectedIndex, which is the first one selected, by swapping it
        /// with its neighbour above. The selection follows the item to its new position.
        /// </summary>
        private void UpCommand(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex > 0)
            {
                OnBeforeNodeEdited();

                int selected = listBox.SelectedIndex;
                MathOperation move = mOperations[selected - 1];

                mOperations[selected - 1] = mOperations[selected];
                mOperations[selected] = move;

                OnAfterNodeEdited();

                RefreshList();

                listBox.SelectedIndex = selected = selected - 1;
            }
            
        }


        /// <summary>
        /// Mirror of UpCommand; the bounds check stops the last item from moving down and does
        /// nothing when there is no selection.
        /// </summary>
        private void DownCommand(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex >= 0 && listBox.SelectedIndex < mOperations.Count - 1)
            {
                int selected = listBox.SelectedIndex;

                OnBeforeNodeEdited();

                MathOperation move = mOperations[selected + 1];
                mOperations[selected + 1] = mOperations[selected];
                mOperations[selected] = move;

                OnAfterNodeEdited();

                RefreshList();

                listBox.SelectedIndex = selected = selected + 1;
            }
          

        }
        #endregion

        /// <summary>
        /// Enabling the control selects the first item, if there is one; disabling it clears every
        /// selection, which also refreshes the button states through SelectedIndexChanged.
        /// </summary>
        private void CMObjectReferenceListEditor_EnabledChanged(object sender, EventArgs e)
        {
            if (Enabled && listBox.Items.Count > 0)
            {
                listBox.SelectedItem = listBox.Items[0];
            }
            else
            {
                if (!Enabled)
                {
                    for (int i = 0; i < listBox.Items.Count; i++)
                    {
                        listBox.SetSelected(i, false);
                    }
                }
            }
        }

        #region Form events

        private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void listBox_Enter(object sender, System.EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        #endregion

        #endregion

        /// <summary>
        /// The list box is owner-drawn, so this handler paints every row. A row whose text contains
        /// "[Error]" gets a light coral background, and the text is always drawn in black at the
        /// row's top-left corner.
        /// </summary>
        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();           

            Graphics g = e.Graphics;

            ListBox lb = sender as ListBox;
            // A negative index is passed when an empty list box is drawn, so drawing text is
            // skipped in that case.
            if (lb != null && e.Index >= 0)
            {
                if (lb.Items[e.Index].ToString().Contains("[Error]"))
                {
                    g.FillRectangle((new SolidBrush(Color.LightCoral)), e.Bounds);
                }

                g.DrawString(lb.Items[e.Index].ToString(), e.Font, (new SolidBrush(Color.Black)), new PointF(e.Bounds.X, e.Bounds.Y));
            }

            e.DrawFocusRectangle();
        }
    }


}
