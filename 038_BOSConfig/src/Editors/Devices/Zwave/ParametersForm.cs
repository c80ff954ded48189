/*
 * Shows a device's configuration parameters in a read-only grid and lets the user add, edit,
 * delete, import, export or reload them from a product database. The database is a zip archive
 * embedded in RenriLia.Zwave.dll, and a device is matched by its manufacturer, product type and
 * product ids. Each grid row's Tag holds its Parameter object, so every button works on the
 * objects and not on cell text. The form registers itself with the host config as a subnode
 * manager. Property changes that come back through PropertyChanged are forwarded as ValueChanged
 * events or shown in the status label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Common;
using Newtonsoft.Json.Linq;

namespace BOSConfig.Editors.Devices.Zwave
{
	public partial class ParametersForm : Form, ISubnodeManager
	{
		public delegate void OnValueChanged(string propertyName, object value);

		/// <summary>
		/// Raised only when PropertyChanged receives the "ParameterValue" property.
		/// </summary>
		public event OnValueChanged ValueChanged;

		/// <summary>
		/// RefreshGrid and ParseParametersJson both assign a new list here, so a list passed to the
		/// constructor stops being the one this form edits.
		/// </summary>
		public List<Parameter> Parameters;
		public NodeHost Host { get; }

		private readonly ManufacturerSpecificData mManufacturerSpecific;
		/// <summary>
		/// Used both as the suffix of the embedded resource name and as the file name of the
		/// extracted copy in the temp folder.
		/// </summary>
		private const string ProductsArchive = "zwave_products_export_2017-1-5.zip";
		
		public ParametersForm(List<Parameter> parameters, ManufacturerSpecificData manufacturerSpecific, NodeHost nodeHost)
		{
			InitializeComponent();
			Parameters = parameters;
			mManufacturerSpecific = manufacturerSpecific;
			Host = nodeHost;
			
			Host.Config.RegisterSubnodeManager(this);
			
			// The database is searched only when no parameters were supplied.
			if (Parameters == null || Parameters.Count == 0)
			{
				ParseJsonDatabase();
			}
			// ParseJsonDatabase leaves the field unchanged when no device matches, so a null list
			// is replaced here to keep later Add and Remove calls working.
			if (Parameters == null) Parameters = new List<Parameter>();

			RefreshGrid();
		}

		private void RefreshGrid()
		{
			dataGridViewParameters.Rows.Clear();
			// Sorting keeps the rows in parameter-number order, and export writes them in that
			// order.
			Parameters = Parameters
				.OrderBy(x => x.Number)
				.ToList();

			foreach (var parameter in Parameters)
			{
				var index = dataGridViewParameters.Rows.Add(parameter.Number, parameter.Name, parameter.Value);
				dataGridViewParameters.Rows[index].Tag = parameter;
			}
		}

		public void PropertyChanged(string objectName, string propertyName, object value)
		{
			if (propertyName == "ParameterValue")
			{
				ValueChanged?.Invoke(propertyName, value);
			}

			if (propertyName == "StatusString")
			{
				labelStatus.Text = (string) value;
			}
		}

		private void toolStripButtonAddParam_Click(object sender, EventArgs e)
		{
			var parameter = new Parameter();
			// The parameter is added before the dialog opens, so it stays in the list whatever the
			// dialog returns.
			Parameters.Add(parameter);

			new ParametersFormEdit(this, Host, parameter).ShowDialog();

			RefreshGrid();
		}
		private void toolStripButtonEditParam_Click(object sender, EventArgs e)
		{
			// CurrentCell is null when the grid has no rows.
			if(dataGridViewParameters.CurrentCell == null) return;
			var rowIndex = dataGridViewParameters.CurrentCell.RowIndex;
			if(rowIndex < 0) return;

			new ParametersFormEdit(this, Host, (Parameter)dataGridViewParameters.Rows[rowIndex].Tag).ShowDialog();
			RefreshGrid();
		}

		private void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected, and it is removed by object
			// reference.
			foreach (var row in dataGridViewParameters.SelectedRows)
			{
				Parameters.Remove((Parameter) ((DataGridViewRow) row).Tag);
			}
			RefreshGrid();
		}
		private void toolStripButtonImport_Click(object sender, EventArgs e)
		{
			var dialog = new OpenFileDialog {Filter = "JSON file|*.json"};

			if (dialog.ShowDialog(this) != DialogResult.OK || dialog.FileName == "") return;

			string importText = File.ReadAllText(dialog.FileName);
			JArray jParameters = JArray.Parse(importText);
			// An import replaces the whole list instead of appending to it.
			ParseParametersJson(jParameters);

			RefreshGrid();
		}

		private void toolStripButtonExport_Click(object sender, EventArgs e)
		{
			var dialog = new SaveFileDialog {Filter = "JSON file|*.json"};

			if (dialog.ShowDialog(this) != DialogResult.OK || dialog.FileName == "") return;

			string exportText = dataGridViewParameters.Rows
										.Cast<DataGridViewRow>()
										.Select(row => (Parameter) row.Tag)
										.Aggregate("[", (current, parameter) => current + (parameter.ToJsonString() + ","));
			exportText += "]";

			File.WriteAllText(dialog.FileName, exportText);

		}

		private void ParseJsonDatabase()
		{
			// The archive is extracted to the temp folder only when no file of that name exists
			// there yet, and an existing copy is reused.
			using (var stream = Assembly.LoadFrom("RenriLia.Zwave.dll").GetManifestResourceStream("RenriLia.Zwave.DevicesDB." + ProductsArchive))
			{
				string archivePath = Path.GetTempPath() + ProductsArchive;
				if (!File.Exists(archivePath))
				{
					using (var outputStream = File.OpenWrite(archivePath))
					{
						if (stream == null) return;

						stream.CopyTo(outputStream);
					}
				}

				try
				{
					using (ZipArchive archive = ZipFile.OpenRead(archivePath))
					{
						foreach (var entry in archive.Entries)
						{
							// Each archive entry is read as UTF-8 text that holds a JSON array of
							// devices.
							var entryStream = entry.Open();
							using (var ms = new MemoryStream())
							{
								entryStream.CopyTo(ms);
								ms.Position = 0;
								string jsonString = Encoding.UTF8.GetString(ms.ToArray());
								ParseJsonString(jsonString);
							}
						}
					}
				}
				catch (Exception)
				{
					MessageBox.Show("Error getting parameters' db data.", "Error",
						MessageBoxButtons.OK);
				}
			}
		}

		private void ParseJsonString(string jsonString)
		{
			var jDevices = JArray.Parse(jsonString);
			foreach (var jDevice in jDevices.Children<JObject>())
			{
				// Ids are compared as "0x" plus four uppercase hex digits, so a ManufacturerId of
				// 134 must match "0x0086". Each matching device replaces the whole list, so the
				// last match wins.
				if ((string) jDevice["ManufacturerId"] != "0x" + mManufacturerSpecific.ManufacturerId.ToString("x4").ToUpper()) continue;
				if ((string) jDevice["ProductTypeId"] != "0x" + mManufacturerSpecific.ProductType.ToString("x4").ToUpper()) continue;
				if ((string) jDevice["ProductId"] != "0x" + mManufacturerSpecific.ProductID.ToString("x4").ToUpper()) continue;

				var jParameters = (JArray)jDevice["ConfigurationParameters"];
				ParseParametersJson(jParameters);
			}
		}

		private void ParseParametersJson(JArray jsonParameters)
		{
			var parameters = new List<Parameter>();
			foreach (var jParameter in jsonParameters.Children<JObject>())
			{
					var valuesInfo = new List<ParameterValueInfo>();
					string name = (string) jParameter["Name"];
					// A missing or non-numeric field makes the cast throw, and during a database
					// load the catch above turns that into an error message.
					int number = (int) jParameter["ParameterNumber"];
					string description = (string) jParameter["Description"];
					int size = (int) jParameter["Size"];
					int defaultValue = (int) jParameter["DefaultValue"];
					var jValuesInfo = (JArray) jParameter["ConfigurationParameterValues"];
					foreach (var jValueInfo in jValuesInfo.Children<JObject>())
					{
						int from = (int) jValueInfo["From"];
						int to = (int) jValueInfo["To"];
						string valueDescription = (string) jValueInfo["Description"];
						valuesInfo.Add(new ParameterValueInfo(from, to, valueDescription));
					}
					parameters.Add(new Parameter(name, description, number, size, defaultValue, valuesInfo));
			}

			Parameters = parameters;
		}

		private void toolStripButtonDefault_Click(object sender, EventArgs e)
		{
			var editMsg =  "Loading default parameters will delete your current data. Are you sure?";    
			const string title = "Warning"; 
			var buttons = MessageBoxButtons.YesNo; 
			var result = MessageBox.Show(editMsg, title, buttons); 
			if(result == DialogResult.Yes)
			{
					// The list is cleared first, so it stays empty if the database has no matching
					// device.
					Parameters = new List<Parameter>();
					ParseJsonDatabase();

					RefreshGrid();
			}
		}
	}
}
