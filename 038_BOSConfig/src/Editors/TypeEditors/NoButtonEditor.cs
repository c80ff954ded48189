using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BOSConfig.Editors.TypeEditors
{
	/// <summary>
	/// A value shown without an editor button (031 Matter's structs, whose members the grid
	/// expands); it leaves the value unchanged. A modal style would put a button on the row, and
	/// make a read-only setting's row editable.
	/// </summary>
	public class NoButtonEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return value;
		}
	}
}
