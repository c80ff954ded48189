/*
 * Lets a BOSEnum be chosen from a drop-down list of its StatusValues: the value is cloned, its
 * current item preselected, and picking an entry sets the clone's Mode and closes the list. The
 * clone is then written through the property descriptor and returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSCommon.ValueTypes;
using BOSCommon.Helpers;

namespace BOSConfig.Editors.General.TypeEditors
{
	public class BOSEnumSelector : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;
		private ListBox comboBoxDescriptions = new ListBox();
		private BOSEnum mValue;




		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				mValue = (BOSEnum)ByteArrayUtil.GetObjectClone((object)value);
				var items = mValue.StatusValues;

				comboBoxDescriptions.BindingContext = new BindingContext();
				comboBoxDescriptions.DataSource = items;
				comboBoxDescriptions.Dock = DockStyle.Fill;
				// The preselection happens before the handler is attached, so it neither closes
				// the drop-down nor changes Mode.
				comboBoxDescriptions.SelectedItem = mValue.GetItem();
				comboBoxDescriptions.SelectedIndexChanged += new EventHandler(comboBoxLanguage_SelectedIndexChanged);
				wfes.DropDownControl(comboBoxDescriptions);
				// The list box is a field reused on each edit, so the handler is detached once
				// DropDownControl returns to keep subscriptions from piling up.
				comboBoxDescriptions.SelectedIndexChanged -= new EventHandler(comboBoxLanguage_SelectedIndexChanged);
				context?.PropertyDescriptor?.SetValue(context.Instance, mValue);
				return mValue;
			}
			return value;
		}
		private void comboBoxLanguage_SelectedIndexChanged(Object sender, EventArgs e)
		{
			if (wfes != null)
			{
				mValue.Mode = ((EnumItem)comboBoxDescriptions.SelectedItem).Value;
				wfes.CloseDropDown();
			}
		}

	}
}
