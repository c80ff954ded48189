/*
 * Modal property-grid editor that picks a value reference through the AddUI dialog. An existing
 * value preloads the dialog with the first selected object. On OK it builds a ThemeValueReference
 * from the chosen object path and the value name of the selected type, fills its ValueData from
 * the configuration, then writes it through the property descriptor when a context exists and
 * returns it.
 */
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Interfaces;
using NORSAVANCommon.NameSpace;
using NORSAVANCommon.Node.Common;
using NORSAVANCommon.References;
using NORSAVANCommon.References.Common;
using TelvaZo.Common;
using TelvaZo.Config;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace TelvaZo.TypeEditors
{
    public class ValueReferenceTypeEditor : UITypeEditor
    {
        
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            List<object> parentlist = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);

            // Only the presence of the editor service is checked; the service itself is not used.
            if (provider?.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService)
            {
                {
                    AddUI aui = new AddUI(config);
                    if (value != null)
                    {
                        aui.EditObject(host, (IThemeControl)parentlist[0], (ReferenceBase)value);
                    }
                    aui.ShowDialog();
                    if (aui.DialogResult == DialogResult.OK)
                    {
                        ThemeValueReference reference = new ThemeValueReference()
                        {
                            ObjectName = aui.ObjectPath,
                            PropertyName = ((ValueControlTypeInfo)aui.SelectedType).ValueName
                        };
                        // ValueData is read from the node found at ObjectName under the
                        // configuration root, keyed by PropertyName.
                        reference.ValueData = config.Configuration.GetNode(reference.ObjectName).GetValueData(reference.PropertyName);
                        if (context != null)
                        {
                            context.PropertyDescriptor?.SetValue(context.Instance, reference);
                        }
                        value = reference;
                    }
                }
            }
            return value;
        }
    }
}
