using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Common;

namespace BOSConfig.Editors.Devices.Zwave
{
    /// <summary>
    /// The editor of a Z-Wave node's Parameters setting: the parameters form, filled from the
    /// products export for the node's manufacturer and product when the list is empty.
    /// </summary>
    public class ParametersTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = ((SettingsInfoGridAdapter)context.Instance).Host;
            using var form = new ParametersForm((List<Parameter>)value ?? new List<Parameter>(), (ManufacturerSpecificData)host.GetSetting("ManufacturerValue"), host);
            form.ShowDialog();
            return form.Parameters;
        }
    }
}
