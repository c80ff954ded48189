/*
 * Shows a GenericObjectForm for the value and Host, then writes the same object back through
 * Host.SetSetting under the property's name and returns it.
 */
using System.Drawing.Design;
using RenriLia.Zwave;
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.References;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.General.Config.Forms;

namespace BOSConfig.Editors.General.TypeEditors
{
	public class GenericObjectEditor : EditorBaseForm
	{
		public override object LoadForm(object value)
		{
			var genericObjectForm = new GenericObjectForm();
			genericObjectForm.Edit(value, Host);
			genericObjectForm.ShowDialog();
			// Runs however the dialog was closed.
			Host?.SetSetting(Property.Name, value, false);

			return value;
		}
	}
}
