/*
 * A modal property-grid editor for the list of ThemeObjectReference on a MultipleObjectControl.
 * EditValue takes the IConfig from the grid adapter and returns null when no configuration is
 * loaded. It then opens PlotParametersForm with the current list and the control. On OK it copies
 * the form's references into a new list and writes it back through the property descriptor;
 * otherwise it returns the original value unchanged.
 */
using BOSCommon;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using TelvaZo;
using TelvaZo.Common;
using TelvaZo.References;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    public class DataLoggerObjectNamesTypeEditor : UITypeEditor
    {
        IWindowsFormsEditorService wfes = null;

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Control c = (Control)provider.GetService(typeof(IWindowsFormsEditorService));
            // The grid's instance must be a ControlSettingsInfoGridAdapter, or the cast throws.
            IConfig config = ((ControlSettingsInfoGridAdapter)context.Instance).Config;
            if (config.Configuration == null)
            {
                return null;
            }

            wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // Without the editor service, or for other controls, no dialog is shown and the value
            // comes back as is.
            if (wfes != null && ((ControlSettingsInfoGridAdapter)context.Instance).Object is MultipleObjectControl)
            {
                PlotParametersForm pItemsinstance = new PlotParametersForm();
                pItemsinstance.ShowCMObjectReferences(config, (List<ThemeObjectReference>)value, (MultipleObjectControl)((ControlSettingsInfoGridAdapter)context.Instance).Object);
                pItemsinstance.ShowDialog();

                if (pItemsinstance.DialogResult == DialogResult.OK)
                {
                    // Copying into a new list gives the property a separate instance from the one
                    // the form holds.
                    List<ThemeObjectReference> newList = new List<ThemeObjectReference>();
                    foreach (var objectReferense in pItemsinstance.References)
                    {
                        newList.Add(objectReferense);
                    }
                    context.PropertyDescriptor.SetValue(context.Instance, newList);
                    value = newList;
                }
            }

            return value;
        }
    }
}
