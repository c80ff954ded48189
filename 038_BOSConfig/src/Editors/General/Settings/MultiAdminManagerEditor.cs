/*
 * A property-grid editor opens the multi-admin manager as a modal dialog for the node host of the
 * edited setting. It always returns the incoming value unchanged, so any changes are made inside
 * the dialog rather than through the return value.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.Settings;

public class MultiAdminManagerEditor : UITypeEditor
{
    public NodeHost Host;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
        if (context == null)
        {
            return value;
        }

        // Host is refreshed on every edit before LoadForm reads it.
        Host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
        LoadForm(value);
        return value;
    }

    public void LoadForm(object obj)
    {
        MultiAdminManagerForm mm = new MultiAdminManagerForm(Host);
        mm.ShowDialog();
    }
}
