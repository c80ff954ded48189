/*
 * A modal property-grid editor that asks for confirmation and then has the edited node's host run
 * its "FixUSB" function, showing any reply text; the edited value is handed back unchanged.
 */
using System.ComponentModel;
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Devices.EIB
{
    public class FixUsb : UITypeEditor
    {
        /// <summary>
        /// Modal style makes the property grid show an ellipsis button, and clicking it invokes
        /// EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context,
                                          IServiceProvider provider, object value)
        {
            // Without a context no dialog opens; with one, context.Instance must be a
            // SettingsInfoGridAdapter or the cast throws.
            if (null != context)
            {
                SettingsInfoGridAdapter adapter = (SettingsInfoGridAdapter)context.Instance;
                LoadForm(adapter.Host);
            }
            // Returning the incoming value means the grid records no change, so the editor only
            // acts as a trigger.
            return value;
        }

        public void LoadForm(NodeHost selectedObject)
        {
            DialogResult result = MessageBox.Show("This will disable Windows 'USB Sleep Mode' feature.\r\nUse this only when you get an error where the device cannot be opened for write.\r\n\r\nAre you sure you want to apply the fix?", "Apply USB fix", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                //Apply fix
                object block = selectedObject.CallFunction("FixUSB", null);
                // A null reply shows nothing; a non-null reply is expected to be a string.
                if (block != null)
                {
                    string message = (string)block;
                    MessageBox.Show(message);
                }
            }
        }
    }
}
