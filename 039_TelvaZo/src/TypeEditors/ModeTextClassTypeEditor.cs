/*
 * Modal property-grid editor for a List of ModeTextClass. It takes the host from whichever
 * settings adapter is the grid instance, then opens ModeTextClassEditor on a new list holding the
 * same items.
 */
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Node.Common;
using TelvaZo.Common;
using TelvaZo.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace TelvaZo.TypeEditors
{
    public class ModeTextClassTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = null;
            // Any other instance type leaves host null, and the form receives null.
            if (context.Instance is SettingsInfoGridAdapter)
            {
                host = ((SettingsInfoGridAdapter)context.Instance).Host;
            }
            else if (context.Instance is ControlSettingsInfoGridAdapter)
            {
                host = ((ControlSettingsInfoGridAdapter)context.Instance).Host;
            }


            List<ModeTextClass> moreClass = new List<ModeTextClass>();
            moreClass.AddRange(((List<ModeTextClass>)value));
            ModeTextClassEditor form = new ModeTextClassEditor(moreClass);
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Host = host;
            form.ShowDialog();
            if (form.DialogResult == DialogResult.OK)
            {
                context.PropertyDescriptor.SetValue(context.Instance, moreClass);
            }
            // moreClass is returned whatever the dialog result; only OK also writes it through the
            // property descriptor.
            return moreClass;

        }

    }
}
