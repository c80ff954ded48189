/*
 * Edits a list of EnumItem in a modal EnumEditorForm: the value passed through
 * ByteArrayUtil.GetObjectClone goes to the form, and that list is returned once the dialog closes,
 * whatever its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSCommon.ValueTypes;
using BOSCommon.Helpers;
using BOSUI.Theme;
using BOSConfig.Editors.General.Config.Forms;

namespace BOSConfig.Editors.General.TypeEditors
{
	public class BOSEnumEditor : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			// Without the editor service no form is shown and the value comes back untouched.
			if (wfes != null)
			{
				var items = (List<EnumItem>)ByteArrayUtil.GetObjectClone((object)value);
				EnumEditorForm eef = new EnumEditorForm();
				eef.Init(items);
				eef.ShowDialog();
				return items;
			}
			return value;
		}
	}
}
