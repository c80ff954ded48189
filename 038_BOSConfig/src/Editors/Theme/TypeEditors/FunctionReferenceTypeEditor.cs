/*
 * Edits a function reference on a theme control through the AddUI dialog, in one of two modes. For
 * a button's FunctionLink property, the dialog selects a function and may start from an empty
 * reference made to match the property's type. For any other property, it edits the existing
 * reference against the first selected control. On OK with a function type picked, a fresh
 * reference of the same kind as the edited one is built from the chosen object path and function
 * name, then written through the property descriptor. A missing service, config, host, object list
 * or reference returns the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSConfig.Editors.Theme.Config;
using BOSCommon.Interfaces;
using TelvaZo.Common;
using TelvaZo.Controls;
using TelvaZo.References;
using BOSCommon.NameSpace;
using BOSConfig.Editors.Common.Config.Media;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class FunctionReferenceTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Refreshed only when a provider is given; otherwise it keeps the service from an earlier
		/// call.
		/// </summary>
		private IWindowsFormsEditorService mWfes = null;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IConfig config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
			List<object> objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			if (provider != null)
			{
				mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			}
			// This is decided before the null check because a button's FunctionLink may start with
			// no reference at all.
			bool isButtonFunctionLink = IsButtonFunctionLinkContext(context, objects);
			ReferenceBase fr = value as ReferenceBase;
			if (fr == null)
			{
				if (!isButtonFunctionLink)
				{
					return value;
				}

				// This is null when the property type is neither reference class, and the guard
				// below then returns the value unchanged.
				fr = CreateEmptyReference(context);
			}
			if (mWfes != null && config != null && host != null && objects != null && objects.Count > 0 && fr != null)
			{
				AddUI ui = new AddUI(config);
				if (isButtonFunctionLink)
				{
					ui.SelectFunctionReference(host, fr, true);
				}
				else
				{
					ui.EditObject(host, (IThemeControl)objects[0], fr, "Edit");
				}
				ui.ShowDialog();
				if (ui.DialogResult == DialogResult.OK)
				{
					if (context != null && ui.SelectedType is FunctionControlTypeInfo info)
					{
						context.OnComponentChanging();
						// The new reference's kind follows fr. A FunctionReference yields a new
						// FunctionReference; anything else, such as a ThemeFunctionReference,
						// yields a ThemeFunctionReference.
						ReferenceBase newFr = fr is FunctionReference
							? new FunctionReference()
							: new ThemeFunctionReference();
						newFr.ObjectName = ui.ObjectPath;
						if (newFr is FunctionReference funcRef)
						{
							funcRef.FunctionName = info.FunctionName;
						}
						else if (newFr is ThemeFunctionReference themeFuncRef)
						{
							themeFuncRef.FunctionName = info.FunctionName;
						}
						context.PropertyDescriptor?.SetValue(context.Instance, newFr);
						value = newFr;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Picks the reference class by exact property type match, so a property typed as a
		/// subclass or base of either class gets null.
		/// </summary>
		private static ReferenceBase CreateEmptyReference(ITypeDescriptorContext context)
		{
			Type propertyType = context?.PropertyDescriptor?.PropertyType;
			if (propertyType == typeof(FunctionReference))
			{
				return new FunctionReference();
			}
			if (propertyType == typeof(ThemeFunctionReference))
			{
				return new ThemeFunctionReference();
			}
			return null;
		}

		/// <summary>
		/// True only when the property is named FunctionLink and at least one selected object is a
		/// ButtonBase; a null object list counts as false.
		/// </summary>
		private static bool IsButtonFunctionLinkContext(ITypeDescriptorContext context, List<object> objects)
		{
			if (context.PropertyDescriptor?.Name != nameof(TelvaZo.Common.ButtonBase.FunctionLink))
			{
				return false;
			}
			if (objects == null)
			{
				return false;
			}
			foreach (object o in objects)
			{
				if (o is TelvaZo.Common.ButtonBase)
				{
					return true;
				}
			}
			return false;
		}

	}
}
