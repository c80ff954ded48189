/*
 * Edits an ordered list of entries, each holding a state and a discrete command, that the host
 * node stores as a setting. LoadControl keeps the node and the setting's list object itself, so
 * Add, Edit, Delete, Up and Down all change that list in place, each change wrapped in
 * OnBeforeNodeEdited and OnAfterNodeEdited. After each change RefereshListBox rebinds the list box
 * and resizes the panel to fit the rows. The node's "UseDescreteCommands" flag is handed to the
 * entry dialog on Add and Edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BOSCommon.Node.Attributes;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.IRTrans.Forms;


using RenriLia.IRTrans.Commands;

using BOSConfig.Editors.Common.Config.Controls;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.IRTrans
{
    public class IRDeviceListStatePanel : ConfigControlBase
    {
        #region Data

        NodeHost mIRDeviceListState;
        /// <summary>
        /// The setting's own list, not a copy; list box indexes match indexes here because the box
        /// is bound directly to this list.
        /// </summary>
        List<StateWithDiscreteCode> mDescreteCodes;

        #endregion

        private System.ComponentModel.IContainer components;
        private IndexedListBox listBox1;
        private System.Windows.Forms.ToolStrip toolStripUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;


        public override bool Docked
        {
            get { return true; }
        }


        #region Construction

        public IRDeviceListStatePanel()
        {
            InitializeComponent();
        }

        #endregion

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            mIRDeviceListState = selectedObject;

            // The cast throws if the setting holds anything other than a
            // List<StateWithDiscreteCode>.
            mDescreteCodes = (List<StateWithDiscreteCode>)value.Value;
            

            RefereshListBox();
        }

        #region Handlers

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // A new entry starts blank; only when the dialog returns OK is its State appended at
            // the end and selected.
            ListStateForm f = new ListStateForm(new StateWithDiscreteCode(), mIRDeviceListState.GetSetting<bool>("UseDescreteCommands"));
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                mDescreteCodes.Add(f.State);
                OnAfterNodeEdited();
                RefereshListBox();
                listBox1.SelectedItem = f.State;
            }
        }

        private void toolStripButtonEdit_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedItem != null)
            {
                StateWithDiscreteCode currentItem = (StateWithDiscreteCode)listBox1.SelectedItem;
                // The dialog gets a copy, so the listed item changes only when OK is returned and
                // Cancel leaves it as it was.
                StateWithDiscreteCode stateWithDiscreteCode = new StateWithDiscreteCode();
                stateWithDiscreteCode.State = currentItem.State;
                stateWithDiscreteCode.DescereteCommand = currentItem.DescereteCommand;

                ListStateForm f = new ListStateForm(stateWithDiscreteCode, mIRDeviceListState.GetSetting<bool>("UseDescreteCommands"));
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    OnBeforeNodeEdited();
                    // Fields are copied back into the existing object rather than replacing it, so
                    // it keeps its place in the list and can be reselected after the rebind.
                    currentItem.State = stateWithDiscreteCode.State;
                    currentItem.DescereteCommand = stateWithDiscreteCode.DescereteCommand;
                    OnAfterNodeEdited();
                    RefereshListBox();
                    listBox1.SelectedItem = currentItem;
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // -1 means nothing is selected, so nothing is removed.
            if (listBox1.SelectedIndex != -1)
            {
                OnBeforeNodeEdited();
                mDescreteCodes.RemoveAt(listBox1.SelectedIndex);
                OnAfterNodeEdited();
                RefereshListBox();
            }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            int index = listBox1.SelectedIndex;
            // Index 0 is already first and -1 means no selection, so both are skipped; with index
            // 2, entries 1 and 2 swap and the selection moves to 1.
            if (index > 0)
            {
                int earlierIndex = index;
                OnBeforeNodeEdited();
                StateWithDiscreteCode earlierData = mDescreteCodes[earlierIndex - 1];
                mDescreteCodes[earlierIndex - 1] = mDescreteCodes[earlierIndex];
                mDescreteCodes[earlierIndex] = earlierData;
                OnAfterNodeEdited();
                RefereshListBox();
                listBox1.SelectedIndex = earlierIndex - 1;
            }
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            int index = listBox1.SelectedIndex;
            // The last entry cannot move down; with index 1 in a list of 3, entries 1 and 2 swap
            // and the selection moves to 2.
            if (index < mDescreteCodes.Count - 1)
            {
                int lateIndex = index;
                OnBeforeNodeEdited();
                StateWithDiscreteCode lateData = mDescreteCodes[lateIndex + 1];
                mDescreteCodes[lateIndex + 1] = mDescreteCodes[lateIndex];
                mDescreteCodes[lateIndex] = lateData;
                OnAfterNodeEdited();
                RefereshListBox();
                listBox1.SelectedIndex = lateIndex + 1;
            }
        }

        #endregion


        #region Tools

        private void RefereshListBox()
        {
            // A List<T> raises no change events, so the box is unbound and bound again with a
            // fresh BindingContext, dropping the cached position for this same list object so the
            // new contents show.
            listBox1.DataSource = null;
            listBox1.BindingContext = new BindingContext();
            listBox1.DataSource = mDescreteCodes;

            // Height grows with the row count: 30 plus one ItemHeight per row, so 4 rows at an
            // ItemHeight of 15 give 90.
            this.Height = 30 + (listBox1.Items.Count * listBox1.ItemHeight);
        }

        #endregion



        /// <summary>
        /// Double-click opens the same edit dialog as the Edit button and does nothing when no row
        /// is selected.
        /// </summary>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            toolStripButtonEdit_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.toolStripUp = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
            this.listBox1 = new BOSConfig.Editors.Common.Config.Controls.IndexedListBox();
            this.toolStripUp.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripUp
            // 
            this.toolStripUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAdd,
            this.toolStripButtonEdit,
            this.toolStripButtonDelete,
            this.toolStripSeparator5,
            this.toolStripButtonUp,
            this.toolStripButtonDown});
            this.toolStripUp.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripUp.Location = new System.Drawing.Point(0, 0);
            this.toolStripUp.Name = "toolStripUp";
            this.toolStripUp.Size = new System.Drawing.Size(470, 23);
            this.toolStripUp.TabIndex = 51;
            this.toolStripUp.Text = "toolStrip1";
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.ImageSvg = "Add";
            this.toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Size = new System.Drawing.Size(49, 20);
            this.toolStripButtonAdd.Text = "Add";
            this.toolStripButtonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // toolStripButtonEdit
            // 
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Size = new System.Drawing.Size(47, 20);
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new System.EventHandler(this.toolStripButtonEdit_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 20);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonUp
            // 
            this.toolStripButtonUp.ImageSvg = "Up";
            this.toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUp.Name = "toolStripButtonUp";
            this.toolStripButtonUp.Size = new System.Drawing.Size(42, 20);
            this.toolStripButtonUp.Text = "Up";
            this.toolStripButtonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // toolStripButtonDown
            // 
            this.toolStripButtonDown.ImageSvg = "Down";
            this.toolStripButtonDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDown.Name = "toolStripButtonDown";
            this.toolStripButtonDown.Size = new System.Drawing.Size(58, 20);
            this.toolStripButtonDown.Text = "Down";
            this.toolStripButtonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(0, 23);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(470, 292);
            this.listBox1.TabIndex = 0;
            this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
            // 
            // IRDeviceListStatePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.toolStripUp);
            this.Name = "IRDeviceListStatePanel";
            this.Size = new System.Drawing.Size(470, 315);
            this.toolStripUp.ResumeLayout(false);
            this.toolStripUp.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
