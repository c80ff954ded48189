using BOSConfig.Editors.Common.Config.SettingsAdapters;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BOSConfig.Editors.Devices.Paradox.Editors
{
    /// <summary>
    /// Offers the baud rates selectable for the serial connection to the Paradox panel (its PRT3
    /// module's rates, at most 57600) as a drop-down list in the settings grid.
    /// </summary>
    internal class BaudRateSelector : UITypeEditor
    {
        private static readonly int[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 57600 };

        private IWindowsFormsEditorService? mEditorService;
        private ListBox? mListBox;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context) => UITypeEditorEditStyle.DropDown;

        public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
        {
            mEditorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (context?.Instance is not SettingsInfoGridAdapter || mEditorService is null)
                return value;

            mListBox = new ListBox { Dock = DockStyle.Fill, BindingContext = new BindingContext(), DataSource = BaudRates };
            mListBox.SelectedItem = value;
            // Subscribed after the initial selection, so seeding it does not close the drop-down.
            mListBox.SelectedIndexChanged += (sender, e) => mEditorService.CloseDropDown();
            mEditorService.DropDownControl(mListBox);
            return mListBox.SelectedItem is int selected ? selected : value;
        }
    }
}
