/*
 * Docked panel that edits, in place, the list of state entries held in a node setting's value.
 * LoadControl keeps the node and the list object itself, so Add, Edit, Delete, Up and Down change
 * that same list, each change wrapped by OnBeforeNodeEdited and OnAfterNodeEdited and followed by
 * a rebind and resize of the list box. Whether ListStateForm offers discrete codes comes from the
 * node's "UseDescreteCodes" setting, read each time the form opens.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.GC100.Forms;
using RenriLia.GC100.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.GC100
{
    public partial class IRDeviceListStatePanel : ConfigControlBase
    {
        public override bool Docked => true;
        private NodeHost mIRDeviceListState;
        private List<StateWithDiscreteCode>? mDescreteCodes;

        public IRDeviceListStatePanel()
        {
            InitializeComponent();
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            mIRDeviceListState = selectedObject;
            // The cast keeps a reference rather than a copy, so every edit below changes
            // value.Value directly; it throws if the value is another type.
            mDescreteCodes = (List<StateWithDiscreteCode>)value.Value!;
            RefereshListBox();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // A fresh entry goes into the dialog and is added only on OK; unboxing the setting
            // throws if it is null or not a bool.
            var stateForm = new ListStateForm(new StateWithDiscreteCode(), (bool)mIRDeviceListState.GetSetting("UseDescreteCodes")!);
            if (stateForm.ShowDialog(this) == DialogResult.OK)
            {
                OnBeforeNodeEdited();
                mDescreteCodes!.Add(stateForm.State);
                OnAfterNodeEdited();

                RefereshListBox();
                // Selection is set after the rebind, because RefereshListBox replaces the data
                // source and drops the old selection.
                listBox1.SelectedItem = stateForm.State;
            }
        }

        private void toolStripButtonEdit_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedItem != null)
            {
                var stateObject = (StateWithDiscreteCode)listBox1.SelectedItem;
                // The dialog edits this copy, so the original entry changes only when the user
                // confirms with OK and stays untouched on cancel.
                StateWithDiscreteCode stateObjectCopy = new StateWithDiscreteCode();
                stateObjectCopy.State = stateObject.State;
                stateObjectCopy.DescereteCode = stateObject.DescereteCode;
                
                var stateForm = new ListStateForm(stateObjectCopy, (bool)mIRDeviceListState.GetSetting("UseDescreteCodes")!);
                if (stateForm.ShowDialog(this) == DialogResult.OK)
                {
                    OnBeforeNodeEdited();
                    stateObject.State = stateObjectCopy.State;
                    stateObject.DescereteCode = stateObjectCopy.DescereteCode;
                    OnAfterNodeEdited();

                    RefereshListBox();
                    // The same object is found again by reference in the rebound list.
                    listBox1.SelectedItem = stateObject;
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex != -1)
            {
                OnBeforeNodeEdited();
                // The list box index equals the list index because the box is bound directly to
                // mDescreteCodes.
                mDescreteCodes!.RemoveAt(listBox1.SelectedIndex);
                OnAfterNodeEdited();

                RefereshListBox();
            }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            var selectedObject = listBox1.SelectedIndex;
            // Index 0 has nothing above it and -1 means no selection, so both return without
            // raising the edit events.
            if (selectedObject <= 0)
                return;

            var i = selectedObject;
            OnBeforeNodeEdited();
            // Swaps with the entry above, e.g. selection 2 swaps entries 1 and 2, then selection
            // moves to 1.
            var tmp = mDescreteCodes![i - 1];
            mDescreteCodes[i - 1] = mDescreteCodes[i];
            mDescreteCodes[i] = tmp;
            OnAfterNodeEdited();

            RefereshListBox();
            listBox1.SelectedIndex = i - 1;
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            var selectedObject = listBox1.SelectedIndex;
            if (selectedObject >= mDescreteCodes!.Count - 1)
                return;

            var i = selectedObject;
            OnBeforeNodeEdited();
            // Swaps with the entry below, e.g. selection 1 in a three-item list swaps entries 1
            // and 2, then selects 2.
            var tmp = mDescreteCodes[i + 1];
            mDescreteCodes[i + 1] = mDescreteCodes[i];
            mDescreteCodes[i] = tmp;
            OnAfterNodeEdited();

            RefereshListBox();
            listBox1.SelectedIndex = i + 1;
        }

        private void RefereshListBox()
        {
            // Assigning the same list again would not refresh the box, so the source is cleared
            // and a new BindingContext set before rebinding to show the changed list.
            listBox1.DataSource = null;
            listBox1.BindingContext = new BindingContext();
            listBox1.DataSource = mDescreteCodes;

            // Height follows the item count: 30 plus one row per item, e.g. 4 items at an
            // ItemHeight of 13 give 82.
            this.Height = 30 + listBox1.Items.Count * listBox1.ItemHeight;
        }

        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            // Reuses the edit handler, which does nothing when no item is selected.
            toolStripButtonEdit_Click(sender, e);
        }
    }
}
