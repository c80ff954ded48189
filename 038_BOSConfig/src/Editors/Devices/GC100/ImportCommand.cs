/*
 * Property-grid editor with a modal edit style that opens an ImportForm for the node behind the
 * grid row; context.Instance must be a SettingsInfoGridAdapter, and the incoming value is returned
 * unchanged, so the property's value is not altered here.
 */
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Devices.GC100.Forms;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.Devices.GC100
{
    public class ImportCommand : UITypeEditor
    {
        public string Name { get => "Configure"; }
        public bool EnabledOffline { get => true; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var form = new ImportForm(((SettingsInfoGridAdapter)context.Instance!).Host);
            form.ShowDialog();

            return value;
        }
    }
}
