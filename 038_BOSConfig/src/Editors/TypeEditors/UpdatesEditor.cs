/*
 * Shows the updates form for the host's configuration from a property editor.
 */
using System.Windows.Forms.Design;
using BOSCommon.References;
using System.ComponentModel.Design;
using BOSCommon.NameSpace;
using BOSCommon.References.Common;
using BOSCommon;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using TelvaZo.Controls;
using BOSConfig.Forms;
using BOSCommon.Interfaces;

namespace BOSConfig.Editors.TypeEditors
{
	public class UpdatesEditor : EditorBaseForm
	{
		/// <summary>
		/// Shows UpdatesForm modally with Host.Config and returns the incoming value unchanged,
		/// however the form closes.
		/// </summary>
		public override object LoadForm(object value)
		{
			UpdatesForm f = new UpdatesForm(Host.Config);
			f.ShowDialog();
			return value;
		}
	}
}
