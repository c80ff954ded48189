/*
 * Lets the user choose a theme panel path with ThemePathSelectorForm. A panel or panel-clone
 * reference is then replaced by a new reference of the same class that names the selected device.
 * The host comes from the config's Configuration, not from the grid adapter. A null value or
 * another reference class comes back unchanged even after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.References;
using System.ComponentModel.Design;
using BOSCommon.References.Common;
using BOSCommon.Node.Common;
using BOSCommon.NameSpace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using TelvaZo.Controls;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Theme.Config.Forms;
using BOSConfig.Editors.Theme;
using TelvaZo.References;
using BOSCommon.Node.DeviceConfig;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ThemePathTypeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			NodeHost host = config.Configuration;
			// With no configuration loaded, the editor returns null rather than the incoming
			// value.
			if(host == null)
			{
				return null;
			}
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				DeviceGroup dg = host.ThemesHost;
				ThemePathSelectorForm tp = new ThemePathSelectorForm(config, host, value);
				tp.ShowDialog();
				if(tp.DialogResult == DialogResult.OK)
				{
					if(value != null)
					{
						// The class of the current value decides the new reference's class. For
						// example, a ThemePanelCloneReference value yields a new
						// ThemePanelCloneReference named by SelectedDeviceName.
						if (value is ThemePanelReference)
						{
							ThemePanelReference pr = new ThemePanelReference();
							pr.ObjectName = tp.SelectedDeviceName;
							// Without a context, the new panel reference is only returned, not
							// written through a descriptor.
							if (context != null)
							{
								context.PropertyDescriptor.SetValue(context.Instance, pr);
							}
							value = pr;
						}
						else if (value is ThemePanelCloneReference)
						{
							ThemePanelCloneReference pr = new ThemePanelCloneReference();
							pr.ObjectName = tp.SelectedDeviceName;
							context.PropertyDescriptor.SetValue(context.Instance, pr);
							value = pr;
						}
					}
				}
			}
			return value;
		}
	}
}
