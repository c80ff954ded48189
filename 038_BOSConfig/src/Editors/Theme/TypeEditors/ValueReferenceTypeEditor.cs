/*
 * Edits a value reference on a theme control with the AddUI dialog and stores a new
 * ThemeValueReference built from the chosen object path and a property name. A missing config,
 * host, selection, theme control or editor service returns the value untouched before any dialog
 * opens. The property name comes from the picked value type, or is fixed to "Value" for a button's
 * ValueLink when no value type was picked. The reference's ValueData is then read from the node
 * found at the chosen path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSCommon.References;
using BOSCommon.References.Common;

using BOSCommon.Node.Common;


using BOSCommon;
using BOSCommon.NameSpace;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using TelvaZo.Common;
using TelvaZo.References;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Theme;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ValueReferenceTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			System.Collections.Generic.List<object> objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			if(config == null || host == null || objects == null || objects.Count == 0)
			{
				return value;
			}

			IThemeControl control = objects[0] as IThemeControl;
			if (control == null)
			{
				return value;
			}

			var wfes = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes == null)
			{
				return value;
			}

			AddUI ui = new AddUI(config);
			// A value that is not a ReferenceBase opens the dialog without a preset reference.
			if (value is ReferenceBase vr)
			{
				// The create button is hidden only for a ButtonBase's ValueLink property; every
				// other property shows it.
				bool showCreateButton =
					!((control is TelvaZo.Common.ButtonBase || context.Instance is TelvaZo.Common.ButtonBase) &&
					context.PropertyDescriptor?.Name == nameof(TelvaZo.Common.ButtonBase.ValueLink));
				ui.EditValueReference(host, control, vr, showCreateButton, null);
			}
			ui.ShowDialog();
			if (ui.DialogResult != DialogResult.OK)
			{
				return value;
			}

			string selectedPropertyName;
			if (ui.SelectedType is ValueControlTypeInfo selectedValueType)
			{
				selectedPropertyName = selectedValueType.ValueName;
			}
			else
			{
				// This repeats the ButtonBase-and-ValueLink test above; any other property without
				// a picked value type returns the value unchanged.
				bool isButtonValueLink = (control is TelvaZo.Common.ButtonBase || context?.Instance is TelvaZo.Common.ButtonBase)
					&& context?.PropertyDescriptor?.Name == nameof(TelvaZo.Common.ButtonBase.ValueLink);
				if (!isButtonValueLink)
				{
					return value;
				}

				selectedPropertyName = "Value";
			}

			ThemeValueReference newVr = new ThemeValueReference
			{
				ObjectName = ui.ObjectPath,
				PropertyName = selectedPropertyName,
			};
			// GetNode is called with true for the chosen path; if it yields null, ValueData stays
			// null.
			newVr.ValueData = config.Configuration.GetNode(newVr.ObjectName, true)?.GetValueData(newVr.PropertyName);
			context?.PropertyDescriptor?.SetValue(context.Instance, newVr);
			value = newVr;
			return value;
		}
	}
}
