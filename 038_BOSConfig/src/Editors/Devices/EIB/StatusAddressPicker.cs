/*
 * Modal property-grid editor that opens StatusAddressForm for the edited node. It returns the
 * form's Value when the form closes with OK, and the unchanged value otherwise.
 */
#region INCLUDES
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using RenriLia.EIB;
#endregion

namespace BOSConfig.Editors.Devices.EIB
{
	public class StatusAddressPicker : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			NodeHost selectedObject = ((SettingsInfoGridAdapter)context.Instance).Host;
			StatusAddressForm groupAddressesPickerForm = new StatusAddressForm();
			// The form gets both the KNX node that GetParentNode finds for the edited node and the
			// edited node itself.
			NodeHost selectedObjectKX = selectedObject.GetParentNode(typeof(KNX));

			groupAddressesPickerForm.Init(selectedObjectKX, selectedObject);
			groupAddressesPickerForm.ShowDialog();

			if (groupAddressesPickerForm.DialogResult == System.Windows.Forms.DialogResult.OK)
				return groupAddressesPickerForm.Value;
			else
				return value;
		}
	}
}
