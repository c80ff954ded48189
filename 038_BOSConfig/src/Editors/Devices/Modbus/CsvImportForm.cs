/*
 * Shows a list of import objects in a grid and lets the user choose which to import and assign
 * missing types. It then builds the chosen objects as Modbus slaves, folders and data points under
 * the node host. The constructor fills the grid from the shared object list. Each object's Import
 * flag is the selection state, and the row checkbox, the select-all box and the type column all
 * keep it in step. Clicking Next switches to the second tab and runs ImportNodes, which builds a
 * staging tree in a fresh node host, removes existing nodes at the same full paths and imports the
 * tree into the host. Show Values then saves the window bounds and closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;
using RenriLia.Modbus;
using RenriLia.Modbus.Common;
using BOSCommon.Object.Namespace;

namespace BOSConfig.Editors.Devices.Modbus
{
    public class CsvImportForm : Form
    {
        /// <summary>
        /// Node host the import targets. ShowData checks it for existing nodes, and ImportNodes
        /// removes replaced nodes from it and imports the staging tree into it.
        /// </summary>
        private readonly NodeHost _host;
        /// <summary>
        /// The caller's list, held by reference. Each object's Import flag is the selection state,
        /// and ImportNodes may remove entries from it, which the caller then sees too.
        /// </summary>
        private readonly List<ImportObject> _modbusObjects;
        private IContainer components;
        private Button buttonNextToValues;
        private Panel panelImport;
        private TabControlWizard tabControl;
        private TabPage tabPageImport;
        private TabPage tabPageImporting;
        private Label labelImport;
        private Panel panelImporting;
        private Button buttonNextToImporting;
        private Label labelDevice;
        private Label labelImportStatus;
        private DataGridView dgvObjects;
        private CheckBox checkBoxSelectAll;
        private DataGridViewCheckBoxColumn Import;
        private DataGridViewTextBoxColumn Path;
        private DataGridViewTextBoxColumn NodeName;
        private DataGridViewTextBoxColumn SlaveId;
        private DataGridViewTextBoxColumn Address;
        private DataGridViewTextBoxColumn StatusAddress;
        private DataGridViewTextBoxColumn DeviceType;
        private DataGridViewTextBoxColumn Status;
        private FilterToolStripControl filterToolStripControl;
        /// <summary>
        /// Ordered sort keys for the grid, reset by SortDefault and changed by header clicks.
        /// </summary>
        private readonly List<SortDescriptor> _sortState = new List<SortDescriptor>();

        /// <summary>
        /// The CellValueChanged handler is attached only after ShowData and the default sort, so
        /// filling the grid does not run the per-cell logic. The select-all state is then set from
        /// the flags ShowData just wrote. With a null list the grid stays empty.
        /// </summary>
        public CsvImportForm(NodeHost nodehost, List<ImportObject> objects)
        {
            _host = nodehost;
            _modbusObjects = objects;

            InitializeComponent();
            // Rows are built cell by cell in ShowData, so the designer columns must not be
            // replaced by generated ones.
            dgvObjects.AutoGenerateColumns = false;

            AppDataStorage.ApplyFormBounds(this);

            if (_modbusObjects != null)
            {
                ShowData();
                SortDefault();
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                SetGeneralCheckBox();
            }
        }

        /// <summary>
        /// Default order is slave ID, then path, then name, so the points of one slave and folder
        /// sit together.
        /// </summary>
        private void SortDefault()
        {
            _sortState.Clear();
            _sortState.Add(new SortDescriptor("SlaveId", ListSortDirection.Ascending));
            _sortState.Add(new SortDescriptor("Path", ListSortDirection.Ascending));
            _sortState.Add(new SortDescriptor("NodeName", ListSortDirection.Ascending));

            _sortState.ApplySorting(dgvObjects);
            _sortState.UpdateSortGlyphs(dgvObjects);
        }

        /// <summary>
        /// Rebuilds every row from the object list, optionally narrowed by a filter string, and
        /// rewrites each shown object's Import flag. Typed objects with no existing node start
        /// checked. Objects whose full path already exists in the host, or whose type is Undefined,
        /// start unchecked. Objects hidden by the filter keep whatever flag they had.
        /// </summary>
        private void ShowData(string filterString = null)
        {
            dgvObjects.Rows.Clear();
            var filteredModbusObjects = new List<ImportObject>();

            if (filterString == null)
            {
                filteredModbusObjects = _modbusObjects;
            }
            else
            {
                SearchFilter filter = null;

                filter = new SearchFilter();
                // The parsed filter yields column terms tagged with one of these six names, plus
                // free terms whose column name is empty.
                filter.SetSearchCriteria(filterString, new List<string> { "slaveid", "path", "name", "address", "statusaddress", "type" });

                var slaveIdSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "slaveid").Select(x => x.ColumnValue).ToList();
                var pathSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "path").Select(x => x.ColumnValue).ToList();
                var deviceNameSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "name").Select(x => x.ColumnValue).ToList();
                var addressSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "address").Select(x => x.ColumnValue).ToList();
                var statusAddressSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "statusaddress").Select(x => x.ColumnValue).ToList();
                var typeSearchQueryList = filter.ColumnFilters.Where(x => x.ColumnName == "type").Select(x => x.ColumnValue).ToList();
                // Free terms are joined back with single spaces into one substring: terms "a" and
                // "b" become "a b", which must occur as one piece in some field. With no free
                // terms the string is empty, and Contains on it passes every object.
                var emptySearchQuery = string.Join(" ", filter.ColumnFilters.Where(x => x.ColumnName == string.Empty).Select(x => x.ColumnValue));
                // Each column list acts as an AND. An object passes only if its lower-cased field
                // contains every term given for that column, and an empty list passes all objects.
                // The free string must then appear in at least one of the six fields.
                var filteredObjectsFromAllColumns = _modbusObjects

                    .Where(x => slaveIdSearchQueryList.All(searchQuery => ((x.SlaveId.ToString() ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => pathSearchQueryList.All(searchQuery => ((x.Path ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => deviceNameSearchQueryList.All(searchQuery => ((x.NodeName ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => addressSearchQueryList.All(searchQuery => ((x.Address.ToString() ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => statusAddressSearchQueryList.All(searchQuery => ((x.StatusAddress.ToString() ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => typeSearchQueryList.All(searchQuery => ((x.BosNodeType.ToString() ?? "").ToLower()).Contains(searchQuery)))
                    .Where(x => ((x.SlaveId.ToString() ?? "").ToLower()).Contains(emptySearchQuery)
                            || ((x.Path ?? "").ToLower()).Contains(emptySearchQuery)
                            || ((x.NodeName ?? "").ToLower()).Contains(emptySearchQuery)
                            || ((x.Address.ToString() ?? "").ToLower()).Contains(emptySearchQuery)
                            || ((x.StatusAddress.ToString() ?? "").ToLower()).Contains(emptySearchQuery)
                            || ((x.BosNodeType.ToString() ?? "").ToLower()).Contains(emptySearchQuery)

                            ).ToList();

                filteredModbusObjects.AddRange(filteredObjectsFromAllColumns);
                filteredModbusObjects = filteredModbusObjects.Distinct().ToList();
            }

            foreach (var scannedObject in filteredModbusObjects)
            {
                // The row's Tag keeps the object so the handlers can write changes back to it.
                var row = new DataGridViewRow { Tag = scannedObject };

                // Cells are added in the designer's column order. The handlers rely on index 0 for
                // Import, 6 for the type and 7 for the status.
                var importColumn = new DataGridViewCheckBoxCell { Value = true };
                row.Cells.Add(importColumn);
                scannedObject.Import = true;

                var slaveColumn = new DataGridViewTextBoxCell { Value = scannedObject.SlaveId };
                row.Cells.Add(slaveColumn);

                var path = new DataGridViewTextBoxCell { Value = scannedObject.Path };
                row.Cells.Add(path);

                var deviceColumn = new DataGridViewTextBoxCell { Value = scannedObject.NodeName };
                row.Cells.Add(deviceColumn);

                var addressColumn = new DataGridViewTextBoxCell { Value = scannedObject.Address };
                row.Cells.Add(addressColumn);

                var statusAddressColumn = new DataGridViewTextBoxCell { Value = scannedObject.StatusAddress };
                row.Cells.Add(statusAddressColumn);

                var statusColumn = new DataGridViewTextBoxCell { Value = "NEW" };
                // A node already at the object's full path marks the row as existing and unchecks
                // it. Checking the row later turns the status into overwrite, and ImportNodes then
                // removes the old node.
                if (_host.GetNode(scannedObject.FullPath, true) != null)
                {
                    statusColumn.Value = "already exists";
                    importColumn.Value = false;
                    scannedObject.Import = false;
                }

                // A known type is shown as fixed text. An Undefined type gets a combo box of all
                // enum names so the user can pick one.
                if (scannedObject.BosNodeType != ModbusDataPointTypes.Undefined)
                {
                    var deviceTypeColumn = new DataGridViewTextBoxCell
                    {
                        Value = scannedObject.BosNodeType.ToString()
                    };
                    row.Cells.Add(deviceTypeColumn);

                    deviceTypeColumn.ReadOnly = true;
                }
                else
                {
                    var deviceTypeColumn = new DataGridViewComboBoxCell
                    {
                        DataSource = Enum.GetNames(typeof(ModbusDataPointTypes)),
                        Value = scannedObject.BosNodeType.ToString()
                    };

                    // In this branch the type is Undefined, so this test holds. The row is tinted
                    // red unless it already exists, and its Import box is locked off until a type
                    // is chosen.
                    if ((string)deviceTypeColumn.Value == "Undefined")
                    {
                        if ((string)statusColumn.Value != "already exists")
                        {
                            row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
                        }

                        importColumn.ReadOnly = true;
                        importColumn.Value = false;
                        scannedObject.Import = false;
                    }

                    row.Cells.Add(deviceTypeColumn);
                }

                row.Cells.Add(statusColumn);

                dgvObjects.Rows.Add(row);
            }
        }

        /// <summary>
        /// Handles the Import column (0) and the type column (6) only. Setting a cell's Value
        /// raises this event again, so Import cell writes from the type case or from select-all
        /// come back through case 0.
        /// </summary>
        private void dgvObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 0 && e.ColumnIndex != 6)
            {
                return;
            }

            try
            {
                var row = dgvObjects.Rows[e.RowIndex];
                var csvObject = (ImportObject)row.Tag;

                switch (e.ColumnIndex)
                {
                    case 0:
                    {
                        var value = (bool)dgvObjects[e.ColumnIndex, e.RowIndex].Value;

                        csvObject.Import = value;

                        // The status follows the check box between "already exists" and
                        // "overwrite", so checking an existing row reads as overwrite and
                        // unchecking it restores the original text.
                        if (((string)row.Cells[7].Value) == "already exists" & value)
                        {
                            row.Cells[7].Value = "overwrite";
                        }
                        else if (((string)row.Cells[7].Value) == "overwrite" && !value)
                        {
                            row.Cells[7].Value = "already exists";
                        }

                        break;
                    }

                    case 6:
                    {
                        // Records that the type was picked here rather than read in, before the
                        // new value replaces it.
                        if (csvObject.BosNodeType == ModbusDataPointTypes.Undefined)
                        {
                            csvObject.UndefinedDeviceType = true;
                        }

                        // The combo cell holds the enum name, which is parsed back here. A text
                        // that is not a name throws and is reported by the catch.
                        var value = (ModbusDataPointTypes)Enum.Parse(typeof(ModbusDataPointTypes), dgvObjects[e.ColumnIndex, e.RowIndex].Value.ToString());
                        csvObject.BosNodeType = value;

                        if (value != ModbusDataPointTypes.Undefined)
                        {
                            row.DefaultCellStyle.BackColor = Color.White;

                            // Writing the Import cell re-enters this handler in case 0, which also
                            // switches an existing row's status to overwrite.
                            row.Cells["Import"].Value = true;
                            row.Cells["Import"].ReadOnly = false;
                            csvObject.Import = true;

                            // Choosing a type leaves the format to the type: each data point's
                            // ApplyImportSettings takes its own default for an Undefined format.
                            csvObject.DataFormat = ModbusDataFormatEnum.Undefined;
                        }
                        else
                        {
                            // Going back to Undefined relocks the row the same way ShowData does.
                            if ((string) row.Cells[7].Value != "already exists")
                            {
                                row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
                            }

                            row.Cells["Import"].Value = false;
                            row.Cells["Import"].ReadOnly = true;
                            csvObject.Import = false;
                            csvObject.DataFormat = ModbusDataFormatEnum.Undefined;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                HandleError("An error occurred while changing the cell.");
            }
        }

        /// <summary>
        /// Sets the select-all box by comparing the flagged count with the row count: zero gives
        /// unchecked, all rows gives checked, and anything between gives indeterminate. For
        /// example, 3 of 5 flagged gives indeterminate. The handler is detached meanwhile, so this
        /// change does not check or clear rows.
        /// </summary>
        private void SetGeneralCheckBox()
        {
            checkBoxSelectAll.CheckStateChanged -= checkBoxSelectAll_CheckStateChanged;

            var countSelected = CountSelected();

            if (countSelected == 0)
            {
                checkBoxSelectAll.CheckState = CheckState.Unchecked;
            }
            else if (countSelected > 0 && countSelected < dgvObjects.RowCount)
            {
                checkBoxSelectAll.CheckState = CheckState.Indeterminate;
            }
            else if (countSelected == dgvObjects.RowCount)
            {
                checkBoxSelectAll.CheckState = CheckState.Checked;
            }

            checkBoxSelectAll.CheckStateChanged += checkBoxSelectAll_CheckStateChanged;
        }

        /// <summary>
        /// Checked flags every row whose type cell is not "Undefined", so untyped rows stay out.
        /// Unchecked and indeterminate both clear all rows. Each cell write also runs the cell
        /// handler.
        /// </summary>
        private void checkBoxSelectAll_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkBoxSelectAll.CheckState == CheckState.Checked) //select all
                {
                    for (var row = 0; row < dgvObjects.RowCount; row++)
                    {
                        if ((string)dgvObjects[6, row].Value != Enum.GetName(typeof(ModbusDataPointTypes), ModbusDataPointTypes.Undefined))
                        {
                            ((ImportObject)dgvObjects.Rows[row].Tag).Import = true;
                            dgvObjects[0, row].Value = true;
                        }
                    }

                }
                else if (checkBoxSelectAll.CheckState == CheckState.Unchecked)
                {
                    for (var row = 0; row < dgvObjects.RowCount; row++)
                    {
                        ((ImportObject)dgvObjects.Rows[row].Tag).Import = false;
                        dgvObjects[0, row].Value = false;
                    }
                }
                else if (checkBoxSelectAll.CheckState == CheckState.Indeterminate)
                {
                    for (var row = 0; row < dgvObjects.RowCount; row++)
                    {
                        ((ImportObject)dgvObjects.Rows[row].Tag).Import = false;
                        dgvObjects[0, row].Value = false;
                    }
                }
            }
            catch (Exception)
            {
                HandleError("An error occurred with selecting all.");
            }
        }

        /// <summary>
        /// Builds the flagged objects into a staging node host, imports it into the host in one
        /// step, then applies value templates to the imported nodes. DoEvents lets the status label
        /// repaint on the UI thread before and after the work.
        /// </summary>
        public void ImportNodes()
        {
            labelImportStatus.Text = "Importing selected nodes ...";
            Application.DoEvents();

            Predicate<ImportObject> searchPredicate = delegate (ImportObject obj)
            {
                return obj.BosNodeType == ModbusDataPointTypes.Undefined && obj.Import;
            };
            // Objects still Undefined but flagged cannot be built. When the check returns a
            // message, they are dropped from the shared list before building.
            var importStatus = CsvImport.GetErrorMessageForDevices(_modbusObjects, searchPredicate);
            if (importStatus != string.Empty)
            {
                // remove all undefined objects
                _modbusObjects.RemoveAll(searchPredicate);
            }


            // Staging host with the target's name and parent and a new Modbus instance. Nothing is
            // added to the real host until ImportNode.
            var modbusNodeHost = new NodeHost(_host.Name, _host.Parent, new RenriLia.Modbus.Modbus());
            // One slave node per slave ID. Objects with IDs 1, 1 and 2 yield "Slave 1" holding two
            // points and "Slave 2" holding one.
            var slaveAddressDictionary = new Dictionary<byte, NodeHost>();
            foreach (var scannedObject in _modbusObjects)
            {
                if (scannedObject.Import)
                {
                    var slaveAddress = scannedObject.SlaveId;
                    if (!slaveAddressDictionary.TryGetValue(slaveAddress, out var slave))
                    {
                        var slaveNode = new ModbusSlave() { SlaveAddress = slaveAddress };
                        slave = modbusNodeHost.InsertNodeObject($"Slave {slaveAddress}", slaveNode);

                        slaveAddressDictionary.Add(slaveAddress, slave);
                    }

                    var parent = slave;

                    // Each backslash-separated segment becomes a folder under the previous one,
                    // reusing a node of that name if one is already there. "Floor1\Room2" gives
                    // Slave, then Floor1, then Room2.
                    if (!string.IsNullOrEmpty(scannedObject.Path))
                    {
                        var path = scannedObject.Path.Split('\\');

                        foreach (var it in path)
                        {
                            var node = parent.GetNode(it, true);
                            if (node == null)
                            {
                                var folder = new ModbusFolder();
                                parent = parent.InsertNodeObject(it, folder);
                            }
                            else
                            {
                                parent = node;
                            }
                        }
                    }

                    // The point class is found by naming convention, "DPT" followed by the enum
                    // name in RenriLia.Modbus.DPT. If no such type exists, the point is skipped
                    // and nothing is reported.
                    var scannedObjectType = Type.GetType($"RenriLia.Modbus.DPT.DPT{scannedObject.BosNodeType}, RenriLia.Modbus");
                    if (scannedObjectType != null)
                    {
                        var savedScannedObject = (ModbusDataPoint)Reflector.CreateInstance(scannedObjectType);

                        // Modbus register addresses are 16-bit, so the address is narrowed to
                        // ushort before the remaining settings come from the import object.
                        savedScannedObject.Address = (ushort)scannedObject.Address;
                        savedScannedObject.ApplyImportSettings(scannedObject);
                        parent.InsertNodeObject(scannedObject.NodeName, savedScannedObject);
                    }

                    // The old node at the same full path in the target host is removed so the
                    // imported one takes its place. This runs whether or not a data point was
                    // created above.
                    var parentNode = _host.GetNode(scannedObject.FullPath, true);
                    parentNode?.Remove();

                }
            }

            // ImportNode returns the host node the staging tree ends up under, and the template
            // lookup below resolves full paths against it.
            var deviceNodeHost = _host.ImportNode(modbusNodeHost);

            // set converters
            foreach (var csvObject in _modbusObjects)
            {
                // Only flagged objects with a value template, whose slave was built in this run,
                // get the template set as the "Template" setting of "Value". A node missing at
                // that path is skipped.
                if (csvObject.Import && !string.IsNullOrEmpty(csvObject.ValueTemplate))
                {
                    slaveAddressDictionary.TryGetValue(csvObject.SlaveId, out var slaveHost);
                    if (slaveHost != null)
                    {
                        var objectNode = deviceNodeHost.GetNode(csvObject.FullPath, true);
                        objectNode?.SetValueSetting("Value", "Template", csvObject.ValueTemplate);
                    }
                }
            }

            deviceNodeHost.Config.RefreshTreeNode(deviceNodeHost);

            // The count is taken after undefined objects were removed, so it reflects the flagged
            // objects that remained.
            labelImportStatus.Text = @"Imported " + CountSelected() + @" devices.";
            buttonNextToValues.Enabled = true;

            Application.DoEvents();
        }

        /// <summary>
        /// Counts flagged objects across the whole list, including those hidden by the filter, so
        /// it can differ from the checked rows in view.
        /// </summary>
        public int CountSelected()
        {
            var countSelected = 0;

            for (var i = 0; i < _modbusObjects.Count; i++)
            {
                if (_modbusObjects[i].Import)
                {
                    countSelected++;
                }
            }

            return countSelected;
        }

        #region Filtering

        /// <summary>
        /// Each filter change rebuilds the rows, which resets the Import flags of the shown objects
        /// as ShowData does.
        /// </summary>
        private void FilterToolStripControl_FilterChanged(object sender, string text)
        {
            try
            {
                ShowData(text);
            }
            catch (Exception)
            {
                HandleError("An error occurred with filtering.");
            }
        }

        #endregion

        #region Button clicks

        /// <summary>
        /// Switches to the Importing tab before importing so the status label is visible while the
        /// work runs.
        /// </summary>
        private void buttonNextToImporting_Click(object sender, EventArgs e)
        {
            try
            {
                tabControl.SelectedIndex = tabControl.TabPages.IndexOf(tabPageImporting);

                ImportNodes();
            }
            catch (Exception)
            {
                HandleError("An error occurred when attempting to go to Importing page.");
            }
        }

        /// <summary>
        /// Bounds saved here are the ones ApplyFormBounds restores in the constructor. The OK
        /// result tells the caller the import finished.
        /// </summary>
        private void buttonNextToValues_Click(object sender, EventArgs e)
        {
            try
            {
                AppDataStorage.SaveFormBounds(this);

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception)
            {
                HandleError("An error occurred when attempting to show values.");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// A checkbox cell commits its value only when editing ends. Ending the edit on mouse up
        /// makes CellValueChanged fire on the click itself.
        /// </summary>
        private void dgvObjects_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex != -1)
                {
                    dgvObjects.EndEdit();
                }
            }
            catch (Exception)
            {
                HandleError("An error occurred while editing row checkbox.");
            }
        }

        /// <summary>
        /// The Import column is not sortable and is ignored. Whether Shift is held is passed as the
        /// extend flag, and the glyphs are refreshed to show the current keys.
        /// </summary>
        private void dgvObjects_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                var column = dgvObjects.Columns[e.ColumnIndex];
                if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
                {
                    return;
                }

                var extendSort = (ModifierKeys & Keys.Shift) == Keys.Shift;
                _sortState.UpdateSortState(column.Name, extendSort);
                _sortState.ApplySorting(dgvObjects);
                _sortState.UpdateSortGlyphs(dgvObjects);
            }
            catch (Exception)
            {
                HandleError("An error occurred while sorting.");
            }
        }

        #endregion

        /// <summary>
        /// Shows errors from the handlers' catch blocks in a modal box.
        /// </summary>
        private static void HandleError(string errorText)
        {
            MessageBox.Show(errorText ?? "", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Disposes the designer components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The AddRange order fixes the indices the handlers use: 0 Import, 1
        /// SlaveId, 2 Path, 3 NodeName, 4 Address, 5 StatusAddress, 6 DeviceType, 7 Status. Show
        /// Values starts disabled until ImportNodes enables it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            tabControl = new TabControlWizard();
            tabPageImport = new TabPage();
            dgvObjects = new DataGridView();
            Import = new DataGridViewCheckBoxColumn();
            Path = new DataGridViewTextBoxColumn();
            NodeName = new DataGridViewTextBoxColumn();
            SlaveId = new DataGridViewTextBoxColumn();
            Address = new DataGridViewTextBoxColumn();
            StatusAddress = new DataGridViewTextBoxColumn();
            DeviceType = new DataGridViewTextBoxColumn();
            Status = new DataGridViewTextBoxColumn();
            filterToolStripControl = new FilterToolStripControl(291);
            labelImport = new Label();
            panelImport = new Panel();
            checkBoxSelectAll = new CheckBox();
            buttonNextToImporting = new Button();
            tabPageImporting = new TabPage();
            labelDevice = new Label();
            labelImportStatus = new Label();
            panelImporting = new Panel();
            buttonNextToValues = new Button();
            tabControl.SuspendLayout();
            tabPageImport.SuspendLayout();
            panelImport.SuspendLayout();
            tabPageImporting.SuspendLayout();
            panelImporting.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabPageImport);
            tabControl.Controls.Add(tabPageImporting);
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(12, 12);
            tabControl.Margin = new Padding(4, 3, 4, 3);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(900, 560);
            tabControl.TabIndex = 0;
            // 
            // tabPageImport
            // 
            tabPageImport.BackColor = SystemColors.Control;
            tabPageImport.Controls.Add(dgvObjects);
            tabPageImport.Controls.Add(filterToolStripControl);
            tabPageImport.Controls.Add(labelImport);
            tabPageImport.Controls.Add(panelImport);
            tabPageImport.Location = new Point(4, 24);
            tabPageImport.Margin = new Padding(4, 3, 4, 3);
            tabPageImport.Name = "tabPageImport";
            tabPageImport.Size = new Size(892, 532);
            tabPageImport.TabIndex = 0;
            tabPageImport.Text = "Import";
            // 
            // dgvObjects
            // 
            dgvObjects.AllowUserToAddRows = false;
            dgvObjects.AllowUserToDeleteRows = false;
            dgvObjects.AllowUserToResizeRows = false;
            dgvObjects.BackgroundColor = Color.White;
            dgvObjects.BorderStyle = BorderStyle.None;
            dgvObjects.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            dgvObjects.ColumnHeadersHeight = 30;
            dgvObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvObjects.Columns.AddRange(new DataGridViewColumn[] { Import, SlaveId, Path, NodeName, Address, StatusAddress, DeviceType, Status });
            dgvObjects.Dock = DockStyle.Fill;
            dgvObjects.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvObjects.EnableHeadersVisualStyles = false;
            dgvObjects.Location = new Point(0, 52);
            dgvObjects.Margin = new Padding(12);
            dgvObjects.Name = "dgvObjects";
            dgvObjects.RowHeadersVisible = false;
            dgvObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dgvObjects.RowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvObjects.Size = new Size(892, 427);
            dgvObjects.TabIndex = 45;
            dgvObjects.CellMouseUp += dgvObjects_CellMouseUp;
            dgvObjects.ColumnHeaderMouseClick += dgvObjects_ColumnHeaderMouseClick;
            // 
            // Import
            // 
            Import.HeaderText = "Import";
            Import.Name = "Import";
            Import.Width = 50;
            Import.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Path
            // 
            Path.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Path.HeaderText = "Path";
            Path.Name = "Path";
            Path.ReadOnly = true;
            Path.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // NodeName
            // 
            NodeName.HeaderText = "Name";
            NodeName.Name = "NodeName";
            NodeName.ReadOnly = true;
            NodeName.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // SlaveId
            // 
            SlaveId.HeaderText = "Slave Id";
            SlaveId.Name = "SlaveId";
            SlaveId.Width = 75;
            SlaveId.SortMode = DataGridViewColumnSortMode.Programmatic;
            NodeName.ReadOnly = true;
            // 
            // Address
            // 
            Address.HeaderText = "Address";
            Address.Name = "Address";
            Address.SortMode = DataGridViewColumnSortMode.Programmatic;
            Address.Width = 75;
            Address.ReadOnly = true;
            // 
            // StatusAddress
            // 
            StatusAddress.HeaderText = "Status address";
            StatusAddress.Name = "StatusAddress";
            StatusAddress.SortMode = DataGridViewColumnSortMode.Programmatic;
            StatusAddress.Width = 110;
            StatusAddress.ReadOnly = true;
            // 
            // DeviceType
            // 
            DeviceType.HeaderText = "Type";
            DeviceType.Name = "DeviceType";
            DeviceType.Width = 100;
            DeviceType.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // Status
            // 
            Status.HeaderText = "Status";
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Width = 100;
            // 
            // labelImport
            // 
            labelImport.AutoSize = true;
            labelImport.Dock = DockStyle.Top;
            labelImport.Font = new Font("Microsoft Sans Serif", 12f);
            labelImport.Location = new Point(0, 0);
            labelImport.Margin = new Padding(4, 0, 4, 0);
            labelImport.Name = "labelImport";
            labelImport.Padding = new Padding(0, 0, 0, 6);
            labelImport.Size = new Size(55, 26);
            labelImport.TabIndex = 44;
            labelImport.Text = "Import";
            // 
            // filterToolStripControl
            // 
            filterToolStripControl.Dock = DockStyle.Top;
            filterToolStripControl.Size = new Size(892, 28);
            filterToolStripControl.Name = "filterToolStripControl";
            filterToolStripControl.FilterChanged += FilterToolStripControl_FilterChanged;
            // 
            // panelImport
            // 
            panelImport.Controls.Add(checkBoxSelectAll);
            panelImport.Controls.Add(buttonNextToImporting);
            panelImport.Dock = DockStyle.Bottom;
            panelImport.Location = new Point(0, 479);
            panelImport.Margin = new Padding(4, 3, 4, 3);
            panelImport.Name = "panelImport";
            panelImport.Size = new Size(892, 53);
            panelImport.TabIndex = 42;
            // 
            // checkBoxSelectAll
            // 
            checkBoxSelectAll.AutoSize = true;
            checkBoxSelectAll.Location = new Point(5, 15);
            checkBoxSelectAll.Margin = new Padding(4, 3, 4, 3);
            checkBoxSelectAll.Name = "checkBoxSelectAll";
            checkBoxSelectAll.Size = new Size(74, 19);
            checkBoxSelectAll.TabIndex = 3;
            checkBoxSelectAll.Text = "Select All";
            checkBoxSelectAll.UseVisualStyleBackColor = true;
            // 
            // buttonNextToImporting
            // 
            buttonNextToImporting.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNextToImporting.Location = new Point(805, 13);
            buttonNextToImporting.Margin = new Padding(4, 3, 4, 3);
            buttonNextToImporting.Name = "buttonNextToImporting";
            buttonNextToImporting.Size = new Size(88, 40);
            buttonNextToImporting.TabIndex = 2;
            buttonNextToImporting.Text = "Next";
            buttonNextToImporting.UseVisualStyleBackColor = true;
            buttonNextToImporting.Click += buttonNextToImporting_Click;
            // 
            // tabPageImporting
            // 
            tabPageImporting.BackColor = SystemColors.Control;
            tabPageImporting.Controls.Add(labelDevice);
            tabPageImporting.Controls.Add(labelImportStatus);
            tabPageImporting.Controls.Add(panelImporting);
            tabPageImporting.Location = new Point(4, 24);
            tabPageImporting.Margin = new Padding(4, 3, 4, 3);
            tabPageImporting.Name = "tabPageImporting";
            tabPageImporting.Size = new Size(892, 532);
            tabPageImporting.TabIndex = 1;
            tabPageImporting.Text = "Importing";
            // 
            // labelDevice
            // 
            labelDevice.AutoSize = true;
            labelDevice.Dock = DockStyle.Top;
            labelDevice.Font = new Font("Microsoft Sans Serif", 12f);
            labelDevice.Location = new Point(0, 0);
            labelDevice.Margin = new Padding(4, 0, 4, 0);
            labelDevice.Name = "labelDevice";
            labelDevice.Padding = new Padding(0, 0, 0, 12);
            labelDevice.Size = new Size(124, 32);
            labelDevice.TabIndex = 45;
            labelDevice.Text = "Importing status";
            // 
            // labelImportStatus
            // 
            labelImportStatus.Dock = DockStyle.Fill;
            labelImportStatus.Font = new Font("Microsoft Sans Serif", 9.75f);
            labelImportStatus.Location = new Point(0, 0);
            labelImportStatus.Margin = new Padding(4, 0, 4, 6);
            labelImportStatus.Name = "labelImportStatus";
            labelImportStatus.Size = new Size(892, 479);
            labelImportStatus.TabIndex = 47;
            labelImportStatus.Text = "# # # # # # # # # #";
            labelImportStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelImporting
            // 
            panelImporting.Controls.Add(buttonNextToValues);
            panelImporting.Dock = DockStyle.Bottom;
            panelImporting.Location = new Point(0, 479);
            panelImporting.Margin = new Padding(4, 3, 4, 3);
            panelImporting.Name = "panelImporting";
            panelImporting.Padding = new Padding(0, 6, 0, 0);
            panelImporting.Size = new Size(892, 53);
            panelImporting.TabIndex = 46;
            // 
            // buttonNextToValues
            // 
            buttonNextToValues.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNextToValues.Enabled = false;
            buttonNextToValues.Location = new Point(805, 13);
            buttonNextToValues.Margin = new Padding(4, 3, 4, 3);
            buttonNextToValues.Name = "buttonNextToValues";
            buttonNextToValues.Size = new Size(88, 40);
            buttonNextToValues.TabIndex = 1;
            buttonNextToValues.Text = "Show Values";
            buttonNextToValues.UseVisualStyleBackColor = true;
            buttonNextToValues.Click += buttonNextToValues_Click;
            // 
            // CsvImportForm
            // 
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(924, 584);
            Controls.Add(tabControl);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CsvImportForm";
            Padding = new Padding(12);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Device";
            tabControl.ResumeLayout(false);
            tabPageImport.ResumeLayout(false);
            tabPageImport.PerformLayout();
            panelImport.ResumeLayout(false);
            panelImport.PerformLayout();
            tabPageImporting.ResumeLayout(false);
            tabPageImporting.PerformLayout();
            ResumeLayout(false);
        }
    }
}
