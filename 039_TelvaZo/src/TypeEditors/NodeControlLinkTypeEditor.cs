/*
 * Modal property-grid editor that opens no dialog: it treats the property value as a node name,
 * asks the grid's config to select that node, and returns the value unchanged.
 */
using NORSAVANCommon;
using NORSAVANCommon.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace TelvaZo.TypeEditors
{
    public class NodeControlLinkTypeEditor : UITypeEditor
    {
        private IConfig mConfig;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            mConfig = NORSAVANCommon.Config.SettingsAdapters.SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            mConfig.SelectNode((string)value);
            return value;
        }
    }
}
