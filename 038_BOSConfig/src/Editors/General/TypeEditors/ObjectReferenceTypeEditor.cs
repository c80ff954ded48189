using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.General.Config.Forms;
using TelvaZo.Nodes;
using BOSCommon.References.Common;
using BOSCommon.Interfaces;
using BOSCommon.Helpers;
using BOSCommon.References;
using BOSCommon.Node.Interfaces;

namespace BOSConfig.Editors.General.TypeEditors;

/// <summary>
/// Modal editor for choosing a referenced object from the config tree. The choice is limited to the
/// type names taken from the matching setting or from one of the fallback cases below.
/// </summary>
public class ObjectReferenceTypeEditor : UITypeEditor
{
    IWindowsFormsEditorService wfes;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        // force readonly when displayed for certain properties
        if (context?.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly)
        {
            // Read-only properties get no editor button, so the grid never calls EditValue for
            // them.
            return UITypeEditorEditStyle.None;
        }

        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider provider, object value)
    {
        IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
        // get the editor service from the service provider
        wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        // types the selection is constrained to
        List<string> constrainTypes = new List<string>();

        NodeHost? target = null;

        if (context != null)
        {
            var pd = context.PropertyDescriptor;
            if (context.Instance is SettingsInfoGridAdapter adapter)
            {
                List<NodeSettingData> tmpList = new List<NodeSettingData>();
                tmpList.AddRange(adapter.SettingList);
                target = adapter.Host;

                // The loop does not break, so if two settings share the property name the last
                // one's types are used.
                foreach (var setting in tmpList)
                {
                    if (setting.Name == pd.Name)
                    {
                        constrainTypes = setting.ObjectReferenceTypes;
                    }
                }
            }
            else if (context.Instance is ControlSettingsInfoGridAdapter controlAdapter) // if settings base on a control
            {
                List<SettingData> tmpList = new List<SettingData>();
                tmpList.AddRange(controlAdapter.SettingList);
                target = controlAdapter.Host;

                foreach (var setting in tmpList)
                {
                    if (setting.Name == pd.Name)
                    {
                        constrainTypes = setting.ObjectReferenceTypes;
                    }
                }
            }
        }
        else if (provider is GenericValueEditor editorService && editorService.EditedType == typeof(ThemePanelReference)) // fallback when context is null
        {
            // Type names are given in "Namespace.Type, Assembly" form.
            constrainTypes.Add("TelvaZo.Nodes.PanelNode, TelvaZo");
            constrainTypes.Add("TelvaZo.Nodes.MainNode, TelvaZo");
        }
        else if (provider is GenericValueEditor editorService2 && editorService2.Parent.GetType().ToString().StartsWith("BOSConfig.Editors.Devices.Basic.ListStateForm"))
        {
            constrainTypes.Add("RenriLia.Basic.Commands.Command, RenriLia.Basic");
            constrainTypes.Add("RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic");
        }

        // Without an editor service no dialog is shown and the value is returned unchanged.
        if (wfes != null)
        {
            ObjectReferenceForm cbForm = new ObjectReferenceForm(config, GetTreeRoot(config, target, value), value, constrainTypes);

            cbForm.ShowDialog();

            // Only ReferenceBase values are updated. The new name goes onto a clone, and the
            // instance that was passed in is not modified.
            if (cbForm.DialogResult == System.Windows.Forms.DialogResult.OK && value is ReferenceBase refBase)
            {
                var clone = (ReferenceBase)ByteArrayUtil.GetObjectClone(value);
                clone.ObjectName = cbForm.SelectedDeviceName;
                // Without a context the clone is not initialised against a host. It reaches the
                // setting as the return value, which the grid writes (Mono's grid neither shows nor
                // reports a value the editor has written itself).
                if (context != null)
                {
                    clone.Init(target, null);
                }
                value = clone;
            }
        }

        return value;
    }

    /// <summary>
    /// The dialog's tree starts at the nearest MainNode above the target for theme panel
    /// references. In every other case, including a null target or no such ancestor, it starts at
    /// the whole configuration.
    /// </summary>
    private static NodeHost GetTreeRoot(IConfig config, NodeHost? target, object value)
    {
        // special case for theme panel references 
        if (value is ThemePanelReference)
        {
            // search from the current node until we find the nearest theme panel
            var parentNode = target?.GetParentNode(typeof(MainNode));
            if (parentNode != null)
            {
                return parentNode;
            }
        }

        // show the whole config tree
        return config.Configuration;
    }

}
