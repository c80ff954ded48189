/*
 * Provides a DataGridView column and cell whose editor is a GenericEditingControl, so a cell can
 * hold and edit a value of any type, not only text. When editing starts, the cell gives the
 * control the value's type, an optional UITypeEditor and the read-only state from the row Tag,
 * then hands over the value and listens for changes. Each change is written back to the cell and
 * reported to the settings panel given at construction. Values pass through unparsed and are shown
 * by ToString.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.Controls;
using DorroFen;
using RenriLia.Tasks.Common.Scene;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    public class GenericColumn : DataGridViewColumn
    {
        /// <summary>
        /// Uses a GenericCell as the template, so cells the column creates edit through
        /// GenericEditingControl.
        /// </summary>
        public GenericColumn( ) : base(new GenericCell( ))
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get => base.CellTemplate;
            set
            {
                if (value != null && !value.GetType( ).IsAssignableFrom(typeof(GenericCell)))
                {
                    throw new InvalidCastException("Must be a CalendarCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    public class GenericCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Editing control of the current edit; set in InitializeEditingControl and read back in
        /// Ctl_ValueChanged.
        /// </summary>
        GenericEditingControl? ctl;
        private ISettingsPanel? mSettingsPanel;
        private NodeHost? mHostOfEditingObject;

        public GenericCell()
        {
        }

        /// <summary>
        /// Cells built with this constructor report changes to the panel and give host-less
        /// HostObject values this host; the parameterless constructor leaves both null.
        /// </summary>
        public GenericCell(ISettingsPanel settingsPanel, NodeHost hostOfEditingObject)
        {
            this.mSettingsPanel = settingsPanel;
            this.mHostOfEditingObject = hostOfEditingObject;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's text-box cell puts its own text box in place of the editing control the grid
            // made from EditType (its DataGridViewCell base only checks there is one), so it is skipped there.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The grid creates the editing control from EditType; when the control is of another
            // type, the setup below is skipped.
            ctl = this.DataGridView.EditingControl as GenericEditingControl;
            if (ctl != null)
            {
                // A null value has no runtime type, so the expected type is taken from the row Tag
                // instead.
                if (base.Value != null)
                    ctl.EditedType = base.Value.GetType();
                else
                    ctl.EditedType = GetTypeOfEmptyValue(rowIndex);

                // Setting rows may supply a UITypeEditor for the value.
                if (this.DataGridView.Rows[rowIndex].Tag is NodeSettingData data) {
                    if (data.GetEditor() is System.Drawing.Design.UITypeEditor editor)
                        ctl.Editor = editor;
                }
                if (this.DataGridView.Rows[rowIndex].Tag is NodeValueData value)
                {
                    // Value rows take read-only from their attribute; every other row is editable.
                    ctl.ReadOnly = value.Attribute.ReadOnly;
                }
                else
                {
                    ctl.ReadOnly = false;
                }
                // When an editor is present, the text box is read-only, so the value is changed
                // through the editor.
                ctl.TextBoxReadOnly(ctl.Editor != null);
                // A HostObject without a host is attached to the edited object's host before the
                // control receives it.
                if (base.Value is HostObject ho && ho.Host == null)
                    ho.Host = mHostOfEditingObject;
                ctl.Value = base.Value;
                // Subscribed at each edit start and removed in OnLeave, so one edit has one
                // handler.
                ctl.ValueChanged += Ctl_ValueChanged;
            }
        }
        
        /// <summary>
        /// Resolves the expected type from the row Tag: value and setting data report their
        /// ValueType, and a scene value reports its referenced property's type; any other tag gives
        /// null.
        /// </summary>
        private Type? GetTypeOfEmptyValue(int rowIndex)
        {
            var rowTag = this.DataGridView.Rows[rowIndex].Tag;
            if (rowTag is NodeValueData valueData)
                return valueData.ValueType;
            if (rowTag is NodeSettingData settingData)
                return settingData.ValueType;
            if (rowTag is SceneValue sceneValue)
                return sceneValue.Reference.PropertyType;
            
            return null;
        }

        void Ctl_ValueChanged(object? sender, EventArgs e)
        {
            // Writing Value updates the cell at once, before the grid ends the edit; the panel is
            // then told which cell changed.
            base.Value = ctl.Value;
            mSettingsPanel?.CellChanged(this.ColumnIndex, this.RowIndex);
        }

        protected override void OnLeave(int rowIndex, bool throughMouseClick)
        {
            if (ctl != null)
                ctl.ValueChanged -= Ctl_ValueChanged;
        }


        public override Type EditType => typeof (GenericEditingControl);

        public override Type ValueType
        {
            get
            {
                // Reports the runtime type of the held value, or object when the cell is empty.
                return Value != null ? Value.GetType() : typeof(object);
            }
        }

        public override object DefaultNewRowValue => "";

        /// <summary>The editing control hands over the value itself (GenericEditingControl), not a text to parse.</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return formattedValue;
        }
        public bool IsSettable { get; set; } = false;
        protected override object GetFormattedValue(object? value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter? valueTypeConverter, TypeConverter? formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The display text is the value's ToString; null shows an empty cell.
            return value == null ? null : value.ToString();
        }
    }
}
