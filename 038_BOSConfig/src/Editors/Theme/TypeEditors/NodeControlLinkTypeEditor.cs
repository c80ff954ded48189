/*
 * Opens no dialog. An edit request makes the config select the node named by the property's string
 * value, and the value is returned unchanged.
 */
using System;
using System.ComponentModel;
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

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class NodeControlLinkTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Reassigned from the grid context on every EditValue call.
		/// </summary>
		private IConfig mConfig;
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			mConfig = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			// The value is cast to string, so the property must hold a node path string or null.
			mConfig.SelectNode((string)value);
			return value;
		}
	}
}
