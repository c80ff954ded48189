/*
 * Property grid editor for a Run task command. It opens a modal FunctionSelectorForm and returns a
 * copy of the edited command on OK, or the incoming value unchanged otherwise.
 */
using BOSCommon.Helpers;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public class FunctionSelectorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The modal style makes the property grid show an ellipsis button that opens the
            // dialog.
            return UITypeEditorEditStyle.Modal;
        }
        
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            RenriLia.Tasks.TaskCommands.Run command = (RenriLia.Tasks.TaskCommands.Run)value;
            NodeHost parent;

            // The host comes from the grid context when there is one, then from the command
            // itself. Without either there is nothing to select against, so the value is returned
            // untouched.
            if (context != null)
                parent = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            else if (command.Host != null)
                parent = command.Host;
            else
                return value;

            command.Init(parent);

            FunctionSelectorForm form = new FunctionSelectorForm(command, parent.Config, parent);
            form.ShowDialog();

            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
                return (RenriLia.Tasks.TaskCommands.Run)ByteArrayUtil.GetObjectClone(form.SetValueCommand);

            return value;
        }
    }
}
