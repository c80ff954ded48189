/*
 * Property-grid editor that opens WirelessManagerForm modally for the node host found in the grid
 * context. EditValue stores that host in Host before calling LoadForm, and LoadForm relies on Host
 * already being set. The edited value always comes back unchanged, and a missing context skips the
 * dialog.
 */
using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.Settings;

public class WirelessManagerEditor : UITypeEditor
{
    public NodeHost? Host;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object? EditValue(ITypeDescriptorContext? context, IServiceProvider provider, object? value)
    {
        if (context == null)
        {
            return value;
        }

        Host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context!);
        LoadForm(value);
        return value;
    }

    public void LoadForm(object? obj)
    {
        WirelessManagerForm wirelessManagerForm = new WirelessManagerForm(Host!);
        wirelessManagerForm.ShowDialog();
    }
}
