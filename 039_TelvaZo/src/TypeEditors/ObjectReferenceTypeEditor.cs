/*
 * Modal property-grid editor that picks an object path through the AddUI dialog and stores it as a
 * reference whose type depends on the first selected object. An existing value preloads the
 * dialog. On OK an IObjectControl gets a ThemeObjectReference and an ILinkControl a
 * ThemePanelReference, each holding the chosen path; the reference is written through the property
 * descriptor when a context exists and is returned.
 */
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Interfaces;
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
    public class ObjectReferenceTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService wfes;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            List<object> parentlist = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);

            wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (wfes != null)
            {
                AddUI aui = new AddUI(config);
                if (value != null)
                {
                    // parentlist[0] must be an IThemeControl and value a ReferenceBase, or the
                    // casts throw.
                    aui.EditObject(host, (IThemeControl)parentlist[0], (NORSAVANCommon.References.Common.ReferenceBase)value);
                }
                aui.ShowDialog();
                if (aui.DialogResult == DialogResult.OK)
                {
                    // The two checks are independent; an object implementing both ends with the
                    // ThemePanelReference, written second. An object implementing neither keeps
                    // its old value even after OK.
                    if (parentlist[0] is IObjectControl)
                    {
                        ThemeObjectReference reference = new ThemeObjectReference()
                        {
                            ObjectName = aui.ObjectPath
                        };
                        // With a null context the new reference is still returned, only not
                        // written through the descriptor.
                        if (context != null)
                        {
                            context.PropertyDescriptor?.SetValue(context.Instance, reference);
                        }
                        value = reference;
                    }

                    if (parentlist[0] is ILinkControl)
                    {
                        NORSAVANCommon.References.ThemePanelReference reference = new NORSAVANCommon.References.ThemePanelReference()
                        {
                            ObjectName = aui.ObjectPath
                        };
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
