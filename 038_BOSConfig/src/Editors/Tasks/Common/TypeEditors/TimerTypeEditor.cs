/*
 * Shows the ScheduleCommandBase items from the host's "TimerCommands" setting in a drop-down list
 * labelled by DisplayName; picking one closes the list and the edited value becomes that command's
 * DisplayName string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using RenriLia.Tasks.Common.Schedule;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Tasks.Common.TypeEditors
{
	public class TimerTypeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				// context.Instance must be a SettingsInfoGridAdapter, or this cast throws.
				var item = ((SettingsInfoGridAdapter)context.Instance).Host;
				ListBox lb = new ListBox();
				lb.DisplayMember = "DisplayName";
				// Adding items selects none of them, so the handler only fires on a user pick.
				lb.SelectedIndexChanged += new EventHandler(lb_SelectedIndexChanged);
				var timerCommands = (IEnumerable<ScheduleCommandBase>)item.GetSetting("TimerCommands");
				foreach (ScheduleCommandBase task in timerCommands)
				{
					lb.Items.Add(task);
				}
				wfes.DropDownControl(lb);
				// Closing the drop-down without a pick leaves the value unchanged.
				if (lb.SelectedItem != null)
				{
					value = ((ScheduleCommandBase)(lb.SelectedItem)).DisplayName;
				}
			}
			return value;
		}
		private void lb_SelectedIndexChanged(Object sender, EventArgs e)
		{
			if (wfes != null)
			{
				wfes.CloseDropDown();
			}
		}

	}
}
