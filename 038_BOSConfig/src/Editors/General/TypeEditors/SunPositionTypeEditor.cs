/*
 * A modal editor opens LocationForm for the host node behind the grid row. On OK it stores the
 * form's coordinates as node settings, and it returns the edited value unchanged. The context's
 * Instance must be a SettingsInfoGridAdapter.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.General.Config.Forms;

namespace BOSConfig.Editors.General.TypeEditors;

internal class SunPositionTypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
        NodeHost host = ((SettingsInfoGridAdapter)context.Instance).Host;
        LocationForm locationForm = new(host);

        var dialogResult = locationForm.ShowDialog();
        if (dialogResult == System.Windows.Forms.DialogResult.OK)
        {
            // update node settings with new locations
            host.SetSetting(nameof(locationForm.Latitude), locationForm.Latitude, false);
            host.SetSetting(nameof(locationForm.Longitude), locationForm.Longitude, false);
        }
        
        return value;
    }
}
