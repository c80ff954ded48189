/*
 * Edits a BOSCommon Color through a modal ColorPickerDialog fed with the configuration's
 * ColorsHost, and paints the color as a swatch in the property grid. The picker works on a new
 * Color built from the value; only on OK does it replace the value, after its ReferencedHost is
 * looked up by ObjectName and it is initialised against the original Host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BOSConfig.Editors.Common.Config.ColorPicker;
using BOSUI.Theme;
using BOSCommon.Node.Common;
using BOSCommon.Interfaces;
using BOSCommon.Interfaces.Client;
using BOSCommon.Node.Object;
using BOSCommon.DataTypes;
using RenriLia.Basic.LightData;
using BOSCommon.Drawing;
using BOSCommon.References;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using Color = BOSCommon.Drawing.Color;

namespace BOSConfig.Editors.Helpers
{
	public class CMColorEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			// A null value becomes a new Color so the casts below have an object; it is returned
			// as is when no config is found.
			if (value == null)
			{
				value = new Color();
			}
			if (config != null)
			{
				ColorPickerDialog colorPickerDialog = new ColorPickerDialog();
				Color c = new Color((Color)value) { Host = ((Color)value).Host };
				colorPickerDialog.ShowColors(config.Configuration.ColorsHost, c);
				colorPickerDialog.ShowDialog();
				if (colorPickerDialog.DialogResult == DialogResult.OK)
				{
					var host = ((Color)value).Host;
					if (host != null)
					{
						if (!string.IsNullOrEmpty(c.ObjectName))
						{
							// If no object has that name, ReferencedHost is set to null.
							var element = ((Color)value).Host.MainNode.GetObject(c.ObjectName);
							c.ReferencedHost = element?.Host;
						}
						c.Init(((Color)value).Host, null);
					}
					value = c;
				}
			}

			return value;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			var color = e.Value as Color;

			// Null, non-Color and empty values leave the cell unpainted; alpha is kept in the
			// brush.
			if (color != null && !color.IsEmpty)
			{
				using (var colorBrush = new SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
				{
					e.Graphics.FillRectangle(colorBrush, e.Bounds);
				}
			}
		}
	}
}
