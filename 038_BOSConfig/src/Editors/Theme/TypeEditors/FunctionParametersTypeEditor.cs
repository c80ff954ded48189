/*
 * Opens a parameter editor for the function of the first selected object when that object is a
 * RunFunction. The current value is passed through GetTypePreservingClone and then through the
 * function's own GetFunctionParameters before the dialog sees it. The parameter type descriptions
 * come from the function's referenced host, looked up by function name. Only an OK close with a
 * context writes the edited list back; every other path returns value as it came in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.References;
using System.ComponentModel.Design;
using BOSCommon.NameSpace;
using BOSCommon.References.Common;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using BOSConfig.Editors.Theme.Helpers;
using TelvaZo.Controls;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Theme;
using BOSConfig.Editors.Common.Config.Controls;
using BOSCommon.Node;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class FunctionParametersTypeEditor : UITypeEditor
	{
		/// <summary>
		/// The service is fetched on each call, but when the provider is null the service from an
		/// earlier call stays here.
		/// </summary>
		private IWindowsFormsEditorService _mwfes;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			List<object> objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			if (provider != null)
			{
				_mwfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			}
			if (_mwfes != null)
			{
				if (objects.Count > 0)
				{
					RunFunction rfo = objects[0] as RunFunction;
					if (rfo != null)
					{
						// The dialog edits this list, not value itself; the cast expects the
						// property to hold a List<object>.
						List<object> parameters = (List<object>)ByteArrayUtil.GetTypePreservingClone(value);
						// Init runs with the current host before the parameters and the referenced
						// host are read from the function.
						rfo.ObjectFunction.Init(host, null);
						parameters = rfo.ObjectFunction.GetFunctionParameters(parameters);
						// A null referenced host or a null type list skips the dialog and leaves
						// the property unchanged.
						ParameterTypeInfo[] param = rfo.ObjectFunction?.ReferencedHost?.GetFunctionParameters(rfo.ObjectFunction.FunctionName);
						if (param != null)
						{
							FunctionParametersEditor fpe = new FunctionParametersEditor(param, parameters);
							fpe.Host = host;
							fpe.ShowDialog();
							if (fpe.DialogResult == DialogResult.OK)
							{
								if (context != null)
								{
									// The designer change notification comes before SetValue, so
									// listeners see the change begin before the new list is
									// stored.
									context.OnComponentChanging();
									context.PropertyDescriptor?.SetValue(context.Instance, parameters);
									value = parameters;
								}
							}
						}
					}
				}
			}
			return value;
		}
	}
}
