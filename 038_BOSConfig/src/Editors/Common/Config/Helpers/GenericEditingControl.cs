/*
 * Adapts GenericValueEditor to the DataGridView editing-control contract so GenericCell can host
 * it. The grid sets the owning grid and row index, and reads the formatted value when it commits;
 * the value passes through as the object itself. Each ValueChanged from the editor marks the
 * control as changed, so the grid knows it has something to commit. EditingControlWantsInputKey
 * splits keys between the control and the grid.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BOSConfig.Editors.Common.Config.Controls;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    class GenericEditingControl : GenericValueEditor, IDataGridViewEditingControl
    {
        private DataGridView? dataGridView;
        private bool valueChanged;
        private int rowIndex;

        public GenericEditingControl()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object EditingControlFormattedValue
        {
            // The grid reads the value when it ends the edit (Enter, Tab): the typed text is taken first.
            get { TakeText(); return this.Value; }
            // Setting loads the value into the editor.
            set { this.Value = value; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Copies the cell style's font and colors so the editor matches the cell.
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        /// <summary>
        /// Arrow, Home, End and page keys always stay in the editor for moving inside it; any other
        /// key goes to the grid whenever the grid asks for it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            // Value changes never resize the control, so the grid leaves its position alone.
            get { return false; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataGridView? EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        protected override void OnValueChanged(System.EventArgs eventargs)
        {
            // The flag is set before the base raises ValueChanged, so listeners already see the
            // edit as changed.
            this.valueChanged = true;
            base.OnValueChanged(eventargs);
        }
    }
}
