using System.ComponentModel;
using System.Drawing.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.BACnet.Common;

namespace BOSConfig.Editors.Devices.BACnet
{
    /// <summary>
    /// The editor of a BACnet device's Import BACnet Objects setting: the import form, which lists the device's
    /// objects and adds the chosen ones under the device node. The setting's text stays as it is.
    /// </summary>
    public class BACnetImportEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The grid's instance is the settings adapter of the device node (any other throws InvalidCastException).
            var device = (BACnetDevice)((SettingsInfoGridAdapter)context.Instance).Host.NodeObject;
            using var form = new BACnetImportForm(device);
            form.ShowDialog();
            return value;
        }
    }
}
