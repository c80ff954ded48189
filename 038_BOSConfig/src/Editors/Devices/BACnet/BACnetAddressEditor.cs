using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Helpers.Serialization;
using RenriLia.BACnet.Common;

namespace BOSConfig.Editors.Devices.BACnet
{
    /// <summary>
    /// The editor of a BACnet device's Address setting: the address form on a copy of the value, which OK
    /// returns (Cancel keeps the setting as it was).
    /// </summary>
    public class BACnetAddressEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using var form = new BACnetAddressEditorForm(BosSerializer.Clone(value as BACnetAddress));
            return form.ShowDialog() == DialogResult.OK ? form.Address : value;
        }
    }
}
