/*
 * Shows a modal ValueTextClassEditor on a new list holding the property's ValueTextClass items.
 * The form receives the host of the settings adapter behind the grid. OK writes that list back
 * through the property descriptor.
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
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using BOSConfig.Editors.Theme.Helpers;
using TelvaZo.Controls;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Theme;
using TelvaZo.Helpers;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ValueTextClassTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Null unless the instance is one of the two adapter types; in that case the form gets
			// no host.
			NodeHost host = null;
			if (context.Instance is SettingsInfoGridAdapter)
			{
				host = ((SettingsInfoGridAdapter)context.Instance).Host;
			}
			else if (context.Instance is BOSConfig.Editors.Common.Config.SettingsAdapters.ControlSettingsInfoGridAdapter)
			{
				host = ((BOSConfig.Editors.Common.Config.SettingsAdapters.ControlSettingsInfoGridAdapter)context.Instance).Host;
			}
			List<ValueTextClass> o = new List<ValueTextClass>();
			// The property value must be a List<ValueTextClass>. Its items are copied into o, so
			// the form edits o and not that list object.
			o.AddRange((List<ValueTextClass>)value);
			ValueTextClassEditor f = new ValueTextClassEditor(o);
			f.ShowInTaskbar = false;
			f.StartPosition = FormStartPosition.CenterParent;
			f.Host = host;
			f.ShowDialog();
			if (f.DialogResult == DialogResult.OK)
			{
				context.PropertyDescriptor.SetValue(context.Instance, o);
			}
			// o is returned after a cancel too; only OK sets it through the descriptor.
			return o;
		}
	}
}
