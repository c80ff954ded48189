/*
 * Reports a modal edit style, but EditValue hands the value back unchanged, so the property never
 * changes through this editor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.TypeEditors
{
	public class NoButtonEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return value;
		}
	}
}
