/*
 * Picks an object reference for a theme control through the AddUI dialog. An existing reference
 * opens the dialog in edit mode against the first selected control, while a null value opens it
 * with no preset. On OK, the kind of the first selected control decides what is stored. An object
 * control gets a ThemeObjectReference and a link control gets a ThemePanelReference, each named by
 * the chosen object path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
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
using TelvaZo.Common;
using TelvaZo.References;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ObjectReferenceTypeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			System.Collections.Generic.List<object> objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				AddUI ui = new AddUI(config);
				// With no current reference, EditObject is skipped and the dialog opens without a
				// preset.
				if (value != null)
				{
					ui.EditObject(host, (IThemeControl)objects[0], (ReferenceBase)value, "Edit");
				}
				ui.ShowDialog();
				if (ui.DialogResult == DialogResult.OK)
				{
					if (objects[0] is IObjectControl)
					{
						ThemeObjectReference tor = new ThemeObjectReference
						{
							ObjectName = ui.ObjectPath,
						};
						context?.PropertyDescriptor?.SetValue(context.Instance, tor);
						value = tor;
					}
					// This is checked after the object-control case without an else, so a control
					// implementing both interfaces ends with the panel reference, written last. A
					// control implementing neither leaves value unchanged.
					if (objects[0] is ILinkControl)
					{
						ThemePanelReference pr = new ThemePanelReference();
						pr.ObjectName = ui.ObjectPath;
						context?.PropertyDescriptor?.SetValue(context.Instance, pr);
						value = pr;
					}
				}
			}
			return value;
		}

	}
}
