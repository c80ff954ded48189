/*
 * Shows a property-grid drop-down of fixed baud rates, but only when the edited object is a
 * SettingsInfoGridAdapter and an editor service is available. EditValue builds a new list, and
 * DropDownControl waits until the drop-down closes; choosing an item stores it and closes the
 * list.
 */
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BOSConfig.Editors.Common.Config.Editors
{
    internal class BaudRateSelector : UITypeEditor
    {
        private IWindowsFormsEditorService? _editorService;
        private int mSelectedValue;
        private ListBox mListBox = new ListBox();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context) => UITypeEditorEditStyle.DropDown;

        public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
        {
            if (context?.Instance is not SettingsInfoGridAdapter)
                return value;

            _editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (_editorService is null)
                return value;

            var baudRates = new List<int> { 9600, 19200, 38400, 57600, 115200 };

            SetupListBox(baudRates, value);

            _editorService.DropDownControl(mListBox);

            // A value that is not an int counts as 9600, so a null value with no new pick returns
            // 9600.
            return mSelectedValue != (value as int? ?? 9600)
                ? mSelectedValue
                : value as int? ?? 9600;
        }

        private void SetupListBox(List<int> baudRates, object? currentValue)
        {
            mListBox = new ListBox
            {
                SelectionMode = SelectionMode.One,
                Dock = DockStyle.Fill,
                BindingContext = new BindingContext(),
                DataSource = baudRates
            };
            mListBox.SelectedItem = currentValue;
            // Null starts the stored choice at 9600.
            mSelectedValue = (int)(currentValue ?? 9600);

            // The handler is attached after the initial selection is set, so preselecting the
            // current rate does not close the drop-down at once.
            mListBox.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private void OnSelectedIndexChanged(object? sender, EventArgs e)
        {
            if (mListBox.SelectedItem is int selectedValue)
            {
                mSelectedValue = selectedValue;
                _editorService?.CloseDropDown();
            }
        }
    }
}
