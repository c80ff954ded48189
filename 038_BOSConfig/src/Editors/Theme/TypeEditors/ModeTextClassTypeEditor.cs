/*
 * Shows a modal ModeTextClassEditor over a new list holding the property's ModeTextClass items.
 * The form receives the host taken from whichever settings adapter is the grid's instance. OK
 * writes the list back through the property descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using BOSCommon.References;
using System.ComponentModel.Design;
using BOSCommon.NameSpace;
using BOSCommon.References.Common;
using BOSCommon;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Theme.Helpers;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ModeTextClassTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Stays null when the instance is neither adapter type, and the form then gets a null
			// host.
			NodeHost host = null;
			if (context.Instance is SettingsInfoGridAdapter)
			{
				host = ((SettingsInfoGridAdapter)context.Instance).Host;
			}
			else if (context.Instance is BOSConfig.Editors.Common.Config.SettingsAdapters.ControlSettingsInfoGridAdapter)
			{
				host = ((BOSConfig.Editors.Common.Config.SettingsAdapters.ControlSettingsInfoGridAdapter)context.Instance).Host;
			}
			List<TelvaZo.ModeTextClass> mtc = new List<TelvaZo.ModeTextClass>();
			// The items go into a new list, so the form works on that list and not on the
			// property's list object; the items themselves are the same objects.
			mtc.AddRange((List<TelvaZo.ModeTextClass>)value);
			ModeTextClassEditor f = new ModeTextClassEditor(mtc);
			f.ShowInTaskbar = false;
			f.StartPosition = FormStartPosition.CenterParent;
			f.Host = host;
			f.ShowDialog();
			if (f.DialogResult == DialogResult.OK)
			{
				context.PropertyDescriptor.SetValue(context.Instance, mtc);
			}
			// The new list is returned whether or not OK was pressed; only OK pushes it through
			// the descriptor.
			return mtc;
		}
	}
}
