/*
 * A three-step wizard dialog for importing ETS group objects into a KNX node tree. The first tab
 * lists the given ImportObject list in a grid, where the user ticks rows, picks datapoint types
 * and sets status addresses. Grid edits are written back to each row's ImportObject, which is
 * stored in the row's Tag. The Next button on that tab runs ImportNodes. ImportNodes builds a
 * separate host from the ticked objects, removes same-path nodes from the target, and merges the
 * result into it. The last tab shows the imported values through ValueSettingPanel.
 */
using BOSCommon.Config.Controls;
using BOSCommon.Config.Forms;
using BOSCommon.Config.Helpers;
using BOSCommon.Node.Common;
using RenriLia.EIB.Common;
using RenriLia.EIB.Config.Import;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.DPT;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RenriLia.EIB.Config
{
	public class ETSImportForm : Form
	{
		/// <summary>
		/// Target tree. ShowData checks it for existing paths, and ImportNodes removes nodes from
		/// it and merges into it.
		/// </summary>
		private readonly NodeHost mHost;
		/// <summary>
		/// The caller's list itself, not a copy. Import flag changes and the RemoveAll in
		/// ImportNodes stay on the caller's objects.
		/// </summary>
		private readonly List<ImportObject> mEIBObjects;

		private IContainer components;
		private Button buttonNextToValues;
		private Panel panel2;
		private TabControlWizard tabControl1;
		private TabPage tabPageImport;
		private TabPage tabPageImporting;
		private Label label6;
		private Panel panel3;
		private Button buttonNextToImporting;
		private TabPage tabPageValues;
		private Panel panel5;
		private Button buttonClose;
		private Label labelDevice;
		private Label labelImportStatus;
		private DataGridView dgvObjects;
		private ContextMenuStrip contextMenuStripType;
		private CheckBox checkBox1;
		private ValueSettingPanel valueSettingPanel1;
		private ToolStrip toolStrip;
		private ToolStripLabel toolStripLabelFilter;
		private ToolStripTextBox toolStripTextBoxSearch;
		private ToolStripButtonSvg toolStripButtonClearSearch;
		private DataGridViewCheckBoxColumn Import;
		private DataGridViewTextBoxColumn DeviceName;
		private DataGridViewTextBoxColumn EIBAddress;
		private DataGridViewTextBoxColumn EIBStatusAddress;
		private DataGridViewComboBoxColumn EIBDeviceType;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		/// <summary>
		/// Selection is tracked per cell, so several cells of one row collapse to one row here.
		/// Rows come back in grid order, top first.
		/// </summary>
		public List<DataGridViewRow> SelectedRows
		{
			get
			{
				return (from x in dgvObjects.SelectedCells.Cast<DataGridViewCell>()
						select x.OwningRow into x
						orderby x.Index
						select x).Distinct().ToList();
			}
		}

		/// <summary>
		/// The ImportObjects behind the selected rows, in grid order, with each object listed once.
		/// </summary>
		public List<ImportObject> SelectedObjects
		{
			get
			{
				return (from row in (from x in dgvObjects.SelectedCells.Cast<DataGridViewCell>()
									 select x.OwningRow into x
									 orderby x.Index
									 select x).Cast<DataGridViewRow>()
						select (ImportObject)row.Tag).Distinct().ToList();
			}
		}

		/// <summary>
		/// Filled by "Copy Addresses" from the Address column. It is read by "Paste To Status
		/// Addresses" and survives menu closes and filtering.
		/// </summary>
		private List<string> CopyAddresses = new List<string>();
		
		public ETSImportForm(NodeHost nodehost, List<ImportObject> objects)
		{
			mHost = nodehost;
			mEIBObjects = objects;
			InitializeComponent();
			dgvObjects.AutoGenerateColumns = false;
			AppDataStorage.ApplyFormBounds(this);

			// With a null list the grid stays empty and no handlers or select-all state are set
			// up.
			if (mEIBObjects != null)
			{
				ShowData();
				dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
				SetGeneralCheckBox();
			}
		}
		
		/// <summary>
		/// Rebuilds every row from mEIBObjects. A non-null filter keeps objects whose path, name,
		/// address or status address contains it, ignoring case. An empty filter matches every
		/// object with a non-null Path.
		/// </summary>
		private void ShowData(string filter = null)
		{
			dgvObjects.Rows.Clear();
			var list = new List<ImportObject>();

			if (filter == null)
			{
				list = mEIBObjects;
			}
			else
			{
				filter = filter.ToLower();

				// The list is filled one field at a time, so filtered rows are grouped by which
				// field matched. Distinct then drops objects that matched more than one field.
				list.AddRange(mEIBObjects.Where(x => x.Path != null && x.Path.ToLower().Contains(filter)).ToList());
				list.AddRange(mEIBObjects.Where(x => x.DeviceName != null && x.DeviceName.ToLower().Contains(filter)).ToList());
				list.AddRange(mEIBObjects.Where(x => x.EIBAddress != null && x.EIBAddress.ToLower().Contains(filter)).ToList());
				list.AddRange(mEIBObjects.Where(x => x.EIBStatusAddress != null && x.EIBStatusAddress.ToLower().Contains(filter)).ToList());
				list = list.Distinct().ToList();
			}

			foreach (var t in list)
			{
				// Cells must be added in the grid's column order: Import, Path, Address, Status
				// Address, Type, Status. CellValueChanged and the menu handlers use these indexes
				// 0 to 5.
				var row = new DataGridViewRow { Tag = t };

                var chkCell = new DataGridViewCheckBoxCell { Value = t.Import };
				row.Cells.Add(chkCell);

                var pathCell = new DataGridViewTextBoxCell { Value = t.Path + "\\" + t.DeviceName};
				row.Cells.Add(pathCell);
                pathCell.ReadOnly = true;

                var eibAddressCell = new DataGridViewTextBoxCell { Value = t.EIBAddress };
                row.Cells.Add(eibAddressCell);
                eibAddressCell.ReadOnly = true;

                var eibStatusAddressCell = new DataGridViewTextBoxCell { Value = t.EIBStatusAddress };
                row.Cells.Add(eibStatusAddressCell);
                eibAddressCell.ReadOnly = false;

				var statusCell = new DataGridViewTextBoxCell { Value = "NEW" };
                // A node already at Path\DeviceName in the host gets its row unticked. Because
                // this resets t.Import on every rebuild, changing the filter unticks such rows
                // again.
                if (mHost.GetNode((string)pathCell.Value) != null)
                {
                    statusCell.Value = "already exists";
                    chkCell.Value = false;
                    t.Import = false;
                }

                // A known datapoint type shows as fixed text. UndefinedDeviceType, set in
                // CellValueChanged, keeps the combo box for rows that started Undefined even after
                // a type is chosen.
                if (t.EIBDeviceEnumType == typeof(KnxDataPointTypes) && (t.EIBDeviceType != KnxDataPointTypes.Undefined) && !t.UndefinedDeviceType)
                {
                    var deviceTypeCell = new DataGridViewTextBoxCell { Value = t.EIBDeviceType.ToString() };
                    row.Cells.Add(deviceTypeCell);
                    deviceTypeCell.ReadOnly = true;
                }
                else
                {
                    var deviceTypeCell = new DataGridViewComboBoxCell { DataSource = Enum.GetNames(t.EIBDeviceEnumType), Value = t.EIBDeviceType.ToString() };
                    // Undefined rows cannot be imported until a type is picked. Their checkbox is
                    // locked and the row is shaded red, unless it already exists in the host.
                    if ((string)deviceTypeCell.Value == Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined))
                    {
                        if((string)statusCell.Value != "already exists")
                        row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
                        chkCell.ReadOnly = true;
                        chkCell.Value = false;
                        t.Import = false;
                    }
                    row.Cells.Add(deviceTypeCell);
                }
                row.Cells.Add(statusCell);

                dgvObjects.Rows.Add(row);
			}
		}
		
		/// <summary>
		/// Keeps each row's ImportObject in step with user and code edits. Assigning a cell's Value
		/// from the menu handlers also lands here.
		/// </summary>
		private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 0 && e.ColumnIndex != 3 && e.ColumnIndex != 4 && e.ColumnIndex != 5)
			{
				return;
			}

			var row = dgvObjects.Rows[e.RowIndex];
			var obj = (ImportObject) row.Tag;

			switch (e.ColumnIndex)
			{
				case 0: // imports
					var import = (bool) dgvObjects[e.ColumnIndex, e.RowIndex].Value;
					obj.Import = import;
                    // Ticking an existing row relabels it "overwrite", because ImportNodes will
                    // delete the old node. Unticking restores "already exists".
                    if (((string)row.Cells[5].Value == "already exists") && import)
                        row.Cells[5].Value = "overwrite";
                    if (((string)row.Cells[5].Value == "overwrite") && !import)
                        row.Cells[5].Value = "already exists";
					break;
                case 3: //status address
					var value = (string) dgvObjects[e.ColumnIndex, e.RowIndex].Value;
					obj.EIBStatusAddress = value;
					// Entering a status address ticks the row, but only when the Type cell holds a
					// defined type.
					if((KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), dgvObjects[4, e.RowIndex].Value.ToString()) != KnxDataPointTypes.Undefined)
                    {
						row.Cells["Import"].Value = true;
						obj.Import = true;
                    }
						break;
				case 4: // dpt types
					// Records that this object began without a type, before the new type
					// overwrites EIBDeviceType, so later rebuilds keep its combo box.
					if (obj.EIBDeviceType == KnxDataPointTypes.Undefined)
					{
						obj.UndefinedDeviceType = true;
					}
					var deviceType = (KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), dgvObjects[e.ColumnIndex, e.RowIndex].Value.ToString());
					obj.EIBDeviceType = deviceType;
					// Choosing a real type unlocks and ticks the row. Choosing Undefined locks and
					// unticks it again, like the initial fill.
					if (deviceType != KnxDataPointTypes.Undefined)
					{
						row.DefaultCellStyle.BackColor = Color.White;
						row.Cells["Import"].Value = true;
						row.Cells["Import"].ReadOnly = false;
						obj.Import = true;
					}
					else
					{
						if ((string)row.Cells[5].Value != "already exists")
						row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
						row.Cells["Import"].Value = false;
						row.Cells["Import"].ReadOnly = true;
						obj.Import = false;
					}
					break;
			}
		}
		
		/// <summary>
		/// Derives the select-all box from the Import flags. The handler is detached meanwhile,
		/// because setting CheckState would otherwise re-run checkBoxSelectAll_CheckStateChanged
		/// and rewrite every flag. Example: 10 rows with 3 ticked gives Indeterminate. n counts all
		/// objects while RowCount counts visible rows.
		/// </summary>
		private void SetGeneralCheckBox()
		{
			checkBox1.CheckStateChanged -= checkBoxSelectAll_CheckStateChanged;

			var n = CountSelected();

			if (n == 0)
			{
				checkBox1.CheckState = CheckState.Unchecked;
			}
			else if (n > 0 && n < dgvObjects.RowCount)
			{
				checkBox1.CheckState = CheckState.Indeterminate;
			}
			else if (n == dgvObjects.RowCount)
			{
				checkBox1.CheckState = CheckState.Checked;
			}

			checkBox1.CheckStateChanged += checkBoxSelectAll_CheckStateChanged;
		}

		/// <summary>
		/// Checked ticks only rows whose Type is not Undefined. Unchecked and Indeterminate both
		/// untick every visible row.
		/// </summary>
		private void checkBoxSelectAll_CheckStateChanged(object sender, EventArgs e)
		{
			if (checkBox1.CheckState == CheckState.Checked)
			{
				for (var i = 0; i < dgvObjects.RowCount; i++)
				{
					var t = (ImportObject)dgvObjects.Rows[i].Tag;
                    if ((string)dgvObjects[4, i].Value != Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined))
                    {
                        t.Import = true;
                        dgvObjects[0, i].Value = true;
                    }
                }
			}
			else if (checkBox1.CheckState == CheckState.Unchecked)
			{
				for (var i = 0; i < dgvObjects.RowCount; i++)
				{
					var t = (ImportObject)dgvObjects.Rows[i].Tag;
					t.Import = false;
					dgvObjects[0, i].Value = false;
				}
			}
			else if (checkBox1.CheckState == CheckState.Indeterminate)
			{
                for (var i = 0; i < dgvObjects.RowCount; i++)
                        {
                    var t = (ImportObject)dgvObjects.Rows[i].Tag;
                    t.Import = false;
                    dgvObjects[0, i].Value = false;
                }
            }
		}
		
		/// <summary>
		/// Counts ticked objects in the whole list, including rows hidden by the filter.
		/// </summary>
		public int CountSelected()
		{
			var n = 0;

			for (var i = 0; i < mEIBObjects.Count; i++)
			{
				if (mEIBObjects[i].Import)
				{
					n++;
				}
			}

			return n;
		}
		
		/// <summary>
		/// Switches to the status tab before importing, so the progress label is visible while
		/// ImportNodes runs.
		/// </summary>
		private void buttonNextToImporting_Click(object sender, EventArgs e)
		{
			tabControl1.SelectedIndex = tabControl1.TabPages.IndexOf(tabPageImporting);
			ImportNodes();
		}

		private void buttonNextToValues_Click(object sender, EventArgs e)
		{
			tabControl1.SelectedIndex = tabControl1.TabPages.IndexOf(tabPageValues);
			ValueSettings();
		}

		private void ValueSettings()
		{
			valueSettingPanel1.ShowNodeValues(mHost, true, null);
		}
		
		private void buttonClose_Click(object sender, EventArgs e)
		{
			// Bounds are stored only when the Close button is used.
			AppDataStorage.SaveFormBounds(this);
			Close();
		}
		
		/// <summary>
		/// Rebuilds the menu on each open. The menu is empty at this point, so Cancel is cleared to
		/// let it open once items are added.
		/// </summary>
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			e.Cancel = false;

			contextMenuStripType.Items.Clear();
			if (SelectedObjects.Count > 0)
			{
				contextMenuStripType.Items.Add("Copy Addresses");
				if (CopyAddresses.Count > 0)
				{
					contextMenuStripType.Items.Add("Paste To Status Addresses");
				}
				contextMenuStripType.Items.Add("Set Status Addresses");
				contextMenuStripType.Items.Add(new ToolStripSeparator());

				var o = SelectedObjects[0];
				contextMenuStripType.Items.Add("Import");
				contextMenuStripType.Items.Add("Skip");
				// Mixed enum types end the menu after Import and Skip, since no one type list fits
				// every selected row.
				foreach (var obj in SelectedObjects)
				{
					// selected device enum types are not the same
					if (obj.EIBDeviceEnumType != o.EIBDeviceEnumType)
					{
						return;
					}
				}
				var sameDeviceType = true;
				var devType = o.EIBDeviceType;
				foreach (var obj in SelectedObjects)
				{
					var tType = obj.EIBDeviceType;

					if (devType != tType)
					{
						sameDeviceType = false;
					}
				}
				var items = Enum.GetNames(o.EIBDeviceEnumType);
				// The type list is offered only when all selected rows share one current type.
				// Each type item carries its name as a string Tag, which ItemClicked uses to tell
				// it from the fixed commands.
				if (sameDeviceType)
				{
					contextMenuStripType.Items.Add(new ToolStripSeparator());
					foreach (var item in items)
					{
                        contextMenuStripType.Items.Add(item).Tag = item;
					}
				}
			}
		}

		/// <summary>
		/// Copy and Paste return early. The other commands fall through to the loop that applies
		/// them to every selected row.
		/// </summary>
		private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var item = e.ClickedItem;

			var AddressNumber = 0;

			if (item.Text == "Copy Addresses")
			{
				CopyAddresses.Clear();
				foreach (var selectedRow in SelectedRows)
				{
					CopyAddresses.Add((string)selectedRow.Cells[2].Value);
				}
				return;
			}
			if (item.Text == "Paste To Status Addresses")
			{
				if (SelectedRows.Count > 0)
				{
					// The paste starts at the topmost selected row and fills consecutive rows
					// downward, whatever else is selected. It stops at the grid's end. Example:
					// three copied addresses pasted at row 5 go to rows 5, 6 and 7.
					var rowIndex = SelectedRows[0];

					for (var i = 0; i < CopyAddresses.Count; i++)
					{
						if (dgvObjects.Rows.Count > (rowIndex.Index + i))
						{
							var row = dgvObjects.Rows[rowIndex.Index + i];
							var statusAddress = CopyAddresses[i];
							((ImportObject)row.Tag).EIBStatusAddress = statusAddress;
							row.Cells[3].Value = statusAddress;
						}
					}
				}
				return;
			}
			if (item.Text == "Set Status Addresses")
			{
				var frm = new SetValueForm();
				// The user enters an offset as a group address. A '-' in its first part makes it
				// subtract. The default "+0/0/1" adds the offset that StringToGroup gives for
				// 0/0/1.
				frm.ShowValue("+0/0/1");
				if (frm.ShowDialog() == DialogResult.OK)
				{
					try
					{
						AddressNumber = AddressHelper.StringToGroup((string)frm.Value);
						// An offset number of 65535 or more, or one that cannot be parsed, becomes
						// 0, and 0 leaves status addresses unchanged.
						if (AddressNumber >= 65535)
						{
							AddressNumber = 0;
						}
						if (AddressNumber > 0 && ((string)frm.Value).Split('/')[0].Contains('-'))
						{
							AddressNumber *= -1;
						}
					}
					catch
					{
						AddressNumber = 0;
					}
				}
            }
            foreach (var selectedRow in SelectedRows)
			{
				var obj = (ImportObject)selectedRow.Tag;

				// Import is ignored for rows whose Type is still Undefined, matching the locked
				// checkbox.
				if (item.Text == "Import" && ((string)selectedRow.Cells[4].Value != Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined)))
				{
					obj.Import = true;
					selectedRow.Cells[0].Value = true;
				}
				else if (item.Text == "Skip")
				{
					obj.Import = false;
					selectedRow.Cells[0].Value = false;
				}
				else if (item.Text == "Set Status Addresses")
				{
					if (AddressNumber != 0)
					{
						// Status address = the row's own address number plus the offset. Results
						// outside 1..65535 are skipped for that row.
						var n = AddressHelper.StringToGroup((string)selectedRow.Cells[2].Value) + AddressNumber;
						if (n <= 65535 && n > 0)
						{
							var statusAddressString = AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, (ushort)n);
							// This assignment goes through CellValueChanged, which stores the
							// address in the object and ticks the row if its type is defined.
							selectedRow.Cells[3].Value = statusAddressString;

							// The object whose own address is the new status address is unticked,
							// so it is not also imported as a separate node.
							var statusObject = mEIBObjects.SingleOrDefault(x => x.EIBAddress == statusAddressString);
							if (statusObject != null)
							{
								statusObject.Import = false;
							}

							var statusRow = GetRowByGroupAddress(statusAddressString);
							if (statusRow != null)
							{
								statusRow.Cells[0].Value = false;
							}
                        }
					}
				}

				if (item.Tag is string)
				{
					// ToolStripItem.ToString returns the item's Text, which is the enum name.
					// Writing the Type cell then runs the column-4 branch of CellValueChanged.
					var deviceType = (KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), item.ToString());
					obj.EIBDeviceType = deviceType;
					selectedRow.Cells[4].Value = deviceType.ToString();
				}
			}
		}
		
		/// <summary>
		/// Runs on the UI thread. DoEvents lets the label repaint before and after the import.
		/// </summary>
		public void ImportNodes()
		{
			labelImportStatus.Text = "Importing selected nodes ...";
			Application.DoEvents();

            Predicate<ImportObject> delegateUndefinedDpts = x => (x.EIBDeviceType == KnxDataPointTypes.Undefined && x.Import);

			// When ticked Undefined objects are reported, they are removed from the shared list,
			// so they are neither imported nor counted afterwards.
			if (ETSImport.GetErrorMessageForDevices(mEIBObjects, delegateUndefinedDpts) != string.Empty)
			{
				mEIBObjects.RemoveAll(delegateUndefinedDpts);
			}
			
			// A separate host is built and merged in one ImportNode call, so the target sees the
			// finished tree at once.
			var nodeHostToImport = new NodeHost(mHost.Name, new KNX());

			foreach (var importObject in mEIBObjects)
			{
				if (!importObject.Import)
				{
					continue;
				}

				var nodeHost = nodeHostToImport;

				if (!string.IsNullOrEmpty(importObject.Path))
				{
					// Each backslash-separated Path segment is looked up as a child of the current
					// node and created as a KNXFolder if missing. Objects with the same path reuse
					// these folders.
					var structure = importObject.Path.Split('\\');
					foreach (var t in structure)
					{
						var foundFolder = nodeHost.GetNode(t);

                        if (foundFolder == null)
                        {
                            nodeHost = nodeHost.InsertNodeObject(t, new KNXFolder());
                            continue;
                        }

                        nodeHost = foundFolder;
                    }
				}

                // folder / node
                var deviceType = Type.GetType($"RenriLia.EIB.DPT.{importObject.EIBDeviceType}, RenriLia.EIB");
                var newObjectName = importObject.DeviceName;

                // The DPT class is found by the enum name inside the RenriLia.EIB assembly.
                // Without a match no data point is created, but the existing node below is still
                // removed.
                if (deviceType != null)
                {
                    // node
					var obj = (EIBDataPoint)BOSCommon.Object.Namespace.Reflector.CreateInstance(deviceType);
                    obj.Address = importObject.EIBAddress;
                    obj.StatusAddress = importObject.EIBStatusAddress;
                    obj.SetValueType(importObject.DataType);

                    // The name returned by InsertNodeObject is used, since it can differ from
                    // DeviceName. That name is what the old node is looked up by.
                    newObjectName = nodeHost.InsertNodeObject(importObject.DeviceName, obj).Name;
                }

                // Removing the same-path node before the merge is what makes "overwrite" replace
                // it.
                mHost.GetNode(importObject.Path + "\\" + newObjectName)?.Remove();
            }

            var importedParentNode = mHost.ImportNode(nodeHostToImport);
			importedParentNode.Config.RefreshTreeNode(importedParentNode);

            // Counts after the RemoveAll above, so removed Undefined rows are not included.
            labelImportStatus.Text = "Imported " + CountSelected() + " devices.";
            buttonNextToValues.Enabled = true;
            Application.DoEvents();
        }

		private void dgvObjects_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// The column is found by header text, so renaming that header turns off this check.
			if (!dgvObjects.Columns[e.ColumnIndex].HeaderText.Equals("Status Address"))
				return;

			var validator = new EIBStatusAddressValidator();
			if (!validator.Validate(mHost, e.FormattedValue.ToString()))
			{
				dgvObjects.Rows[e.RowIndex].ErrorText = validator.Message;
				// Cancel keeps the cell in edit mode until a valid address is entered.
				e.Cancel = true;
				MessageBox.Show(validator.Message,
					"Status address error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Checkbox edits otherwise commit only when the cell loses focus. Ending the edit here
		/// makes CellValueChanged run on each click.
		/// </summary>
		private void dgvObjects_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex == 0 && e.RowIndex != -1)
			{
				dgvObjects.EndEdit();
			}
		}

		private void toolStripButtonClearSearch_Click(object sender, EventArgs e)
		{
			toolStripTextBoxSearch.Clear();
		}

		private void toolStripTextBoxSearch_TextChanged(object sender, EventArgs e)
		{
			// Each keystroke rebuilds the grid from the full list. An empty box shows every row
			// that has a path.
			ShowData(toolStripTextBoxSearch.Text);
		}

		/// <summary>
		/// Returns the first row whose Address cell equals the given text, or null. Only rows
		/// currently shown by the filter are searched.
		/// </summary>
		private DataGridViewRow GetRowByGroupAddress(string groupAddress)
		{
			foreach (DataGridViewRow row in dgvObjects.Rows)
			{
				if ((string)row.Cells[2].Value == groupAddress)
				{
					return row;
				}
			}

			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Six grid columns in the order used by the handlers' index numbers, then
		/// three wizard tabs for selection, progress and values.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.contextMenuStripType = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tabControl1 = new BOSCommon.Config.Controls.TabControlWizard();
			this.tabPageImport = new System.Windows.Forms.TabPage();
			this.dgvObjects = new System.Windows.Forms.DataGridView();
			this.Import = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.DeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.EIBAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.EIBStatusAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.EIBDeviceType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelFilter = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxSearch = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripButtonClearSearch = new BOSCommon.Config.Controls.ToolStripButtonSvg();
			this.label6 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.buttonNextToImporting = new System.Windows.Forms.Button();
			this.tabPageImporting = new System.Windows.Forms.TabPage();
			this.labelDevice = new System.Windows.Forms.Label();
			this.labelImportStatus = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.buttonNextToValues = new System.Windows.Forms.Button();
			this.tabPageValues = new System.Windows.Forms.TabPage();
			this.valueSettingPanel1 = new BOSCommon.Config.Forms.ValueSettingPanel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabPageImport.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabPageImporting.SuspendLayout();
			this.panel3.SuspendLayout();
			this.tabPageValues.SuspendLayout();
			this.panel5.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStripType
			// 
			this.contextMenuStripType.Name = "contextMenuStripType";
			this.contextMenuStripType.Size = new System.Drawing.Size(61, 4);
			this.contextMenuStripType.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			this.contextMenuStripType.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageImport);
			this.tabControl1.Controls.Add(this.tabPageImporting);
			this.tabControl1.Controls.Add(this.tabPageValues);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(10, 10);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(772, 486);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPageImport
			// 
			this.tabPageImport.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageImport.Controls.Add(this.dgvObjects);
			this.tabPageImport.Controls.Add(this.toolStrip);
			this.tabPageImport.Controls.Add(this.label6);
			this.tabPageImport.Controls.Add(this.panel2);
			this.tabPageImport.Location = new System.Drawing.Point(4, 22);
			this.tabPageImport.Name = "tabPageImport";
			this.tabPageImport.Size = new System.Drawing.Size(764, 460);
			this.tabPageImport.TabIndex = 0;
			this.tabPageImport.Text = "Import";
			// 
			// dgvObjects
			// 
			this.dgvObjects.AllowUserToAddRows = false;
			this.dgvObjects.AllowUserToDeleteRows = false;
			this.dgvObjects.AllowUserToResizeRows = false;
			this.dgvObjects.BackgroundColor = System.Drawing.Color.White;
			this.dgvObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvObjects.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			this.dgvObjects.ColumnHeadersHeight = 30;
			this.dgvObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Import,
			this.DeviceName,
			this.EIBAddress,
			this.EIBStatusAddress,
			this.EIBDeviceType,
			this.dataGridViewTextBoxColumn1});
			this.dgvObjects.ContextMenuStrip = this.contextMenuStripType;
			this.dgvObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgvObjects.EnableHeadersVisualStyles = false;
			this.dgvObjects.Location = new System.Drawing.Point(0, 51);
			this.dgvObjects.Margin = new System.Windows.Forms.Padding(10);
			this.dgvObjects.Name = "dgvObjects";
			this.dgvObjects.RowHeadersVisible = false;
			this.dgvObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
			this.dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvObjects.Size = new System.Drawing.Size(764, 363);
			this.dgvObjects.TabIndex = 45;
			this.dgvObjects.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvObjects_CellMouseUp);
			this.dgvObjects.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvObjects_CellValidating);
			// 
			// Import
			// 
			this.Import.HeaderText = "Import";
			this.Import.Name = "Import";
			this.Import.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.Import.Width = 50;
			// 
			// DeviceName
			// 
			this.DeviceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.DeviceName.HeaderText = "Path";
			this.DeviceName.Name = "DeviceName";
			this.DeviceName.ReadOnly = true;
			// 
			// EIBAddress
			// 
			this.EIBAddress.HeaderText = "Address";
			this.EIBAddress.Name = "EIBAddress";
			this.EIBAddress.ReadOnly = true;
			// 
			// EIBStatusAddress
			// 
			this.EIBStatusAddress.HeaderText = "Status Address";
			this.EIBStatusAddress.Name = "EIBStatusAddress";
			// 
			// EIBDeviceType
			// 
			this.EIBDeviceType.HeaderText = "Type";
			this.EIBDeviceType.Name = "EIBDeviceType";
			this.EIBDeviceType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.EIBDeviceType.Width = 130;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Status";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Width = 101;
			// 
			// toolStrip
			// 
			this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabelFilter,
			this.toolStripTextBoxSearch,
			this.toolStripButtonClearSearch});
			this.toolStrip.Location = new System.Drawing.Point(0, 25);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip.Size = new System.Drawing.Size(764, 26);
			this.toolStrip.TabIndex = 98;
			this.toolStrip.Text = "toolStrip";
			// 
			// toolStripLabelFilter
			// 
			this.toolStripLabelFilter.Name = "toolStripLabelFilter";
			this.toolStripLabelFilter.Size = new System.Drawing.Size(33, 22);
			this.toolStripLabelFilter.Text = "Filter";
			// 
			// toolStripTextBoxSearch
			// 
			this.toolStripTextBoxSearch.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.toolStripTextBoxSearch.Name = "toolStripTextBoxSearch";
			this.toolStripTextBoxSearch.Size = new System.Drawing.Size(250, 25);
			this.toolStripTextBoxSearch.TextChanged += new System.EventHandler(this.toolStripTextBoxSearch_TextChanged);
			// 
			// toolStripButtonClearSearch
			// 
			this.toolStripButtonClearSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonClearSearch.ImageSvg = "Delete";
			this.toolStripButtonClearSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonClearSearch.Name = "toolStripButtonClearSearch";
			this.toolStripButtonClearSearch.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonClearSearch.Text = "Clear";
			this.toolStripButtonClearSearch.Click += new System.EventHandler(this.toolStripButtonClearSearch_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Dock = System.Windows.Forms.DockStyle.Top;
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new System.Drawing.Point(0, 0);
			this.label6.Name = "label6";
			this.label6.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.label6.Size = new System.Drawing.Size(55, 25);
			this.label6.TabIndex = 44;
			this.label6.Text = "Import";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.checkBox1);
			this.panel2.Controls.Add(this.buttonNextToImporting);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 414);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(764, 46);
			this.panel2.TabIndex = 42;
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(4, 13);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(70, 17);
			this.checkBox1.TabIndex = 3;
			this.checkBox1.Text = "Select All";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// buttonNextToImporting
			// 
			this.buttonNextToImporting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNextToImporting.Location = new System.Drawing.Point(689, 11);
			this.buttonNextToImporting.Name = "buttonNextToImporting";
			this.buttonNextToImporting.Size = new System.Drawing.Size(75, 35);
			this.buttonNextToImporting.TabIndex = 2;
			this.buttonNextToImporting.Text = "Next";
			this.buttonNextToImporting.UseVisualStyleBackColor = true;
			this.buttonNextToImporting.Click += new System.EventHandler(this.buttonNextToImporting_Click);
			// 
			// tabPageImporting
			// 
			this.tabPageImporting.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageImporting.Controls.Add(this.labelDevice);
			this.tabPageImporting.Controls.Add(this.labelImportStatus);
			this.tabPageImporting.Controls.Add(this.panel3);
			this.tabPageImporting.Location = new System.Drawing.Point(4, 22);
			this.tabPageImporting.Name = "tabPageImporting";
			this.tabPageImporting.Size = new System.Drawing.Size(764, 460);
			this.tabPageImporting.TabIndex = 1;
			this.tabPageImporting.Text = "Importing";
			// 
			// labelDevice
			// 
			this.labelDevice.AutoSize = true;
			this.labelDevice.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelDevice.Location = new System.Drawing.Point(0, 0);
			this.labelDevice.Name = "labelDevice";
			this.labelDevice.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.labelDevice.Size = new System.Drawing.Size(124, 30);
			this.labelDevice.TabIndex = 45;
			this.labelDevice.Text = "Importing status";
			// 
			// labelImportStatus
			// 
			this.labelImportStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelImportStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelImportStatus.Location = new System.Drawing.Point(0, 0);
			this.labelImportStatus.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
			this.labelImportStatus.Name = "labelImportStatus";
			this.labelImportStatus.Size = new System.Drawing.Size(764, 414);
			this.labelImportStatus.TabIndex = 47;
			this.labelImportStatus.Text = "# # # # # # # # # #";
			this.labelImportStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.buttonNextToValues);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 414);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panel3.Size = new System.Drawing.Size(764, 46);
			this.panel3.TabIndex = 46;
			// 
			// buttonNextToValues
			// 
			this.buttonNextToValues.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNextToValues.Enabled = false;
			this.buttonNextToValues.Location = new System.Drawing.Point(689, 11);
			this.buttonNextToValues.Name = "buttonNextToValues";
			this.buttonNextToValues.Size = new System.Drawing.Size(75, 35);
			this.buttonNextToValues.TabIndex = 1;
			this.buttonNextToValues.Text = "Next";
			this.buttonNextToValues.UseVisualStyleBackColor = true;
			this.buttonNextToValues.Click += new System.EventHandler(this.buttonNextToValues_Click);
			// 
			// tabPageValues
			// 
			this.tabPageValues.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageValues.Controls.Add(this.valueSettingPanel1);
			this.tabPageValues.Controls.Add(this.panel5);
			this.tabPageValues.Location = new System.Drawing.Point(4, 22);
			this.tabPageValues.Name = "tabPageValues";
			this.tabPageValues.Size = new System.Drawing.Size(764, 460);
			this.tabPageValues.TabIndex = 4;
			this.tabPageValues.Text = "Values";
			// 
			// valueSettingPanel1
			// 
			this.valueSettingPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.valueSettingPanel1.Location = new System.Drawing.Point(0, 0);
			this.valueSettingPanel1.Name = "valueSettingPanel1";
			this.valueSettingPanel1.NumberOfselected = 0;
			this.valueSettingPanel1.SelectedType = null;
			this.valueSettingPanel1.Size = new System.Drawing.Size(764, 414);
			this.valueSettingPanel1.TabIndex = 55;
			this.valueSettingPanel1.ValueMode = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.buttonClose);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel5.Location = new System.Drawing.Point(0, 414);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(764, 46);
			this.panel5.TabIndex = 54;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(689, 11);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 35);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// ETSImportForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(792, 506);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ETSImportForm";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device";
			this.tabControl1.ResumeLayout(false);
			this.tabPageImport.ResumeLayout(false);
			this.tabPageImport.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvObjects)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.tabPageImporting.ResumeLayout(false);
			this.tabPageImporting.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.tabPageValues.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
