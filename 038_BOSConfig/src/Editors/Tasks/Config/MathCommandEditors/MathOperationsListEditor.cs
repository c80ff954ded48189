/*
 * A WinForms editor for an ordered list of MathOperation objects. The list comes from the caller
 * through LoadControl or LoadSubControls, is changed in place, and is rebound to a list box after
 * every change. The toolbar and the context menu run the same handlers for add, edit, delete,
 * clipboard copy/cut/paste and moving an item up or down. Each change is wrapped in
 * OnBeforeNodeEdited/OnAfterNodeEdited and usually announced through ListChanged. RefreshList must
 * run after any change to the list so that the FirstCommand flags and the list box match the list.
 */
using BOSConfig.Editors.Common.Config;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object;
using RenriLia.Tasks;
using RenriLia.Tasks.MathCommands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UICommon;
using UICommon.Controls;
using UICommon.Editors;

namespace BOSConfig.Editors.Tasks.Config.MathCommandEditors
{
    public class MathOperationsListEditor : ConfigControlBase
    {
        /// <summary>
        /// The caller's own list object, not a copy, so every insert, remove and swap here changes
        /// the caller's data directly.
        /// </summary>
        private List<MathOperation> _operations;
        /// <summary>
        /// Names the clipboard format used by copy, cut and paste, so only data placed by this
        /// editor enables Paste.
        /// </summary>
        private string _clipboardIdentifier;
        /// <summary>
        /// Set by a mouse-down in the list and cleared when the mouse leaves; it decides whether
        /// the wheel scrolls the list or is passed to the parent.
        /// </summary>
        private bool _allowListScroll;

        private IContainer components;
        private ToolStrip toolStripTop;
        private ToolStripButtonSvg toolStripButton1;
        private ToolStripButtonSvg toolStripButtonEdit;
        private ToolStripButtonSvg toolStripButtonDelete;
        private ToolStripButtonSvg toolStripButtonUp;
        private ToolStripButtonSvg toolStripButtonDown;
        private ListBox listBox;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButtonSvg toolStripButtonCopy;
        private ToolStripButtonSvg toolStripButtonPaste;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButtonSvg toolStripButtonCut;
        private ContextMenuStrip contextMenuStripRightClick;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private ToolStripMenuItemSvg ToolStripMenuItemSvgCut;

        /// <summary>
        /// Receives the whole changed list rather than a single change; add, edit, paste and delete
        /// raise it, but moving an item up or down does not.
        /// </summary>
        public event ListChangedDelegate ListChanged;

        public delegate void ListChangedDelegate(List<MathOperation> newPropertyList);

        /// <summary>
        /// Always reports true, so the host treats this editor as docked.
        /// </summary>
        public override bool Docked
        {
            get
            {
                return true;
            }
        }

        public MathOperationsListEditor()
        {
            InitializeComponent();

            ClipboardIdentifier = "MathOperationsListEditor";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClipboardIdentifier
        {
            get
            {
                return _clipboardIdentifier;
            }
            set
            {
                _clipboardIdentifier = value;
            }
        }

        /// <summary>
        /// value.Value must hold a List&lt;MathOperation&gt;, otherwise the cast throws. The mouse
        /// handlers are attached here and not in LoadSubControls.
        /// </summary>
        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {

            base.LoadControl(configuration, selectedObject, value);

            _operations = ((List<MathOperation>)(value.Value));

            RefreshList();
            this.listBox.MouseWheel += new MouseEventHandler(listBox_MouseWheel);
            this.listBox.MouseDown += new MouseEventHandler(listBox_MouseDown);
            this.listBox.MouseLeave += new EventHandler(listBox_MouseLeave);
        }

        /// <summary>
        /// Loads the control from the configuration
        /// </summary>
        /// <param name="configuration">The configuration</param>
        public void LoadSubControls(IConfig configuration, NodeHost selectedObject, List<MathOperation> value)
        {
            // Sets Config and Host directly instead of going through base.LoadControl, so this
            // path needs no NodeSettingData.
            this.Config = configuration;
            this.Host = selectedObject;

            _operations = value;

            RefreshList();
        }

        /// <summary>
        /// Rebuilds the view from _operations. Only the item at index 0 keeps FirstCommand = true,
        /// and each operation is re-initialised against Host. Setting DataSource to null and
        /// creating a new BindingContext forces the list box to read the plain List again, because
        /// a List does not report its own changes. Selection is cleared, so callers that want a
        /// selection must set it afterwards.
        /// </summary>
        public void RefreshList()
        {
            foreach (MathOperation operation in _operations)
            {
                operation.FirstCommand = false;
            }
            if (_operations.Count > 0)
            {
                _operations[0].FirstCommand = true;
            }

            foreach (MathOperation operation in _operations)
            {
                operation.Init(Host, null);
            }
            this.listBox.DataSource = null;
            this.listBox.BindingContext = new BindingContext();
            this.listBox.DataSource = _operations;
            this.listBox.ClearSelected();
            this.listBox.ContextMenuStrip = this.contextMenuStripRightClick;

            EnableButtonsAndContextMenuStripItems();
        }

        private void EnableButtonsAndContextMenuStripItems()
        {
            bool enable;

            this.toolStripButtonDelete.Enabled = this.toolStripButtonCut.Enabled = this.listBox.SelectedItems.Count != 0;
            this.toolStripButtonEdit.Enabled = enable = this.toolStripButtonDelete.Enabled;
            this.toolStripButtonCopy.Enabled = enable;

            this.ToolStripMenuItemSvgDelete.Enabled = this.ToolStripMenuItemSvgCut.Enabled = this.listBox.SelectedItems.Count != 0;
            this.ToolStripMenuItemSvgEdit.Enabled = enable = this.ToolStripMenuItemSvgDelete.Enabled;
            this.ToolStripMenuItemSvgCopy.Enabled = enable;

            this.toolStripButtonEdit.Enabled = this.listBox.SelectedItems.Count == 1;
            this.ToolStripMenuItemSvgEdit.Enabled = this.listBox.SelectedItems.Count == 1;

            // Resets the identifier to the fixed format name on every call, so a value set from
            // outside is overwritten before the clipboard check.
            this.ClipboardIdentifier = "MathOperationsListEditor";
            IDataObject data = Clipboard.GetDataObject();
            // Paste is enabled only when the clipboard holds data under this editor's format name.
            if ((data != null) && (data.GetDataPresent(this.ClipboardIdentifier)))
            {
                this.toolStripButtonPaste.Enabled = this.ToolStripMenuItemSvgPaste.Enabled = enable = true;
            }
            else
            {
                this.toolStripButtonPaste.Enabled = this.ToolStripMenuItemSvgPaste.Enabled = enable = false;
            }
        }

        /// <summary>
        /// Inserts after the selected row, or at the selected row when isEdit is true, so an edited
        /// item goes back into the slot it came from. With no selection, or with the last row
        /// selected, the item is appended. Example: three rows with index 1 selected gives a new
        /// item at index 2. Returns true on every path.
        /// </summary>
        private bool AddCommand(MathOperation operation, bool isEdit)
        {
            if (Host != null)
            {
                // Binds the new operation's input property to the current host before the list is
                // rebuilt.
                operation.InputProperty.Init(Host, null);
            }

            int index = this.listBox.SelectedIndex;
            if (index >= 0 && index < this.listBox.Items.Count - 1)
            {
                if (isEdit == false)
                {
                    index++;
                }
                _operations.Insert(index, operation);
            }
            else
            {
                _operations.Add(operation);
            }

            if (ListChanged != null)
            {
                ListChanged(_operations);
            }

            RefreshList();
            // Selecting the inserted item makes the next insertion in a paste loop land after it,
            // which keeps the pasted order.
            this.listBox.SelectedItem = operation;

            return true;
        }

        private void OnAdd(object sender, EventArgs e)
        {

            // A new item in an empty list is marked as first before the form opens, so the form
            // can treat it that way.
            MathOperation newItem = new MathOperation();
            if (_operations.Count == 0)
            {
                newItem.FirstCommand = true;
            }
            MathOperationForm editor = new MathOperationForm();
            editor.Edit(newItem, Config, Host);
            // When this editor sits inside another MathOperationForm, the new dialog is offset 10
            // pixels from that form so it does not cover it exactly.
            if (ParentForm is MathOperationForm)
            {
                editor.StartPosition = FormStartPosition.Manual;
                editor.Left = ParentForm.Left + 10;
                editor.Top = ParentForm.Top + 10;
            }


            if (editor.ShowDialog(this.ParentForm) == DialogResult.OK)
            {
                MathOperation operation = editor.Operation;

                OnBeforeNodeEdited();
                AddCommand(operation, false);
                OnAfterNodeEdited();
            }
        }
        private void OnEdit(object sender, EventArgs e)
        {
            if (this.listBox.SelectedItem == null)
            {
                return;
            }
            MathOperation selectedOperation = (MathOperation)this.listBox.SelectedItem;
            MathOperationForm editor = new MathOperationForm();

            // The form edits a clone, so cancelling leaves the stored operation unchanged.
            MathOperation operationToEdit = (MathOperation)selectedOperation.Clone();
            operationToEdit.InputProperty.Init(Host, null);

            editor.Edit(operationToEdit, Config, Host);

            if (editor.ShowDialog(this.ParentForm) == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                MathOperation operation = editor.Operation;

                // The original is removed before AddCommand with isEdit = true puts the edited
                // copy back at the selected index.
                _operations.Remove(selectedOperation);

                AddCommand(operation, true);
                OnAfterNodeEdited();
            }
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if (this.listBox.SelectedItems.Count == 0)
            {
                return;
            }

            // Finds the list position of the last selected row, which is used to choose the row to
            // select after the delete.
            int index = this.listBox.Items.IndexOf(this.listBox.SelectedItems[this.listBox.SelectedItems.Count - 1]);

            MathOperation newSelected = new MathOperation();
            // Prefers the row just below the last selected one. If the last selected row is the
            // final row, the loop walks upward to the nearest unselected row. Example: rows A B C
            // D with B and D selected gives C. If every row is selected, newSelected ends as null
            // and nothing is reselected.
            if (index < this.listBox.Items.Count - 1)
            {
                newSelected = (MathOperation)this.listBox.Items[index + 1];
            }
            else if (index == this.listBox.Items.Count - 1)
            {
                for (int i = this.listBox.Items.Count - 1; i >= 0; i--)
                {
                    if (!this.listBox.SelectedItems.Contains(this.listBox.Items[i]))
                    {
                        newSelected = (MathOperation)this.listBox.Items[i];
                        break;
                    }
                    else
                    {
                        newSelected = null;
                    }
                }
            }

            OnBeforeNodeEdited();

            // Removes from _operations while iterating the list box's selection. The binding is
            // not refreshed until RefreshList, so the selection stays stable during the loop.
            foreach (MathOperation task in this.listBox.SelectedItems)
            {
                _operations.Remove(task);
            }

            OnAfterNodeEdited();

            if (ListChanged != null)
            {
                ListChanged(_operations);
            }
            RefreshList();

            if (newSelected != null)
            {
                this.listBox.SelectedItem = newSelected;
            }
        }

        private void OnCopy(object sender, EventArgs e)
        {
            try
            {
                IDataObject data = new DataObject();
                ArrayList list = new ArrayList();
                foreach (object item in this.listBox.SelectedItems)
                {
                    // Clones are placed on the clipboard, so later edits to the list do not change
                    // what gets pasted.
                    MathOperation operation = (MathOperation)((MathOperation)item).Clone();
                    list.Add(operation);
                }

                // Passing false turns off format conversion, so the ArrayList can only be read
                // back under this exact format name.
                data.SetData(ClipboardIdentifier, false, list);
                Clipboard.SetDataObject(data);

                // Refreshes the enabled state right away so Paste lights up after a copy.
                EnableButtonsAndContextMenuStripItems();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnPaste(object sender, EventArgs e)
        {
            List<MathOperation> list = new List<MathOperation>();

            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data.GetDataPresent(ClipboardIdentifier))
                {
                    OnBeforeNodeEdited();
                    foreach (MathOperation copied in (ArrayList)data.GetData(ClipboardIdentifier))
                    {
                        // Each item is cloned again on paste, so pasting the same clipboard twice
                        // gives separate objects. Example: rows A B C with A selected and X, Y
                        // pasted gives A X Y B C.
                        MathOperation operation = (MathOperation)copied.Clone();
                        if (AddCommand(operation, false))
                        {
                            list.Add(operation);
                        }
                    }
                    OnAfterNodeEdited();

                    if (ListChanged != null)
                    {
                        ListChanged(_operations);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error copying data from clipboard. Error message:" + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Runs even after an error, and then reselects every item that was added, so a
            // multi-item paste stays highlighted as a group.
            RefreshList();
            this.listBox.SelectedIndices.Clear();

            foreach (MathOperation operation in list)
            {
                this.listBox.SetSelected(this.listBox.Items.IndexOf(operation), true);
            }
        }

        private void OnCut(object sender, EventArgs e)
        {
            // Copy must come first because OnDelete removes the selected items and rebuilds the
            // list, which clears the selection.
            OnCopy(this, e);
            OnDelete(this, e);
        }

        /// <summary>
        /// Uses SelectedIndex, which is the first selected row, so with several rows selected only
        /// that one moves. The swap is done directly in _operations, and the same item is selected
        /// again at its new index after the refresh.
        /// </summary>
        private void UpCommand(object sender, EventArgs e)
        {
            if (this.listBox.SelectedIndex > 0)
            {
                OnBeforeNodeEdited();

                int index = this.listBox.SelectedIndex;
                MathOperation temp = _operations[index - 1];
                _operations[index - 1] = _operations[index];
                _operations[index] = temp;

                OnAfterNodeEdited();

                RefreshList();
                this.listBox.SelectedIndex = --index;
            }
        }

        private void DownCommand(object sender, EventArgs e)
        {
            // The upper bound keeps the last row from being swapped with a row that does not
            // exist.
            if (this.listBox.SelectedIndex >= 0 && this.listBox.SelectedIndex < _operations.Count - 1)
            {
                int index = this.listBox.SelectedIndex;

                OnBeforeNodeEdited();

                MathOperation temp = _operations[index + 1];
                _operations[index + 1] = _operations[index];
                _operations[index] = temp;

                OnAfterNodeEdited();

                RefreshList();
                this.listBox.SelectedIndex = ++index;
            }
        }
        /// <summary>
        /// Enabling the control selects the first row. Disabling it clears every selection, which
        /// leaves the selection-dependent buttons off.
        /// </summary>
        private void CMObjectReferenceListEditor_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled == true && this.listBox.Items.Count > 0)
            {
                this.listBox.SelectedItem = this.listBox.Items[0];
            }
            else if (this.Enabled == false)
            {
                for (int i = 0; i < listBox.Items.Count; i++)
                {
                    this.listBox.SetSelected(i, false);
                }
            }
        }

        #region ListBox Events...

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        private void listBox_Enter(object sender, EventArgs e)
        {
            EnableButtonsAndContextMenuStripItems();
        }

        /// <summary>
        /// Custom painting for the owner-drawn list: selected rows get white text on the system
        /// highlight, unselected rows whose text contains "[Error]" get a light coral background,
        /// and all other rows keep the default colours. The e.Index &lt; 0 check handles the call
        /// made for an empty list.
        /// </summary>
        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            string text = ((ListBox)sender).Items[e.Index].ToString();
            Rectangle rectangle = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            Color backColour;
            Color foreColour;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backColour = e.BackColor;
                foreColour = Color.White;
            }
            else if (text.Contains("[Error]"))
            {
                backColour = Color.LightCoral;
                foreColour = Color.Black;

            }
            else
            {
                backColour = e.BackColor;
                foreColour = e.ForeColor;
            }

            using (SolidBrush brush = new SolidBrush(backColour))
            {
                e.Graphics.FillRectangle(brush, rectangle);
            }
            TextRenderer.DrawText(e.Graphics, text, e.Font, rectangle, foreColour, TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        private void listBox_MouseDown(object sender, MouseEventArgs e)
        {
            _allowListScroll = true;
            // Taking focus makes wheel events go to the list box after a click.
            this.listBox.Focus();
        }

        private void listBox_MouseLeave(object sender, EventArgs e)
        {
            _allowListScroll = false;
        }

        private void listBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // The click flag set above is passed along so ScrollParent can decide whether the list
            // or its parent scrolls.
            ScrollParent.ScrollParentIfNeeded(this, _allowListScroll, e);
        }

        #endregion

        /// <summary>
        /// Disposes the designer's component container, which owns the context menu, before the
        /// base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and the context menu, which share the same handlers. It sets the list
        /// box to OwnerDrawFixed so listBox_DrawItem paints every row, and to MultiExtended so
        /// delete, copy and paste work on several rows. Double-clicking a row runs OnEdit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStripTop = new ToolStrip();
            this.toolStripButton1 = new ToolStripButtonSvg();
            this.toolStripButtonEdit = new ToolStripButtonSvg();
            this.toolStripButtonDelete = new ToolStripButtonSvg();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripButtonCopy = new ToolStripButtonSvg();
            this.toolStripButtonPaste = new ToolStripButtonSvg();
            this.toolStripButtonCut = new ToolStripButtonSvg();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripButtonUp = new ToolStripButtonSvg();
            this.toolStripButtonDown = new ToolStripButtonSvg();
            this.listBox = new ListBox();
            this.contextMenuStripRightClick = new ContextMenuStrip(this.components);
            this.ToolStripMenuItemSvgAdd = new ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgEdit = new ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDelete = new ToolStripMenuItemSvg();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.ToolStripMenuItemSvgCopy = new ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgPaste = new ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgCut = new ToolStripMenuItemSvg();
            this.toolStripTop.SuspendLayout();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStripTop
            //
            this.toolStripTop.BackColor = Color.White;
            this.toolStripTop.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripTop.Items.AddRange(new ToolStripItem[] {
                this.toolStripButton1,
                this.toolStripButtonEdit,
                this.toolStripButtonDelete,
                this.toolStripSeparator4,
                this.toolStripButtonCopy,
                this.toolStripButtonPaste,
                this.toolStripButtonCut,
                this.toolStripSeparator5,
                this.toolStripButtonUp,
                this.toolStripButtonDown});
            this.toolStripTop.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStripTop.Location = new Point(0, 0);
            this.toolStripTop.Name = "toolStripTop";
            this.toolStripTop.Padding = new Padding(0, 0, 2, 0);
            this.toolStripTop.RenderMode = ToolStripRenderMode.System;
            this.toolStripTop.Size = new Size(455, 25);
            this.toolStripTop.TabIndex = 50;
            this.toolStripTop.Text = "toolStrip1";
            //
            // toolStripButton1
            //
            this.toolStripButton1.ImageSvg = "Add";
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(49, 22);
            this.toolStripButton1.Text = "Add";
            this.toolStripButton1.Click += new EventHandler(this.OnAdd);
            //
            // toolStripButtonEdit
            //
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Size = new Size(47, 22);
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new EventHandler(this.OnEdit);
            //
            // toolStripButtonDelete
            //
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new Size(60, 22);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new EventHandler(this.OnDelete);
            //
            // toolStripSeparator4
            //
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            //
            // toolStripButtonCopy
            //
            this.toolStripButtonCopy.ImageSvg = "Copy";
            this.toolStripButtonCopy.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Size = new Size(55, 22);
            this.toolStripButtonCopy.Text = "Copy";
            this.toolStripButtonCopy.Click += new EventHandler(this.OnCopy);
            //
            // toolStripButtonPaste
            //
            this.toolStripButtonPaste.ImageSvg = "Paste";
            this.toolStripButtonPaste.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Size = new Size(55, 22);
            this.toolStripButtonPaste.Text = "Paste";
            this.toolStripButtonPaste.Click += new EventHandler(this.OnPaste);
            //
            // toolStripButtonCut
            //
            this.toolStripButtonCut.ImageSvg = "Cut";
            this.toolStripButtonCut.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Size = new Size(46, 22);
            this.toolStripButtonCut.Text = "Cut";
            this.toolStripButtonCut.Click += new EventHandler(this.OnCut);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            //
            // toolStripButtonUp
            //
            this.toolStripButtonUp.ImageSvg = "Up";
            this.toolStripButtonUp.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonUp.Name = "toolStripButtonUp";
            this.toolStripButtonUp.Size = new Size(42, 22);
            this.toolStripButtonUp.Text = "Up";
            this.toolStripButtonUp.Click += new EventHandler(this.UpCommand);
            //
            // toolStripButtonDown
            //
            this.toolStripButtonDown.ImageSvg = "Down";
            this.toolStripButtonDown.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonDown.Name = "toolStripButtonDown";
            this.toolStripButtonDown.Size = new Size(58, 22);
            this.toolStripButtonDown.Text = "Down";
            this.toolStripButtonDown.Click += new EventHandler(this.DownCommand);
            //
            // listBox
            //
            this.listBox.ContextMenuStrip = this.contextMenuStripRightClick;
            this.listBox.Dock = DockStyle.Fill;
            this.listBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.listBox.FormattingEnabled = true;
            this.listBox.IntegralHeight = false;
            this.listBox.ItemHeight = 18;
            this.listBox.Location = new Point(0, 31);
            this.listBox.Margin = new Padding(6, 5, 6, 0);
            this.listBox.MinimumSize = new Size(450, 81);
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = SelectionMode.MultiExtended;
            this.listBox.Size = new Size(650, 119);
            this.listBox.TabIndex = 51;
            this.listBox.DrawItem += new DrawItemEventHandler(this.listBox_DrawItem);
            this.listBox.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);
            this.listBox.DoubleClick += new EventHandler(this.OnEdit);
            this.listBox.Enter += new EventHandler(this.listBox_Enter);
            //
            // contextMenuStripRightClick
            //
            this.contextMenuStripRightClick.ImageScalingSize = new Size(24, 24);
            this.contextMenuStripRightClick.Items.AddRange(new ToolStripItem[] {
                this.ToolStripMenuItemSvgAdd,
                this.ToolStripMenuItemSvgEdit,
                this.ToolStripMenuItemSvgDelete,
                this.toolStripSeparator1,
                this.ToolStripMenuItemSvgCopy,
                this.ToolStripMenuItemSvgPaste,
                this.ToolStripMenuItemSvgCut});
            this.contextMenuStripRightClick.Name = "contextMenuStrip1";
            this.contextMenuStripRightClick.Size = new Size(153, 190);
            //
            // ToolStripMenuItemSvgAdd
            //
            this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            this.ToolStripMenuItemSvgAdd.ShortcutKeys = Keys.Control | Keys.A;
            this.ToolStripMenuItemSvgAdd.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgAdd.Text = "Add";
            this.ToolStripMenuItemSvgAdd.Click += new EventHandler(this.OnAdd);
            //
            // ToolStripMenuItemSvgEdit
            //
            this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            this.ToolStripMenuItemSvgEdit.ShortcutKeys = Keys.F2;
            this.ToolStripMenuItemSvgEdit.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgEdit.Text = "Edit";
            this.ToolStripMenuItemSvgEdit.Click += new EventHandler(this.OnEdit);
            //
            // ToolStripMenuItemSvgDelete
            //
            this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            this.ToolStripMenuItemSvgDelete.ShortcutKeys = Keys.Delete;
            this.ToolStripMenuItemSvgDelete.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgDelete.Text = "Delete";
            this.ToolStripMenuItemSvgDelete.Click += new EventHandler(this.OnDelete);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(149, 6);
            //
            // ToolStripMenuItemSvgCopy
            //
            this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            this.ToolStripMenuItemSvgCopy.ShortcutKeys = Keys.Control | Keys.C;
            this.ToolStripMenuItemSvgCopy.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgCopy.Text = "Copy";
            this.ToolStripMenuItemSvgCopy.Click += new EventHandler(this.OnCopy);
            //
            // ToolStripMenuItemSvgPaste
            //
            this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            this.ToolStripMenuItemSvgPaste.ShortcutKeys = Keys.Control | Keys.V;
            this.ToolStripMenuItemSvgPaste.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgPaste.Text = "Paste";
            this.ToolStripMenuItemSvgPaste.Click += new EventHandler(this.OnPaste);
            //
            // ToolStripMenuItemSvgCut
            //
            this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            this.ToolStripMenuItemSvgCut.ShortcutKeys = Keys.Control | Keys.X;
            this.ToolStripMenuItemSvgCut.Size = new Size(152, 30);
            this.ToolStripMenuItemSvgCut.Text = "Cut";
            this.ToolStripMenuItemSvgCut.Click += new EventHandler(this.OnCut);
            //
            // MathOperationsListEditor
            //
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.toolStripTop);
            this.Margin = new Padding(6, 5, 6, 5);
            this.Size = new Size(650, 150);
            this.Name = "MathOperationsListEditor";
            this.EnabledChanged += new EventHandler(this.CMObjectReferenceListEditor_EnabledChanged);
            this.toolStripTop.ResumeLayout(false);
            this.toolStripTop.PerformLayout();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
