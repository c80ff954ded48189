/*
 * Property-grid editor that asks for a Yes/No confirmation, then has the host node run its
 * 'FixUSB' function and shows any returned text. The edited value itself is returned unchanged.
 */
#region INCLUDES
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using BOSCommon.Config.SettingsAdapters;
using BOSCommon.Node.Common;
#endregion

namespace RenriLia.EIB.Config
{
	public class FixUsb : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context there is no host node to act on, so nothing happens.
			if (context != null)
				LoadForm(((SettingsInfoGridAdapter)context.Instance).Host);

			return value;
		}

		public void LoadForm(NodeHost selectedObject)
		{
			DialogResult result = MessageBox.Show("This will disable Windows 'USB Sleep Mode' feature.\r\nUse this only when you get an error where the device cannot be opened for write.\r\n\r\nAre you sure you want to apply the fix?", "Apply USB fix", MessageBoxButtons.YesNo);

			if (result == DialogResult.Yes)
			{
				// Passes no arguments; a null result means no message is shown.
				object obj = selectedObject.CallFunction("FixUSB", null);
				if (obj != null)
					MessageBox.Show((string)obj);
			}
		}
	}
}
