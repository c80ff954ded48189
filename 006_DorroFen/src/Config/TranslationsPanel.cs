/*
 * Loads two node settings into a DataTable that a grid edits, and writes them back through
 * SaveChanges. LoadPanel must run first; it builds the table with ToTable and binds it in
 * InitDataGrid. The Languages and Update buttons replace the table with the result of a node
 * function, and Import replaces it with the first table of an XML file, saving at once. Each
 * replacement goes through InitDataGrid again. Leaving the panel saves the current table to the
 * node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Node.Common;
using BOSCommon.Translations;
using DorroFen.Config.Translations;

namespace DorroFen.Config
{
	/// <summary>
	/// Edits the translations of the Translations node (its TranslationDataList, one column per
	/// language of AddedLanguages) as a table with read-only "index" and "text" columns and one
	/// editable column per language.
	/// </summary>
	public class TranslationsPanel : UserControl, IConfigPanel
	{
		private NodeHost mTranslationHost;
		private DataTable mTranslations;

		public TranslationsPanel()
		{
			InitializeComponent();
		}

		public void LoadPanel(NodeHost selectedObject)
		{
			mTranslationHost = selectedObject;
			// Both settings are cast straight to their lists; ToTable numbers the rows from 0 in
			// list order.
			mTranslations = ToTable((List<TranslationData>)selectedObject.GetSetting("TranslationDataList"), (List<string>)selectedObject.GetSetting("AddedLanguages"));

			InitDataGrid();
		}

		private void InitDataGrid()
		{
			// Clearing DataSource first makes the grid rebind and regenerate its columns when the
			// new table is assigned.
			dataGridView1.DataSource = null;
			if (mTranslations.Columns["exists"] != null)
			{
				// A Hidden column mapping keeps the exists flag out of the grid's columns while it
				// stays in the table.
				mTranslations.Columns["exists"].ColumnMapping = MappingType.Hidden;
			}
			// The index and text columns must exist here; an imported table without them fails on
			// these lines.
			mTranslations.Columns["index"].ReadOnly = true;
			mTranslations.Columns["text"].ReadOnly = true;
			dataGridView1.DataSource = mTranslations;
		}

		public void SaveChanges()
		{
			// Languages is read once so the same column list goes to both settings.
			List<string> languages = Languages;
			mTranslationHost.SetSetting("AddedLanguages", languages);
			// Rows whose text is DBNull are dropped. A missing exists value defaults to true, as
			// in tables imported without that column, and a DBNull translation cell passes null to
			// TrySetTranslation.
			mTranslationHost.SetSetting("TranslationDataList", mTranslations.Rows.Cast<DataRow>().Where(r => r["text"] is string).Select(r =>
			{
				var data = new TranslationData((string)r["text"], r["exists"] as bool? ?? true);
				languages.ForEach(l => data.TrySetTranslation(l, r[l] as string));
				return data;
			}).ToList());
		}

		/// <summary>The languages of the table's columns.</summary>
		private List<string> Languages => mTranslations.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => n != "index" && n != "exists" && n != "text").ToList();

		/// <summary>The node's translations as the grid shows them: index, exists, text and a column per language.</summary>
		private static DataTable ToTable(List<TranslationData> list, List<string> languages)
		{
			var table = new DataTable("Translations");
			table.Columns.Add("index", typeof(int));
			table.Columns.Add("exists", typeof(bool));
			table.Columns.Add("text", typeof(string));
			languages.ForEach(l => table.Columns.Add(l, typeof(string)));
			for (int i = 0; i < list.Count; i++)
			{
				// A missing translation becomes DBNull so the cell shows empty.
				table.Rows.Add(new object[] { i, list[i].Exists, list[i].Key }.Concat(languages.Select(l => (object)list[i].GetTranslation(l) ?? DBNull.Value)).ToArray());
			}

			// Marks every added row unchanged, so the table starts with no pending edits.
			table.AcceptChanges();
			return table;
		}

		private void buttonCreateTable_Click(object sender, EventArgs e)
		{
			var c = new CreateLanguageTableForm();
			c.Init(mTranslations);
			c.ShowDialog();
			if (c.DialogResult == DialogResult.OK)
			{
				// Each selected culture supplies its two-letter code as a column name, e.g. a
				// de-DE culture gives de.
				var cultures = new CultureInfo[c.SelectedItems.Count];
				for (int i = 0; i < c.SelectedItems.Count; i++)
				{
					cultures[i] = (CultureInfo)c.SelectedItems[i];
				}

				// The node function returns the translations, which replace the table bound to the grid.
				List<string> languages = cultures.Select(x => x.TwoLetterISOLanguageName).ToList();
				mTranslations = ToTable((List<TranslationData>)mTranslationHost.CallFunction("SelectLanguages", new object[] { languages }), languages);
				InitDataGrid();
			}
		}

		private void buttonUpdateTable_Click(object sender, EventArgs e)
		{
			// The rebuilt table replaces the current one, so grid edits not yet written by
			// SaveChanges are lost; the language list comes from the current columns.
			mTranslations = ToTable((List<TranslationData>)mTranslationHost.CallFunction("RefreshTranslations"), Languages);
			InitDataGrid();
		}

		private void buttonExport_Click(object sender, EventArgs e)
		{
			var sd = new SaveFileDialog();
			sd.Filter = @"XML file|*.xml";
			if (sd.ShowDialog(this) == DialogResult.OK && sd.FileName != "")
			{
				using (var sw = new StreamWriter(sd.FileName))
				{
					var ds = new DataSet();
					// A copy is added because a DataTable can belong to only one DataSet, and the
					// live table may already sit in the DataSet of an earlier import.
					DataTable libDataTable = mTranslations.Copy();
					ds.Tables.Add(libDataTable);
					ds.WriteXml(sw);
				}
			}
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			var sd = new OpenFileDialog();
			sd.Filter = @"XML file|*.xml";
			if (sd.ShowDialog(this) == DialogResult.OK && sd.FileName != "")

			{
				using (var sr = new StreamReader(sd.FileName))
				{
					var ds = new DataSet();
					// DTDs are refused, and with no resolver set, no external resources are
					// fetched while reading.
					ds.ReadXml(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
					DataTable mCurrentLib;
					// Only the first table in the XML is used.
					mCurrentLib = ds.Tables[0];

					// A path column, if present, is dropped so Languages does not take it for a
					// language.
					if (mCurrentLib.Columns["path"] != null)
					{
						mCurrentLib.Columns.Remove(mCurrentLib.Columns["path"]);
					}
					if (mCurrentLib.Columns["exists"] == null)
					{
						// A missing exists column is added at position 1, after index; its cells
						// stay DBNull, which SaveChanges reads as true.
						mCurrentLib.Columns.Add("exists", typeof(bool)).SetOrdinal(1);
					}
					mTranslations = mCurrentLib;
					InitDataGrid();
					// The imported table is written back to the node at once.
					SaveChanges();
				}
			}
		}

		#region Autotranslate

		private void toolStripButtonTranslate_Click(object sender, EventArgs e)
		{
			foreach (DataColumn c in mTranslations.Columns)
			{
				if (c.ColumnName != "text" && c.ColumnName != "index")
				{
					foreach (DataRow r in mTranslations.Rows)
					{
						var s = r[c];
						// Only empty or DBNull cells are filled; existing translations are kept.
						if (Convert.ToString(s) == "" || s is DBNull)
						{
							var text = (string)r["text"];
							// The source is always English; the column name is the target code.
							var translatetext = TranslateFree(text, c.ColumnName);
							translatetext = translatetext.TrimStart('"');
							translatetext = translatetext.TrimEnd('"');
							// Restores a leading capital, e.g. text Hello with result hallo
							// becomes Hallo.
							if (char.IsUpper(text[0]) && translatetext.Length > 0)
							{
								var firstLetter = char.ToUpper(translatetext[0]);
								translatetext = firstLetter + translatetext.Substring(1);
							}

							r[c] = translatetext;
						}
					}
				}
			}
		}

		private string TranslateFree(string text, string langcode)
		{
			string sourceLanguage = "en";
			string targetLanguage = langcode;
			// A single space is returned as is, without a request.
			if (text == " ") return " ";

			string escapedText = Uri.EscapeDataString(text);

			string url = "http://translate.google.com/translate_a/t?client=t&text={0}&hl=en&sl={1}&tl={2}&ie=UTF-8&oe=UTF-8&multires=1&otf=2&ssel=0&tsel=0&sc=1";

			string fullURL = string.Format(url, escapedText, sourceLanguage, targetLanguage);

			WebRequest Translate = WebRequest.Create(fullURL);

			using (WebResponse response = Translate.GetResponse())
			{
				using (Stream stream = response.GetResponseStream())
				{
					if (stream == null)
					{
						// A missing response stream yields an empty translation.
						return "";
					}
					using (StreamReader sr = new StreamReader(stream))
					{
						// Keeps the first comma-separated field of the response minus its first
						// three characters; the caller then trims surrounding quotes.
						return sr.ReadToEnd().Split(',')[0].Substring(3);
					}
				}
			}
		}
		#endregion

		public static void SetColumnsOrder(DataTable table, params String[] columnNames)
		{
			// Moves each named column to its position in the argument list, e.g. (text, index)
			// puts text at 0 and index at 1, with the other columns after them.
			for (int i = 0; i < columnNames.Length; i++)
			{
				table.Columns[columnNames[i]].SetOrdinal(i);
			}
		}

		private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
		}

		private void TranslationsPanel_Leave(object sender, EventArgs e)
		{
			// Marks the table's rows unchanged, then writes the table back to the node each time
			// the panel loses focus.
			mTranslations?.AcceptChanges();
			SaveChanges();
		}

		private IContainer components = null;
		private DataGridView dataGridView1;
		private ToolStrip toolStrip1;
		private ToolStripButtonSvg toolStripButtonCreate;
		private ToolStripButtonSvg toolStripButtonUpdate;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButtonSvg toolStripButtonImport;
		private ToolStripButtonSvg toolStripButtonExport;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButtonSvg toolStripButton1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			this.dataGridView1 = new DataGridView();
			this.toolStrip1 = new ToolStrip();
			this.toolStripButtonUpdate = new ToolStripButtonSvg();
			this.toolStripButtonCreate = new ToolStripButtonSvg();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.toolStripButtonImport = new ToolStripButtonSvg();
			this.toolStripButtonExport = new ToolStripButtonSvg();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.toolStripButton1 = new ToolStripButtonSvg();
			((ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.BackgroundColor = Color.White;
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = SystemColors.Control;
			dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Window;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView1.Dock = DockStyle.Fill;
			this.dataGridView1.Location = new Point(0, 25);
			this.dataGridView1.Name = "dataGridView1";
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = SystemColors.Control;
			dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
			dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
			this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView1.Size = new Size(799, 475);
			this.dataGridView1.TabIndex = 2;
			this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = Color.White;
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new Size(18, 18);
			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
				this.toolStripButtonUpdate,
				this.toolStripButtonCreate,
				this.toolStripSeparator1,
				this.toolStripButtonImport,
				this.toolStripButtonExport,
				this.toolStripSeparator2,
				this.toolStripButton1});
			this.toolStrip1.Location = new Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = ToolStripRenderMode.System;
			this.toolStrip1.Size = new Size(799, 25);
			this.toolStrip1.TabIndex = 3;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonUpdate
			// 
			this.toolStripButtonUpdate.ImageSvg = "Refresh";
			this.toolStripButtonUpdate.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonUpdate.Name = "toolStripButtonUpdate";
			this.toolStripButtonUpdate.Size = new Size(67, 22);
			this.toolStripButtonUpdate.Text = "Update";
			this.toolStripButtonUpdate.Click += new EventHandler(this.buttonUpdateTable_Click);
			// 
			// toolStripButtonCreate
			// 
			this.toolStripButtonCreate.ImageSvg = "New";
			this.toolStripButtonCreate.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonCreate.Name = "toolStripButtonCreate";
			this.toolStripButtonCreate.Size = new Size(86, 22);
			this.toolStripButtonCreate.Text = "Languages";
			this.toolStripButtonCreate.Click += new EventHandler(this.buttonCreateTable_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 25);
			// 
			// toolStripButtonImport
			// 
			this.toolStripButtonImport.ImageSvg = "Folder";
			this.toolStripButtonImport.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonImport.Name = "toolStripButtonImport";
			this.toolStripButtonImport.Size = new Size(65, 22);
			this.toolStripButtonImport.Text = "Import";
			this.toolStripButtonImport.Click += new EventHandler(this.buttonImport_Click);
			// 
			// toolStripButtonExport
			// 
			this.toolStripButtonExport.ImageSvg = "Save";
			this.toolStripButtonExport.ImageTransparentColor = Color.Magenta;
			this.toolStripButtonExport.Name = "toolStripButtonExport";
			this.toolStripButtonExport.Size = new Size(63, 22);
			this.toolStripButtonExport.Text = "Export";
			this.toolStripButtonExport.Click += new EventHandler(this.buttonExport_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(6, 25);
			this.toolStripSeparator2.Visible = false;
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.ImageSvg = "Build";
			this.toolStripButton1.ImageTransparentColor = Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new Size(75, 22);
			this.toolStripButton1.Text = "Translate";
			this.toolStripButton1.Visible = false;
			this.toolStripButton1.Click += new EventHandler(this.toolStripButtonTranslate_Click);
			// 
			// TranslationsPanel
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "TranslationsPanel";
			this.Size = new Size(799, 500);
			this.Leave += new EventHandler(this.TranslationsPanel_Leave);
			((ISupportInitialize)(this.dataGridView1)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
