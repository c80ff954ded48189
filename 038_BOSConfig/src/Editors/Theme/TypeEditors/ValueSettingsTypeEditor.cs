/*
 * Shows a ValueSettingForm listing the values of the node that the first selected value control's
 * reference points to. That node is found from the host's main node by the reference's object
 * name. The form is only shown; EditValue returns null whatever happens in it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.Node.Common;

using BOSCommon;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using TelvaZo.Common;
using TelvaZo.References;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Theme;
using BOSConfig.Editors.Common.Config.Forms;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ValueSettingsTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Host and objects are replaced on every call and used only within that call.
		/// </summary>
		NodeHost host;
		List<object> objects;
		private IWindowsFormsEditorService wfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				// Expects the first selected object to be an IValueControl whose ObjectValue
				// reference is set.
				ThemeValueReference vr = ((IValueControl)objects[0]).ObjectValue;
				NodeHost h = host.MainNode.GetNode(vr.ObjectName, true);
				ValueSettingForm vs = new ValueSettingForm(host);
				vs.ShowNodeValues(h);

				vs.ShowDialog();
			}
			return null;
		}
	}
}
