/*
 * Modal property-grid editor that shows a value control's settings. It takes the first selected
 * object as an IValueControl, resolves the node named by its value reference from the host's main
 * node, and opens ValueSettingForm listing that node's values.
 */
using NORSAVANCommon.Config.Forms;
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Helpers;
using NORSAVANCommon.Node.Common;
using NORSAVANCommon.References.Common;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelvaZo.TypeEditors
{
    public class ValueSettingsTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService wfes;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            List<object> parentlist = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            
            if (wfes != null)
            {
                // A first selected object that is not an IValueControl makes this cast throw.
                IValueControl vc = (IValueControl)parentlist[0];

                ThemeValueReference tvr = vc.ObjectValue;
                NodeHost targetHost = host.MainNode.GetNode(tvr.ObjectName);

                ValueSettingForm vsf = new ValueSettingForm(host);
                vsf.ShowNodeValues(targetHost);
                vsf.ShowDialog();
            }
            // null is returned on every path, whether or not the form was shown or accepted.
            return null;
        }
    }
}
