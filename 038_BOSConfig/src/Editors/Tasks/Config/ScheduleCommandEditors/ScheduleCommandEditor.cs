/*
 * Presents an editable list of schedule commands inside a configuration control and lets the user
 * add, edit, delete, copy, paste and cut them. LoadControl pulls the command list out of the
 * setting value and hands it to ShowCommands, which stores it and binds the list box to it through
 * RefreshList. The add, edit and paste handlers open one of three typed dialogs, run the duplicate
 * check in CheckIfCanBeAdded, and change the stored list in place between OnBeforeNodeEdited and
 * OnAfterNodeEdited. Button and menu enabling follows the selection count and the clipboard
 * contents, and DataChanged tells listeners that the list changed.
 */
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common.Schedule;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BOSCommon.Node.Object;


namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
    public partial class ScheduleCommandEditor : ConfigControlBase
    {        
        /// <summary>
        /// The same list object that was passed to ShowCommands, so every insert and remove here
        /// changes the caller's list directly.
        /// </summary>
        List<ScheduleCommandBase> mCommandList;        
        IConfig mConfig;
        NodeHost mICMObject;

        /// <summary>
        /// True when the edited node's type string names the Timer task type; timer editors use
        /// their own clipboard format and cannot add custom values.
        /// </summary>
        bool mIsTimer;


        /// <summary>
        /// Format name used both to write and to test clipboard data, so only commands copied under
        /// the same name can be pasted.
        /// </summary>
        public string ClipboardIdentifier { get; set; }

        public ScheduleCommandEditor()
        {
            ClipboardIdentifier = "CMScheduleCommands";
            InitializeComponent();
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            // Exact string match on the assembly-qualified type string; any other node type is
            // treated as a schedule.
            mIsTimer = (selectedObject.NodeObject.TypeString == "RenriLia.Tasks.Timer, RenriLia.Tasks");

            if (mIsTimer)
            {
                // A separate format keeps timer commands and schedule commands from being pasted
                // into each other's editors.
                ClipboardIdentifier = "TimerCommands";

                setCustomValueToolStripMenuItemSvg.Visible = false;
                setCustomValueToolStripMenuItemSvg1.Visible = false;
            }


            List<ScheduleCommandBase> commands = new List<ScheduleCommandBase>();

            // The value may be a whole ScheduleParameters object, whose ScheduleCommands list is
            // used, or a bare command list; anything else leaves a new empty list, so later edits
            // go nowhere outside this control.
            if (value.Value is ScheduleParameters)
            {
                commands = ((ScheduleParameters)value.Value).ScheduleCommands;
            }
            else if (value.Value is List<ScheduleCommandBase>)
            {
                commands = (List<ScheduleCommandBase>)value.Value;
            }

            // Config and Host are inherited members; custom commands are always allowed from this
            // path.
            ShowCommands(Config, commands, Host, true);
        }


        public void ShowCommands(IConfig config, List<ScheduleCommandBase> commands, NodeHost icmObject, bool allowCustomCommands)
        {
            mCommandList = commands;

            mConfig = config;
            mICMObject = icmObject;
            // Re-attaches the right-click menu on every call, even though the designer already
            // sets it.
            listBox.ContextMenuStrip = contextMenuStripRightClick;
            RefreshList();
        }

        public void RefreshList()
        {
            // List<T> raises no change events, so the data source is cleared and a new
            // BindingContext is created to make the list box rebuild its items from the current
            // list.
            listBox.DataSource = null;
            listBox.BindingContext = new BindingContext();
            listBox.DataSource = mCommandList;
            // Binding selects the first row by default; clearing it leaves no selection, so the
            // button states computed next start from zero selected items.
            listBox.ClearSelected();
            EnableButtonsAndContextMenuStripItems();

            // Every command is re-initialised against the current node host after each rebind.
            foreach (ScheduleCommandBase command in mCommandList)
            {
                command.Init(mICMObject, null);
            }
        }      

        private void setCustomValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            // The display names of the existing commands are passed to the dialog along with the
            // new command.
            List<string> variableNames = new List<string>();
            foreach (ScheduleCommandBase sc in mCommandList)
            {
                variableNames.Add(sc.DisplayName);
            }

            CustomValue sf = new CustomValue();
            ScheduleCustomValueForm formv = new ScheduleCustomValueForm(mICMObject);
            formv.Edit(sf, mConfig, mICMObject, variableNames);
            formv.ShowDialog(this.ParentForm);

            // Only an accepted dialog adds the command; on cancel the new object is discarded,
            // although DataChanged is still raised below.
            if (formv.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                sf.Init(mICMObject, null);
                AddCommand(sf, null);
                OnAfterNodeEdited();
            }

            EnableButtonsAndContextMenuStripItems();
            DataChanged?.Invoke();
        }

        /// <summary>
        /// Same flow as the custom value handler, but builds a RunFunction command with its own
        /// dialog.
        /// </summary>
        private void runFunctionToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            List<string> variableNames = new List<string>();
            foreach (ScheduleCommandBase sc in mCommandList)
            {
                variableNames.Add(sc.DisplayName);
            }

            RunFunction fuf = new RunFunction();
            ScheduleRunFunctionForm formfu = new ScheduleRunFunctionForm();
            formfu.Edit(fuf, mConfig, mICMObject, variableNames);
            formfu.ShowDialog(this.ParentForm);

            if (formfu.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                fuf.Init(mICMObject, null);
                AddCommand(fuf, null);
                OnAfterNodeEdited();
            }

            EnableButtonsAndContextMenuStripItems();

            if (DataChanged != null) { DataChanged(); }
        }

        /// <summary>
        /// Same flow again, for a SetValue command edited in the fixed-value dialog.
        /// </summary>
        private void setFixedValueToolStripMenuItemSvg_Click(object sender, EventArgs e)
        {
            List<string> variableNames = new List<string>();
            foreach (ScheduleCommandBase sc in mCommandList)
            {
                variableNames.Add(sc.DisplayName);
            }

            SetValue sv = new SetValue();
            ScheduleSetFixedValueForm formfv = new ScheduleSetFixedValueForm(mICMObject);
            formfv.Edit(sv, mConfig, mICMObject, variableNames);
            formfv.ShowDialog(this.ParentForm);

            if (formfv.DialogResult == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                sv.Init(mICMObject, null);
                AddCommand(sv, null);
                OnAfterNodeEdited();
            }

            EnableButtonsAndContextMenuStripItems();

            DataChanged?.Invoke();
        }

        /// <summary>
        /// Returns false and shows a warning at the first existing command whose ToString text
        /// equals the candidate's; an empty list always returns true. When editing, the edited
        /// command itself is skipped so it is not reported as a duplicate of itself.
        /// </summary>
        private bool CheckIfCanBeAdded(ScheduleCommandBase command, ScheduleCommandBase editedCommand)
        {
            foreach (ScheduleCommandBase sc in mCommandList)
            {
                if (editedCommand == null || editedCommand != sc)
                {
                    if (sc.ToString() == command.ToString())
                    {
                        MessageBox.Show(this, "Command " + sc.ToString() + " already exists.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts the command just after the selected row, or appends it when nothing is selected
        /// or the last row is selected. Example: with rows A, B, C and B selected (index 1, below
        /// Count - 1 = 2), the command goes to index 2, between B and C; with C selected it is
        /// appended.
        /// </summary>
        private bool AddCommand(ScheduleCommandBase comm, ScheduleCommandBase edit)
        {
            if (CheckIfCanBeAdded(comm, edit))
            {
                comm.Init(mICMObject, null);

                int index = listBox.SelectedIndex;

                // The list box index can be used as a list index because the list box is bound
                // directly to mCommandList.
                if (index >= 0 && index < listBox.Items.Count - 1)
                {
                    index++;
                    mCommandList.Insert(index, comm);
                }
                else
                {
                    mCommandList.Add(comm);
                }

                RefreshList();
                // Selecting the added command makes the next add go right after it.
                listBox.SelectedItem = comm;

                return true;
            }

            return false;
        }
        /// <summary>
        /// Runs from the Edit button, the Edit menu item (F2) and a double-click on the list; with
        /// no selection it does nothing.
        /// </summary>
        private void EditComm_Click(object sender, EventArgs e)
        {
            if (listBox.SelectedItem != null)
            {
                List<string> variableNames = new List<string>();
                foreach (ScheduleCommandBase sc in mCommandList)
                {
                    variableNames.Add(sc.DisplayName);
                }

                ScheduleCommandBase command = (ScheduleCommandBase)listBox.SelectedItem;

                string oldScName = command.DisplayName;

                // The command's own name is removed so the dialog does not see it among the other
                // commands' names; List.Remove drops only the first match.
                variableNames.Remove(oldScName);

                // The dialog is chosen by the command's runtime type; a command of any other type
                // opens no dialog.
                if (command is RunFunction)
                {
                    ScheduleRunFunctionForm formfu = new ScheduleRunFunctionForm();
                    formfu.Edit(command, mConfig, mICMObject, variableNames);

                    if (formfu.ShowDialog(this.ParentForm) == DialogResult.OK)
                    {
                        OnBeforeNodeEdited();
                        // The form edited the command in place, so it keeps its place in the list;
                        // the duplicate check only warns.
                        CheckIfCanBeAdded(command, command);
                        RefreshList();
                        listBox.SelectedItem = command;
                        OnAfterNodeEdited();
                    }
                }
                else if (command is SetValue)
                {
                    ScheduleSetFixedValueForm formfv = new ScheduleSetFixedValueForm(mICMObject);
                    formfv.Edit(command, mConfig, mICMObject, variableNames);
                    formfv.ShowDialog(this.ParentForm);

                    if (formfv.DialogResult == DialogResult.OK)
                    {
                        OnBeforeNodeEdited();
                        CheckIfCanBeAdded(command, command);
                        RefreshList();
                        listBox.SelectedItem = command;
                        OnAfterNodeEdited();
                    }
                }
                else if (command is CustomValue)
                {
                    ScheduleCustomValueForm formv = new ScheduleCustomValueForm(mICMObject);
                    formv.Edit((CustomValue)command, mConfig, mICMObject, variableNames);
                    formv.ShowDialog(this.ParentForm);

                    if (formv.DialogResult == DialogResult.OK)
                    {
                        OnBeforeNodeEdited();
                        CheckIfCanBeAdded(command, command);
                        RefreshList();
                        listBox.SelectedItem = command;
                        OnAfterNodeEdited();
                    }
                }

                // Raised whether or not a dialog was accepted.
                if (DataChanged != null) { DataChanged(); }
            }
        }

        private void OnNodeDelete(object sender, EventArgs e)
        {
            // Takes the last entry of the selection and looks up its row index to decide which row
            // to select after the delete.
            int index = listBox.Items.IndexOf(listBox.SelectedItems[listBox.SelectedItems.Count - 1]);
            ScheduleCommandBase previousActionExecutor = new SetValue();

            // If that row is not the last one, the row after it is kept selected afterwards.
            if (index < listBox.Items.Count - 1)
            {
                previousActionExecutor = (ScheduleCommandBase)listBox.Items[index + 1];
            }
            else if (index == listBox.Items.Count - 1)
            {
                // When the last row is selected, the loop walks up to the nearest unselected row.
                // Example: rows A, B, C, D with B and D selected gives C; with every row selected
                // the loop ends with null and nothing is selected.
                for (int i = listBox.Items.Count - 1; i >= 0; i--)
                {
                    if (!listBox.SelectedItems.Contains(listBox.Items[i]))
                    {
                        previousActionExecutor = (ScheduleCommandBase)listBox.Items[i];
                        break;
                    }
                    previousActionExecutor = null;
                }
            }

            // Each removal is wrapped in its own before/after edit notification.
            foreach (ScheduleCommandBase comm in listBox.SelectedItems)
            {
                OnBeforeNodeEdited();
                mCommandList.Remove(comm);
                OnAfterNodeEdited();
            }

            RefreshList();

            if (previousActionExecutor != null)
            {
                listBox.SelectedItem = previousActionExecutor;
            }

            DataChanged?.Invoke();
        }
        /// <summary>
        /// Puts clones of the selected commands in an ArrayList on the clipboard under
        /// ClipboardIdentifier, so later changes to the listed commands do not change the copied
        /// ones.
        /// </summary>
        private void OnNodeCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject dataObject = new DataObject();
                ArrayList arrayList = new ArrayList();

                foreach (object o in listBox.SelectedItems)
                {
                    ScheduleCommandBase comm = (ScheduleCommandBase)((ScheduleCommandBase)o).Clone();
                    arrayList.Add(comm);
                }

                // autoConvert is false, so the data is offered only under this format name.
                dataObject.SetData(ClipboardIdentifier, false, arrayList);
                Clipboard.SetDataObject(dataObject);

                // Refreshes the button states so Paste becomes enabled straight after a copy.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ee)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ee.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Each clipboard entry is cloned again before use, so pasting the same data twice gives
        /// separate objects. Each clone is shown in its matching dialog, and only accepted ones
        /// that pass the duplicate check are added.
        /// </summary>
        private void OnNodePaste(object sender, EventArgs e)
        {
            List<ScheduleCommandBase> pastedCommands = new List<ScheduleCommandBase>();
            try
            {
                IDataObject dataObject = Clipboard.GetDataObject();
                // The name list is built once before the loop, so commands pasted earlier in the
                // same run are not in it.
                List<string> variableNames = new List<string>();

                foreach (ScheduleCommandBase sc in mCommandList)
                {
                    variableNames.Add(sc.DisplayName);
                }

                if (dataObject.GetDataPresent(ClipboardIdentifier))
                {
                    foreach (ScheduleCommandBase copied in (ArrayList)dataObject.GetData(ClipboardIdentifier))
                    {
                        ScheduleCommandBase sc = (ScheduleCommandBase)copied.Clone();
                        // Placeholder form for entries of an unknown type; it is never shown, its
                        // DialogResult stays None, and such entries are skipped.
                        Form editForm = new Form();
                        if (sc is RunFunction)
                        {
                            ScheduleRunFunctionForm formfu = new ScheduleRunFunctionForm();
                            editForm = formfu;
                            formfu.Edit(sc, mConfig, mICMObject, variableNames);
                            formfu.ShowDialog(this.ParentForm);
                        }
                        else if (sc is SetValue)
                        {
                            ScheduleSetFixedValueForm formfv = new ScheduleSetFixedValueForm(mICMObject);
                            editForm = formfv;
                            formfv.Edit(sc, mConfig, mICMObject, variableNames);
                            formfv.ShowDialog(this.ParentForm);
                        }
                        else if (sc is CustomValue)
                        {
                            ScheduleCustomValueForm formv = new ScheduleCustomValueForm(mICMObject);
                            editForm = formv;
                            formv.Edit((CustomValue)sc, mConfig, mICMObject, variableNames);
                            formv.ShowDialog(this.ParentForm);
                        }

                        if (editForm.DialogResult == DialogResult.OK)
                        {
                            OnBeforeNodeEdited();
                            // AddCommand places the command after the current selection and then
                            // selects it, so several pasted commands follow one another in order.
                            if (AddCommand(sc, null))
                            {
                                pastedCommands.Add(sc);
                            }
                            OnAfterNodeEdited();
                        }
                    }
                    if (DataChanged != null) { DataChanged(); }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ee.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            // Runs even after an error so the list shows whatever was added before the failure;
            // afterwards only the commands pasted in this run are selected.
            RefreshList();
            listBox.SelectedIndices.Clear();
            foreach (ScheduleCommandBase sc in pastedCommands)
            {
                listBox.SetSelected(listBox.Items.IndexOf(sc), true);
            }
        }
        /// <summary>
        /// Copies first so the clipboard holds the selection before the delete removes it from the
        /// list.
        /// </summary>
        private void OnNodeCut(object sender, EventArgs e)
        {
            OnNodeCopy(this, null);
            OnNodeDelete(this, null);
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            // Delete, Copy and Cut need at least one selected item; Edit needs exactly one.
            toolStripButtonDelete.Enabled = toolStripButtonCopy.Enabled = toolStripButtonCut.Enabled
                = ToolStripMenuItemSvgDelete.Enabled = ToolStripMenuItemSvgCopy.Enabled = ToolStripMenuItemSvgCut.Enabled = listBox.SelectedItems.Count != 0;
            toolStripButtonEdit.Enabled = ToolStripMenuItemSvgEdit.Enabled = (listBox.SelectedItems.Count == 1);

            // Paste is enabled only when the clipboard holds data under this editor's format name.
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(ClipboardIdentifier))
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = true;
            }
            else
            {
                toolStripButtonPaste.Enabled = ToolStripMenuItemSvgPaste.Enabled = false;
            }
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Entering the list box rechecks the clipboard, which may have changed while focus was
        /// elsewhere.
        /// </summary>
        private void listBox_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        public delegate void DataChangedDelagte();
        /// <summary>
        /// Raised after add, edit, delete and paste actions.
        /// </summary>
        public event DataChangedDelagte DataChanged;
    }
}
