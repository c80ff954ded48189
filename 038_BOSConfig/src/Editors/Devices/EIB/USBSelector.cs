using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using RenriLia.EIB;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Config;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BOSConfig.Editors.Devices.EIB
{
	/// <summary>
	/// USBSelector
	/// </summary>
	public class USBSelector : UITypeEditor
	{
		/// <summary>
		/// The list box is reused across edits, so its state carries over from one opening to the
		/// next.
		/// </summary>
		readonly ListBox mComboBoxDescriptions = new ListBox();
		private IWindowsFormsEditorService mWfes;
		private USBDevice mValue;

		/// <summary>
		/// Get edit style
		/// </summary>
		/// <param name="context">context</param>
		/// <returns>UITypeEditorEditStyle</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Edit value
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			}

			if (mWfes != null)
			{
				if (context != null)
				{
					List<USBDevice> deviceList = (List<USBDevice>)((SettingsInfoGridAdapter)context.Instance).Host.CallFunction("GetUSBDevice", null);
					// A fresh BindingContext is needed so the data source binds even though the
					// list box is hosted outside any form.
					mComboBoxDescriptions.BindingContext = new BindingContext();
					mComboBoxDescriptions.DataSource = deviceList;
				}

				mComboBoxDescriptions.Dock = DockStyle.Fill;
				// The current device, or nothing when it is not listed, is preselected first.
				mComboBoxDescriptions.SelectedIndex = mComboBoxDescriptions.Items.IndexOf(value);
				int initialIndex = mComboBoxDescriptions.SelectedIndex;
				// A handler is added on every edit and never removed, so handlers accumulate on
				// the shared list box.
				mComboBoxDescriptions.SelectedIndexChanged += new EventHandler(comboBoxLanguage_SelectedIndexChanged);
				mWfes.DropDownControl(mComboBoxDescriptions);
				// Closing without a pick keeps the current device.
				if (mComboBoxDescriptions.SelectedIndex == initialIndex)
					return value;
				mValue = (USBDevice)mComboBoxDescriptions.SelectedItem;
				return mValue;            
			}

			return value;
		}

		/// <summary>
		/// Device selected handler
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Event arguments</param>
		void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (mWfes != null)
			{
				mValue = (USBDevice)mComboBoxDescriptions.SelectedItem;
				mWfes.CloseDropDown();
			}
		}
	}
}
