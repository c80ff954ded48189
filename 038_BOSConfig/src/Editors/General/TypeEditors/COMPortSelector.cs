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
						config.CallFunctionAsync("", "GetCOMPorts")).GetAwaiter().GetResult() as List<string>;

				comboBoxDescriptions.BindingContext = new BindingContext();
				comboBoxDescriptions.DataSource = items;
				comboBoxDescriptions.Dock = DockStyle.Fill;
				// Preselects the current port, or nothing when it is not in the list, before the
				// handler is attached; so every port, the first too, can be picked.
				comboBoxDescriptions.SelectedIndex = comboBoxDescriptions.Items.IndexOf(value);
				int initialIndex = comboBoxDescriptions.SelectedIndex;
				comboBoxDescriptions.SelectedIndexChanged += new EventHandler(comboBoxLanguage_SelectedIndexChanged);
				wfes.DropDownControl(comboBoxDescriptions);
				// A selection made in the drop-down is returned; if nothing was chosen the
				// current value is kept.
				if (comboBoxDescriptions.SelectedIndex == initialIndex)
					return value;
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
