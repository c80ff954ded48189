/*
 * Dialog that lets several node values be picked in a ValuePickerPanel and turns them into
 * SceneValue entries. ShowData hands the config and task host to the panel; the Add button follows
 * whether any row is selected, and SelectedValues is read after OK. Following a source link
 * selects that node in the config and closes the dialog as cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using BOSCommon.Interfaces;
using BOSCommon.References;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Tasks.Config.Common;
using RenriLia.Tasks.Common.Scene;

namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors
{
	public partial class SceneMultipleAddForm : Form
	{
		#region Variables

		private object mValue;
		private NodeHost mTemplateHost;         // Template node host
		private NodeHost Host;                  // Task node host

		#endregion

		#region Properties

		/// <summary>
		/// Built anew on each read from the panel's selected rows, whose Tag must be a
		/// NodeValueData; Insert(0) reverses their order, so rows A then B give [B, A].
		/// </summary>
		public List<SceneValue> SelectedValues
		{
			get
			{
				var values = new List<SceneValue>();
				foreach (DataGridViewRow row in valuePickerPanel1.SelectedRows)
				{
					var nvd = (NodeValueData)row.Tag;
					var sv = new SceneValue();
					sv.Reference = new ValueReference();
					sv.Reference.ReferencedHost = nvd.Host;
					sv.Reference.ObjectName = nvd.Host.Path;
					sv.Reference.PropertyName = nvd.Name;
					sv.Value = nvd.Value;
					sv.Reference.ValueData = nvd;
					values.Insert(0, sv);
				}
				return values;
			}
		}

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool SingleSelect { get; set; }

		#endregion

		#region Constructors
		/// <summary>
		/// Set default values and initialize form
		/// </summary>
		public SceneMultipleAddForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Functions

		public void ShowData(IConfig config, NodeHost parentTask)
		{
			// GotoSource uses Host, so this must run before the dialog is shown.
			Host = parentTask;
			valuePickerPanel1.ShowData(config, parentTask);
		}
		#endregion

		#region Private Functions

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Cancel clicked so return to the grid without saving anything...
			this.DialogResult = DialogResult.Cancel;
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void valuePickerPanel1_SelectionChanged()
		{
			// Rebuilds the whole SceneValue list just to count it.
			buttonOk.Enabled = SelectedValues.Count > 0;
		}

		private void valuePickerPanel1_GotoSource(string target)
		{
			Host.Config.SelectNode(target);
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#endregion
	}
}
