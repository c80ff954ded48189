using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;

namespace BOSConfig.Editors.Tasks.TypeEditors;

/// <summary>
/// Picks the node value a ValueReference setting reads (an analog threshold's or a data logger's Input Value) in
/// the programs' value picker, offering the value types of the setting's ObjectReferenceTypeFilter as its
/// ObjectListShowFilter says. context.Instance must be a SettingsInfoGridAdapter.
/// </summary>
public class PropertySelectorTypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
        NodeSettingData setting = ((SettingsInfoGridAdapter)context.Instance).SettingList.Single(s => s.Name == context.PropertyDescriptor.Name);
        var form = new ValueReferenceSelectorForm(host.Config, host, value as ValueReference ?? new ValueReference(), setting.Attribute.ObjectListShowFilter, SettingsInfoGridAdapterHelpers.GetObjectReferenceTypes(context));
        // The picker hands back its own copy of the reference (a cleared one after Clear).
        return form.ShowDialog() == DialogResult.OK ? form.Reference : value;
    }
}
