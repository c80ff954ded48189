/*
 * Modal property-grid editor that retargets a theme panel reference to a path chosen in
 * ThemePathSelectorForm. The form receives the config, its configuration host and the current
 * value. After OK the editor builds a new reference of the same kind as the current value,
 * ThemePanelReference or ThemePanelCloneReference, with ObjectName set to the selected device
 * name, writes it through the property descriptor and returns it.
 */
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Interfaces;
using NORSAVANCommon.Node.Common;
using NORSAVANCommon.References;
using TelvaZo.Config.Forms;
using TelvaZo.References;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelvaZo.TypeEditors
{
    public class ThemePathTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService wfes;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            NodeHost host = config.Configuration;
            // Without a configuration host the editor opens nothing and returns null rather than
            // the incoming value.
            if (host == null)
            {
                return null;
            }

            wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (wfes != null)
            {
                NodeHost themesHost = host.ThemesHost;
                ThemePathSelectorForm themePathSelector = new ThemePathSelectorForm(config, host, value);
                themePathSelector.ShowDialog();
                if (themePathSelector.DialogResult == DialogResult.OK)
                {
                    // A null value, or one of another reference type, stays unchanged even after
                    // OK, because the kind of the new reference is taken from the old value.
                    if (value != null)
                    {
                        if (value is NORSAVANCommon.References.ThemePanelReference)
                        {
                            NORSAVANCommon.References.ThemePanelReference reference = new NORSAVANCommon.References.ThemePanelReference();
                            reference.ObjectName = themePathSelector.SelectedDeviceName;
                            if (context != null)
                            {
                                context.PropertyDescriptor.SetValue(context.Instance, reference);
                            }
                            value = reference;
                        }
                        else if (value is ThemePanelCloneReference)
                        {
                            ThemePanelCloneReference reference = new ThemePanelCloneReference();
                            reference.ObjectName = themePathSelector.SelectedDeviceName;
                            context.PropertyDescriptor.SetValue(context.Instance, reference);
                            value = reference;
                        }
                    }
                }
            }
            return value;
        }
    }
}
