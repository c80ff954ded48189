using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Devices.Zwave
{
    /// <summary>
    /// The editor of a sleeping Z-Wave node's Wake Up Interval setting: seconds (up to 24 bits)
    /// in a drop-down; a changed interval is sent to the node (SetWakeUpInterval).
    /// </summary>
    public class WakeupIntervalTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            int interval = value is int seconds ? seconds : 0;
            var input = new NumericUpDown { Minimum = -1, Maximum = 0xFFFFFF, Value = interval };
            service.DropDownControl(input);
            if ((int)input.Value != interval)
            {
                ((SettingsInfoGridAdapter)context.Instance).Host.CallFunction("SetWakeUpInterval", (int)input.Value);
            }

            return (int)input.Value;
        }
    }
}
