using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Interfaces;

namespace BOSConfig.Editors.General.TypeEditors
{
	public class COMPortSelector : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;
		private ListBox comboBoxDescriptions = new ListBox();
		private string mValue;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				var config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
				// Asks the config for the available port names and blocks until they arrive. A
				// result that is not a List<string> gives null, and the list shows empty.
				var items =
					System.Threading.Tasks.Task.Run(() =>
						(System.Threading.Tasks.Task<object>)config.CallFunctionAsync("", "GetCOMPorts")).GetAwaiter().GetResult() as List<string>;

				comboBoxDescriptions.BindingContext = new BindingContext();
				comboBoxDescriptions.DataSource = items;
				comboBoxDescriptions.Dock = DockStyle.Fill;
				comboBoxDescriptions.SelectedIndexChanged += new EventHandler(comboBoxLanguage_SelectedIndexChanged);
				// Preselects the current port if it appears in the list.
				comboBoxDescriptions.SelectedItem = value;
				wfes.DropDownControl(comboBoxDescriptions);
				// Whatever is selected when the drop-down closes is returned, so the result is
				// null when the list is empty.
				mValue = (string)comboBoxDescriptions.SelectedItem;
				return mValue;
			}
			return value;
		}

		private void comboBoxLanguage_SelectedIndexChanged(Object sender, EventArgs e)
		{
			if (wfes != null)
			{
				// Records the selection and closes, so one click commits.
				mValue = (string)comboBoxDescriptions.SelectedItem;
				wfes.CloseDropDown();
			}
		}

	}
}
