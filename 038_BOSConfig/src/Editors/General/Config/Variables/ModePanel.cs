/*
 * Shows a setting's list of state names and lets the user add, rename, delete and reorder them
 * through a tool strip, a double-click or a small name dialog. LoadControl takes the setting's
 * value as the IList that every button then changes directly, so it has to run before any button
 * is used. Each change sits between OnBeforeNodeEdited and OnAfterNodeEdited. After it, the list
 * box is bound again and the selection is put back on the item that was changed.
 */
using System.Collections;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Interfaces;
using UICommon.Editors;

namespace BOSConfig.Editors.General.Config.Variables
{
    /// <summary>
    /// Edits a setting that is an ordered list of state names (a menu's states): add, edit, delete
    /// and move, each change wrapped in OnBeforeNodeEdited and OnAfterNodeEdited. The list is
    /// edited in place.
    /// </summary>
    public class ModePanel : ConfigControlBase
    {
        private readonly IndexedListBox mList = new IndexedListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawVariable };
        /// <summary>
        /// The setting's own list, assigned in LoadControl. Every edit goes into this object, so
        /// the caller's value changes with it.
        /// </summary>
        private IList mItems;

        public ModePanel()
        {
            // The flow layout lets the buttons wrap when the panel is narrow.
            var strip = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
            strip.Items.Add(Button("Add", "Add", (s, e) => AddItem()));
            strip.Items.Add(Button("Edit", "Edit", (s, e) => EditSelected()));
            strip.Items.Add(Button("Delete", "Delete", (s, e) => DeleteSelected()));
            strip.Items.Add(new ToolStripSeparator());
            strip.Items.Add(Button("Up", "Up", (s, e) => MoveSelected(-1)));
            strip.Items.Add(Button("Down", "Down", (s, e) => MoveSelected(1)));
            mList.DoubleClick += (s, e) => EditSelected();
            // The list is added before the strip, so docking gives the strip the top edge and the
            // list fills the space left.
            Controls.Add(mList);
            Controls.Add(strip);
            Size = new Size(470, 315);
        }

        public override bool Docked => true;

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // The cast needs the setting's value to implement IList; any other type throws
            // InvalidCastException here.
            mItems = (IList)value.Value;
            RefreshList();
        }

        /// <summary>
        /// Shows the editor of one item (null for a new one); returns the item to store, or null
        /// when the edit is cancelled.
        /// </summary>
        protected virtual object EditItem(object item)
        {
            using (var form = new Form { Text = "State", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MaximizeBox = false, MinimizeBox = false, ClientSize = new Size(300, 75) })
            {
                // The cast assumes the items are strings. A new item (null) opens with an empty
                // box.
                var name = new TextBox { Left = 12, Top = 12, Width = 276, Text = (string)item ?? "" };
                var ok = new Button { Text = "OK", Left = 132, Top = 42, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 213, Top = 42, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { name, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // OK with an empty name returns null, the same as Cancel, so a blank state name is
                // never stored.
                return form.ShowDialog(this) == DialogResult.OK && name.Text.Length > 0 ? name.Text : null;
            }
        }

        private void AddItem()
        {
            // The dialog runs before OnBeforeNodeEdited, so a cancelled add raises no edit events.
            var item = EditItem(null);
            if (item != null)
            {
                OnBeforeNodeEdited();
                mItems.Add(item);
                OnAfterNodeEdited();
                RefreshList();
                // Selects the appended item; for example, when the list now holds 4 items, index 3
                // is selected.
                mList.SelectedIndex = mItems.Count - 1;
            }
        }

        private void EditSelected()
        {
            // -1 when nothing is selected, which ends the edit before any dialog opens.
            int index = mList.SelectedIndex;
            if (index < 0)
                return;

            var item = EditItem(mItems[index]);
            if (item != null)
            {
                OnBeforeNodeEdited();
                // Replaces the item in place, so its position and the selection index stay the
                // same.
                mItems[index] = item;
                OnAfterNodeEdited();
                RefreshList();
                mList.SelectedIndex = index;
            }
        }

        private void DeleteSelected()
        {
            if (mList.SelectedIndex != -1)
            {
                OnBeforeNodeEdited();
                mItems.RemoveAt(mList.SelectedIndex);
                OnAfterNodeEdited();
                RefreshList();
            }
        }

        /// <summary>Swaps the selected item with its neighbour (-1 up, 1 down); the selection follows it.</summary>
        private void MoveSelected(int step)
        {
            int index = mList.SelectedIndex;
            int other = index + step;
            // With 3 items, Up on index 0 gives other = -1 and Down on index 2 gives other = 3.
            // Both return before any edit event is raised.
            if (index < 0 || other < 0 || other >= mItems.Count)
                return;

            OnBeforeNodeEdited();
            // A three-step swap through a temporary, done inside the edit events so listeners see
            // it as one change.
            var item = mItems[other];
            mItems[other] = mItems[index];
            mItems[index] = item;
            OnAfterNodeEdited();
            RefreshList();
            mList.SelectedIndex = other;
        }

        private void RefreshList()
        {
            // Clearing DataSource and supplying a fresh BindingContext drops the old currency
            // manager. The list box then reads the changed IList again instead of its earlier
            // view.
            mList.DataSource = null;
            mList.BindingContext = new BindingContext();
            mList.DataSource = mItems;
        }

        /// <summary>
        /// The second argument names the button's SVG image.
        /// </summary>
        private static ToolStripButtonSvg Button(string text, string image, EventHandler click)
        {
            var button = new ToolStripButtonSvg { Text = text, ImageSvg = image };
            button.Click += click;
            return button;
        }
    }
}
