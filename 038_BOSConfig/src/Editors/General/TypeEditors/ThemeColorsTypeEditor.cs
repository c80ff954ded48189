/*
 * A modal editor only resolves the configuration from the grid context into mConfig and returns
 * the value unchanged.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System;
using BOSCommon;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.TypeEditors;

public class ThemeColorsTypeEditor : UITypeEditor
{
    private IConfig mConfig;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
        mConfig = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);

        return value;
    }
}
