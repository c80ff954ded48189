using System;
using System.ComponentModel;
using System.Drawing.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.Zwave.Commands.Management.Settings;

namespace BOSConfig.Editors.Devices.Zwave
{
    /// <summary>
    /// The editor of a Z-Wave node's Associations setting: the association groups' form for plain
    /// (not multichannel) associations.
    /// </summary>
    public class AssociationTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using var form = new MultiAssociationForm(((SettingsInfoGridAdapter)context.Instance).Host, (AssociationInfo)value, false);
            form.ShowDialog();
            return form.AssociationInfo;
        }
    }
}
