/*
 * Edits image properties that hold either an ImageReference or a plain string name, opening
 * ImagesEditor modally. The result is returned in the same form the property had. A string is
 * wrapped in an ImageReference for the editor and unwrapped to the selected item's ObjectName
 * afterwards. The isString field links editing and painting, because the last edited value decides
 * whether the grid paints a thumbnail.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSConfig.Editors.Common.Config.Media;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Interfaces;
using System.Drawing;
using BOSCommon.References;

namespace BOSConfig.Editors.TypeEditors
{
	public class ImagePathTypeEditor : UITypeEditor
	{
		private bool isString;

		private IConfig mConfig;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Read-only properties get the modal style, all others a drop-down.
			if (context?.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			mConfig = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			object original = value;
			// Reset on each call, so an earlier string edit does not carry over.
			isString = false;
			if (value == null)
			{
				value = new ImageReference();
			}
			if (value is string)
			{
				// For example, a string name becomes an ImageReference for the editor, and after
				// OK the selected item's ObjectName is returned as a string.
				value = new ImageReference((string)value);
				isString = true;
			}
			{

				Editors.Common.Config.Media.ImagesEditor f = new ImagesEditor();
				ImageReference o = (ImageReference)value;
				// The property name reaches the editor only when the grid shows a
				// SettingsInfoGridAdapter.
				if (context != null && context.Instance is SettingsInfoGridAdapter)
				{
					f.ShowData(mConfig, o, context.PropertyDescriptor.Name);
				}
				else
				{
					f.ShowData(mConfig, o, null);
				}

				if (f.ShowDialog() == DialogResult.OK)
				{
					if (f.SelectedItem != null)
					{
						if (isString == false)
						{
							return new ImageReference(f.SelectedItem);
						}
						else
						{
							return f.SelectedItem.ObjectName;
						}
					}
				}

			}
			// Cancel or no selection hands back the value as it was given.
			return original;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// Follows the most recent EditValue call; before any edit it is false, so painting is
			// supported.
			if(isString)
			{
				return false;
			}
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			mConfig = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(e.Context);
			if (e.Value is ImageReference)
			{
				ImageReference ir = (ImageReference)e.Value;
				// Media is requested at the cell height, and a result that is not a Bitmap draws
				// nothing.
				Bitmap image = mConfig.GetMedia(ir, e.Bounds.Height) as Bitmap;
				if (image != null)
				{
					e.Graphics.DrawImage(image, e.Bounds);
				}
			}
		}
	}
}
