using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Devices.DSC
{
    /// <summary>
    /// Represents the baud rate selector.
    /// </summary>
    internal class BaudRateSelector : UITypeEditor
    {
        /// <summary>
        /// Before the control is drawn, we set it's edits style to dropdown.
        /// </summary>
        /// <param name="context">Specifies the context of the tree node.</param>
        /// <returns>Returns the edit style of the control.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// When devenv calls editValue we put a listbox in the settings grid, fill it with the supported baud rates and wait
        /// for the selected item to be changed.
        /// </summary>
        /// <param name="context">Specifies the context of the tree node.</param>
        /// <param name="provider">returns an IServiceProvider interface allowing to request services.</param>
        /// <param name="value">Specifies the value of the tree node.</param>
        /// <returns>Returns the new value of the settings grid.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null) mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (mWfes != null)
            {
                if (context != null)
                {
                    // context.Instance must be a SettingsInfoGridAdapter, otherwise the cast
                    // throws InvalidCastException.
                    var guiItem = ((SettingsInfoGridAdapter)context.Instance).Host;
                    var source = new List<int> { 9600, 19200, 38400, 57600, 115200 };

                    // The list box is not placed on a form, so it gets its own BindingContext for
                    // the DataSource binding to populate the items.
                    mComboBoxDescriptions.BindingContext = new BindingContext();
                    mComboBoxDescriptions.DataSource = source;
                    mComboBoxDescriptions.Dock = DockStyle.Fill;

                    mComboBoxDescriptions.SelectedIndexChanged += comboBoxLanguage_SelectedIndexChanged;

                    mComboBoxDescriptions.SelectedItem = value;
                    if (value is int) mValue = (int)value;

                    // DropDownControl blocks until CloseDropDown is called from the selection
                    // handler or the operator dismisses the list; only then are the results below
                    // read.
                    mWfes.DropDownControl(mComboBoxDescriptions);

                    if (value != null)
                    {
                        // value must be a boxed int; any other type throws on unboxing.
                        var currentBaudRate = (int)value;

                        // A current rate of zero is taken as is, with no confirmation prompt and
                        // no SetBaudRate call to the device.
                        if (currentBaudRate == 0) {
                            mValue = currentBaudRate;
                        }
                        else
                        {
                            // The operator is asked to confirm only when the picked rate differs
                            // from the current one.
                            if (currentBaudRate != (int)mComboBoxDescriptions.SelectedItem)
                            {
                                // mValue holds the rate picked in the list, stored by the
                                // selection handler.
                                if (MessageBox.Show("This will change the baud rate of the device to " + mValue + ". Do you wish to continue?",
                                                    "Baud rate change",
                                                    MessageBoxButtons.OKCancel) == DialogResult.OK)
                                {
                                    guiItem.CallFunction("SetBaudRate", new object[] { mValue });
                                }
                                else
                                {
                                    // Declining restores the old rate, so the grid keeps it and
                                    // the device is not switched.
                                    mValue = currentBaudRate;
                                }
                            }
                        }   
                    }
                }
                // Returns the rate held in mValue, which becomes the new grid value.
                return mValue;
            }
            // Without an editor service the value is returned unchanged.
            return value;
        }

        /// <summary>
        /// Callback method. Save the currently selected item in a private member variable.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mWfes != null)
            {
                // Closing the drop-down lets DropDownControl return to EditValue.
                mValue = (int)mComboBoxDescriptions.SelectedItem;
                mWfes.CloseDropDown();
            }
        }

        /// <summary>
        /// Listbox.
        /// </summary>
        private readonly ListBox mComboBoxDescriptions = new ListBox();

        /// <summary>
        /// WindowsFormsEditor.
        /// </summary>
        private IWindowsFormsEditorService mWfes;

        private int mValue;
    }
}
