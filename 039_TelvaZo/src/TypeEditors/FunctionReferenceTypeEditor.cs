/*
 * Modal property-grid editor that picks a function reference through the AddUI dialog. When the
 * property already holds a reference, AddUI is preloaded with it and the first selected object. On
 * OK a new ThemeFunctionReference is built from the chosen object path and the function name of
 * the selected type, written through the property descriptor and returned. Cancel, a missing
 * editor service or a null context leaves the value unchanged.
 */
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Interfaces;
using NORSAVANCommon.NameSpace;
using NORSAVANCommon.Node.Common;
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
    public class FunctionReferenceTypeEditor: UITypeEditor
    {
        private IWindowsFormsEditorService mWfes;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            List<object> parentlist = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);

            if (provider != null)
            {
                mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            }

            if (mWfes != null)
            {
                AddUI aui = new AddUI(config);
                if (value != null)
                {
                    // parentlist[0] must be an IThemeControl and value a ReferenceBase, or these
                    // casts throw.
                    aui.EditObject(host, (IThemeControl)parentlist[0], (NORSAVANCommon.References.Common.ReferenceBase)value);
                }
                aui.ShowDialog();
                if (aui.DialogResult == DialogResult.OK)
                {
                    if (context != null)
                    {
                        context.OnComponentChanging();
                        ThemeFunctionReference reference = new ThemeFunctionReference()
                        {
                            ObjectName = aui.ObjectPath,
                            FunctionName = ((FunctionControlTypeInfo)aui.SelectedType).FunctionName
                        };
                        context.PropertyDescriptor?.SetValue(context.Instance, reference);
                        value = reference;
                    }
                }
            }
            return value;
        }
    }
}
