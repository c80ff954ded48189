/*
 * Shows a dialog that lists BACnet objects read through the device's host and lets the user tick
 * the ones to import. When the form is shown, it asks the host for objects that already exist and
 * for the device's object list. If the list comes back empty, it counts the objects and reads each
 * one by index instead. Results are flattened into two lists: structured views are expanded
 * through their subordinate lists and are not shown themselves. Import fetches properties for each
 * ticked object and passes them to the host. One cancellation source is shared by loading, import
 * and closing.
 */
using BOSCommon.Extensions;
using BOSCommon.ViewModels.Objects;
using BOSConfig.Editors.Common.Config.Controls;
using RenriLia.BACnet.Common;
using System.ComponentModel;
using UICommon.Editors;
using UICommon.Extensions;
using UICommon.Themes;

namespace BOSConfig.Editors.Devices.BACnet
{
    public class BACnetImportForm : Form
    {
        /// <summary>
        /// Device whose Host receives every CallFunctionAsync request made by this form.
        /// </summary>
        private BACnetDevice mBACnetDevice;
        /// <summary>
        /// Bound to the grid and refilled by ApplyFilter, so grid row indexes match this list, not
        /// mBACnetObjects.
        /// </summary>
        private SortableList<BACnetObjectDetails> mBACnetObjectsDataGridViewList;
        /// <summary>
        /// Every accepted non-structured-view object. It is used for duplicate checks, as the
        /// filter source and for the import selection, so objects hidden by a filter keep their
        /// Import flag.
        /// </summary>
        private List<BACnetObjectDetails> mBACnetObjects;
        /// <summary>
        /// Shared by loading, import, the cancel tool button and OnClosing. Loading replaces it
        /// after a cancelled run.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;
        private IContainer components;
        private DataGridView dataGridViewBACnetObjects;
        private Panel panel1;
        private Button buttonImport;
        private Button buttonCancel;
        private Button buttonSelectAll;
        private FilterToolStripControl filterToolStripControl;
        private ToolStripProgressBar toolStripProgressBarLoading;
        private ToolStripLabel toolStripLabelLoading;
        private ToolStripButtonSvg toolStripButtonSvgCancel;
        /// <summary>
        /// Ids of structured views already expanded, so a view listed in several places, or views
        /// that list each other, are fetched only once.
        /// </summary>
        private List<int> mStructuredViewIds = [];

        /// <summary>
        /// Types accepted by PopulateBACnetObjectLists. Types numbered 128 to 1023, the range
        /// BACnet leaves for proprietary types, are accepted even though they are not listed.
        /// </summary>
        private readonly List<System.IO.BACnet.BacnetObjectTypes> mSupportedObjectTypes =
        [
            System.IO.BACnet.BacnetObjectTypes.OBJECT_ANALOG_INPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_ANALOG_VALUE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_ANALOG_OUTPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_BINARY_VALUE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_BINARY_INPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_BINARY_OUTPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_MULTI_STATE_INPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_MULTI_STATE_OUTPUT,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_BITSTRING_VALUE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_CALENDAR,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_SCHEDULE,
            System.IO.BACnet.BacnetObjectTypes.OBJECT_STRUCTURED_VIEW
        ];

        /// <summary>
        /// The lists and token are created before InitializeComponent, so handlers wired there
        /// never see null fields.
        /// </summary>
        public BACnetImportForm(BACnetDevice bacnetDevice)
        {
            mBACnetDevice = bacnetDevice;
            mBACnetObjectsDataGridViewList = new SortableList<BACnetObjectDetails>();
            mBACnetObjects = [];
            mCancellationTokenSource = new CancellationTokenSource();

            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The returned task is not awaited, so the form stays responsive. Exceptions are
            // caught inside LoadBACnetObjectsAsync itself.
            LoadBACnetObjectsAsync();
        }

        /// <summary>
        /// Gathers raw object ids from the host, filters and expands them through
        /// PopulateBACnetObjectLists, then binds the grid. Any exception ends loading with an error
        /// box, and the loading UI is left as it was.
        /// </summary>
        private async Task LoadBACnetObjectsAsync()
        {
            try
            {
                SetLoadingUI(true);

                // A reply that is not a List<BACnetObjectBase> becomes null through the as cast
                // and is then treated as an empty list.
                var existingObjectList = await mBACnetDevice.Host.CallFunctionAsync("GetExistingObjects", mCancellationTokenSource.Token) as List<BACnetObjectBase>;
                existingObjectList ??= [];

                // Get BACnet objects list
                var bacnetObjects = await mBACnetDevice.Host.CallFunctionAsync("GetBACnetObjects", mCancellationTokenSource.Token) as List<System.IO.BACnet.BacnetValue>;
                bacnetObjects ??= [];

                // Fallback for when the host returns no object list: read the count, then request
                // each object by index.
                if (bacnetObjects.Count == 0)
                {
                    toolStripLabelLoading.Text = "Getting number of objects ...";
                    // If the reply is not an int, the value is null, the loop condition i < null
                    // is false, and no objects are requested.
                    var numberOfBACnetObjects = await mBACnetDevice.Host.CallFunctionAsync("GetNumberOfObjects", mCancellationTokenSource.Token) as int?;
                    toolStripLabelLoading.Text = "Total objects: " + numberOfBACnetObjects;

                    for (int i = 0; i < numberOfBACnetObjects; i++)
                    {
                        // Dividing by count+1 keeps the bar below 100. For example, with 9 objects
                        // and i = 4, the value is 4 / 10 * 100 = 40.
                        toolStripProgressBarLoading.Value = (int)(i / (double?)(numberOfBACnetObjects + 1) * 100);
                        toolStripLabelLoading.Text = $"Getting object {i}/{numberOfBACnetObjects}";

                        // Breaking keeps the objects read so far, and those are still filtered and
                        // shown.
                        if (mCancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        // One index can return several values, and all of them are appended.
                        var bacnetObject = await mBACnetDevice.Host.CallFunctionAsync("GetObjectBasicInfo", mCancellationTokenSource.Token, new object[] { i }) as IList<System.IO.BACnet.BacnetValue>;

                        if (bacnetObject != null)
                        {
                            bacnetObjects.AddRange(bacnetObject);
                        }
                    }
                }

                // With nothing to show, the UI is unlocked and the grid is never bound, so the
                // filter handler keeps ignoring input.
                if (bacnetObjects.Count == 0)
                {
                    SetLoadingUI(false);
                    return;
                }

                await PopulateBACnetObjectLists(bacnetObjects, existingObjectList);

                // Binding happens after population, so DataBindingComplete sees the final
                // AlreadyExists flags.
                dataGridViewBACnetObjects.DataSource = mBACnetObjectsDataGridViewList;
                SetLoadingUI(false);
                // A cancelled source would make the next Import stop at once, so a fresh one is
                // created after a cancelled load.
                if (mCancellationTokenSource.IsCancellationRequested) mCancellationTokenSource = new CancellationTokenSource();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.ToString(), "Unhandled exception when loading BACnet objects.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Walks raw values and keeps only ObjectId values that are new (by type and instance) and
        /// of an accepted type. It calls GetObjectsInStructuredView for structured views, which
        /// calls back here, so nesting is handled recursively. Every other kept object goes into
        /// both lists.
        /// </summary>
        private async Task PopulateBACnetObjectLists(IList<System.IO.BACnet.BacnetValue> bacnetObjects, List<BACnetObjectBase> existingObjectList)
        {
            foreach (var bacnetObject in bacnetObjects)
            {
                var bacnetObjectId = bacnetObject.Value as System.IO.BACnet.BacnetObjectId?;

                if (bacnetObjectId == null)
                {
                    continue;
                }

                // Check if object already added to list
                if (mBACnetObjects.Exists(x => x.ObjectId.Instance == bacnetObjectId.Value.Instance && x.ObjectId.Type == bacnetObjectId.Value.Type))
                {
                    continue;
                }

                // Example: a listed type passes, and an unlisted type numbered 130 also passes
                // because it falls in 128–1023. An unlisted type below 128 is skipped.
                if (!mSupportedObjectTypes.Contains(bacnetObjectId.Value.Type)
                    && ((uint)bacnetObjectId.Value.Type < 128 || (uint)bacnetObjectId.Value.Type > 1023))
                {
                    continue;
                }

                var bacnetObjectDetails = new BACnetObjectDetails(bacnetObjectId.Value);

                if (bacnetObjectDetails.ObjectId.Type == System.IO.BACnet.BacnetObjectTypes.OBJECT_STRUCTURED_VIEW)
                {
                    // Cancellation is only checked here. Returning abandons the rest of this
                    // level's list, but objects already added are kept.
                    if (mCancellationTokenSource.IsCancellationRequested) return;

                    if (!mStructuredViewIds.Contains(bacnetObjectDetails.Id))
                    {
                        mStructuredViewIds.Add(bacnetObjectDetails.Id);
                        await GetObjectsInStructuredView(bacnetObjectDetails, existingObjectList);
                    }
                }
                else
                {
                    // Objects the host already has are still listed, but they are flagged so the
                    // grid tints them and locks them.
                    if (existingObjectList.Exists(x => x.ObjectInstance == bacnetObjectId.Value.Instance && x.ObjectType == bacnetObjectId.Value.Type))
                    {
                        bacnetObjectDetails.AlreadyExists = true;
                    }

                    mBACnetObjectsDataGridViewList.Add(bacnetObjectDetails);
                    mBACnetObjects.Add(bacnetObjectDetails);
                }
            }
        }

        /// <summary>
        /// Reads all properties of the view and stores them on its details. It then takes
        /// PROP_SUBORDINATE_LIST and feeds that property's values back into
        /// PopulateBACnetObjectLists. SingleOrDefault throws if the property appears more than
        /// once, and that exception reaches the load's catch.
        /// </summary>
        private async Task GetObjectsInStructuredView(BACnetObjectDetails structuredViewBacnetObject, List<BACnetObjectBase> existingObjectList)
        {
            toolStripLabelLoading.Text = "Getting structured view objects " + structuredViewBacnetObject.Id.ToString();

            structuredViewBacnetObject.ObjectProperties = await mBACnetDevice.Host.CallFunctionAsync("GetBACnetObjectProperties", mCancellationTokenSource.Token,
                new object[] { structuredViewBacnetObject.ObjectId.Type, structuredViewBacnetObject.ObjectId.Instance }) as List<System.IO.BACnet.BacnetPropertyValue>;

            var subordinateList = structuredViewBacnetObject.ObjectProperties?.SingleOrDefault(x => x.property.propertyIdentifier == (uint)System.IO.BACnet.BacnetPropertyIds.PROP_SUBORDINATE_LIST);

            // A view with no subordinate list, or one with no value, contributes no objects.
            if (subordinateList == null || subordinateList.Value.value == null)
            {
                return;
            }

            await PopulateBACnetObjectLists(subordinateList.Value.value, existingObjectList);
        }

        /// <summary>
        /// While loading or importing, Import and Select All are disabled and the progress items
        /// are shown. The form's Cancel button stays usable, and closing cancels the token.
        /// </summary>
        private void SetLoadingUI(bool isLoading)
        {
            buttonImport.Enabled = !isLoading;
            buttonSelectAll.Enabled = !isLoading;
            filterToolStripControl.SwitchLoadingState(isLoading);
            toolStripProgressBarLoading.Visible = isLoading;
            toolStripLabelLoading.Visible = isLoading;
            toolStripButtonSvgCancel.Visible = isLoading;
        }

        /// <summary>
        /// Runs after each rebinding, including refills by ApplyFilter. It relies on column order 0
        /// = Import, 1 = Id, 2 = Type, and on row i matching list item i.
        /// </summary>
        private void dataGridViewBACnetObjectList_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            dataGridViewBACnetObjects.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewBACnetObjects.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewBACnetObjects.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            for (int i = 0; i < mBACnetObjectsDataGridViewList.Count; i++)
            {
                if (mBACnetObjectsDataGridViewList[i].AlreadyExists)
                {
                    dataGridViewBACnetObjects.Rows[i].DefaultCellStyle.BackColor = Color.PaleVioletRed;
                    dataGridViewBACnetObjects.Rows[i].ReadOnly = true;
                }
            }

            UpdateSelectAllButton();
        }

        /// <summary>
        /// Commits checkbox edits at once, so CellValueChanged fires on the click instead of when
        /// the cell loses focus, and the Select All caption stays current.
        /// </summary>
        private void dataGridViewBACnetObjects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridViewBACnetObjects.IsCurrentCellDirty)
            {
                dataGridViewBACnetObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dataGridViewBACnetObjects_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateSelectAllButton();
        }

        /// <summary>
        /// Right-click flips the Import checkbox of every selected row except rows that already
        /// exist. Negating a null bool? stays null.
        /// </summary>
        private void dataGridViewBACnetObjects_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                for (int i = 0; i < dataGridViewBACnetObjects.SelectedRows.Count; i++)
                {
                    if (!mBACnetObjectsDataGridViewList[dataGridViewBACnetObjects.SelectedRows[i].Index].AlreadyExists)
                    {
                        var value = dataGridViewBACnetObjects.SelectedRows[i].Cells[0].Value as bool?;
                        dataGridViewBACnetObjects.SelectedRows[i].Cells[0].Value = !value;
                    }
                }
            }
        }

        /// <summary>
        /// If every importable visible row is ticked, all of them are cleared; otherwise all of
        /// them are ticked. Only rows that pass the current filter are changed.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            bool newSelectionState = !AllVisibleObjectsSelected();

            foreach (var bacnetObjectDetails in mBACnetObjectsDataGridViewList.Where(x => !x.AlreadyExists))
            {
                bacnetObjectDetails.Import = newSelectionState;
            }

            // Items were changed directly rather than through the grid, so the grid is redrawn to
            // show the new checkbox values.
            dataGridViewBACnetObjects.Invalidate();
            UpdateSelectAllButton();
        }

        private void UpdateSelectAllButton()
        {
            bool allSelected = AllVisibleObjectsSelected();
            buttonSelectAll.Text = allSelected ? "Deselect All" : "Select All";
        }

        /// <summary>
        /// Returns false when no row is importable, so the button then reads "Select All". Example:
        /// rows {existing, ticked} give true, and adding an unticked new row gives false.
        /// </summary>
        private bool AllVisibleObjectsSelected()
        {
            if (mBACnetObjectsDataGridViewList.Any(x => !x.AlreadyExists))
            {
                return mBACnetObjectsDataGridViewList.All(x => x.AlreadyExists || x.Import);
            }

            return false;
        }

        /// <summary>
        /// Header texts, lowercased and with spaces removed, become the column names given to
        /// SearchFilter. Its column filters are then read by position 0, 1 and 2 (Import, Id,
        /// Type), and each term for a column must appear in that field. Filters with an empty
        /// column name are joined with spaces into one substring, which must appear in at least one
        /// field. When that string is empty, Contains("") matches every object.
        /// </summary>
        private void ApplyFilter(string searchString)
        {
            var columnNames = new List<string>();

            foreach (DataGridViewColumn column in dataGridViewBACnetObjects.Columns)
            {
                if (!string.IsNullOrEmpty(column.HeaderText))
                {
                    columnNames.Add(column.HeaderText.Replace(" ", "").ToLower());
                }
            }

            var searchFilter = new BOSCommon.Log.Filters.SearchFilter();
            searchFilter.SetSearchCriteria(searchString, columnNames);
            var importSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == columnNames[0]).Select(x => x.ColumnValue).ToList();
            var idSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == columnNames[1]).Select(x => x.ColumnValue).ToList();
            var typeSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == columnNames[2]).Select(x => x.ColumnValue).ToList();
            var emptySearchQuery = string.Join(" ", searchFilter.ColumnFilters.Where(x => x.ColumnName == string.Empty).Select(x => x.ColumnValue));

            // Import compares against the lowercased text "true" or "false", so a column term of
            // "tr" keeps only ticked objects.
            var filteredBACnetObjects = mBACnetObjects
               .Where(x => importSearchQueryList.All(searchQuery => (x.Import.ToString() ?? "").ToLower().Contains(searchQuery)))
               .Where(x => idSearchQueryList.All(searchQuery => (x.Id.ToString() ?? "").ToLower().Contains(searchQuery)))
               .Where(x => typeSearchQueryList.All(searchQuery => (x.Type ?? "").ToLower().Contains(searchQuery)))
               .Where(x => (x.Import.ToString() ?? "").ToLower().Contains(emptySearchQuery) ||
                           (x.Id.ToString() ?? "").ToLower().Contains(emptySearchQuery) ||
                           (x.Type ?? "").ToLower().Contains(emptySearchQuery))
              .ToList();

            // The bound list is refilled in place, so the grid keeps the same DataSource object.
            mBACnetObjectsDataGridViewList.Clear();

            foreach (var bacnetObject in filteredBACnetObjects)
            {
                mBACnetObjectsDataGridViewList.Add(bacnetObject);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Imports every ticked object in mBACnetObjects, including ones hidden by the filter. For
        /// each one it fetches all properties in turn, then sends the whole list to the host's
        /// AddBACnetObjects.
        /// </summary>
        private async void buttonImport_Click(object sender, EventArgs e)
        {
            var selectedObjectsForImport = mBACnetObjects.Where(x => x.Import).ToList();

            if (selectedObjectsForImport.Count == 0)
            {
                MessageBox.Show("Select some objects to import.");
                return;
            }

            SetLoadingUI(true);

            try
            {
                for (int i = 0; i < selectedObjectsForImport.Count; i++)
                {
                    // Example with 3 selected objects: the bar shows 0, 25 and 50 as i goes from 0
                    // to 2.
                    toolStripProgressBarLoading.Value = (int)((double)i / (double)(selectedObjectsForImport.Count + 1) * 100);
                    toolStripLabelLoading.Text = $"Getting object details {i}/{selectedObjectsForImport.Count}";

                    // Cancelling stops before the next property request, and nothing is sent to
                    // AddBACnetObjects.
                    if (mCancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    selectedObjectsForImport[i].ObjectProperties = await mBACnetDevice.Host.CallFunctionAsync("GetBACnetObjectProperties", mCancellationTokenSource.Token,
                        new object[] { selectedObjectsForImport[i].ObjectId.Type, selectedObjectsForImport[i].ObjectId.Instance }) as List<System.IO.BACnet.BacnetPropertyValue>;
                }

                toolStripLabelLoading.Text = "Adding objects in BOS ...";
                await mBACnetDevice.Host.CallFunctionAsync("AddBACnetObjects", mCancellationTokenSource.Token, new object[] { selectedObjectsForImport });

                // The form closes only after the host call completes. On an exception, the message
                // is shown and the form stays open.
                Close();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.ToString(), "Unhandled exception when importing BACnet objects.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling first lets pending host calls that observe the token stop when the dialog
            // closes.
            mCancellationTokenSource.Cancel();
            base.OnClosing(e);
        }

        private void toolStripButtonSvgCancel_Click(object sender, EventArgs e)
        {
            mCancellationTokenSource.Cancel();
        }

        private void FilterToolStripControl_FilterChanged(object? sender, string filterText)
        {
            // The grid has no columns until it is bound after loading, so filter text typed
            // earlier is ignored.
            if (dataGridViewBACnetObjects.Columns.Count == 0)
            {
                return;
            }

            ApplyFilter(filterText);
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
        /// Builds the layout. The progress bar, loading label and cancel button are hosted in the
        /// filter control's tool strip, and CancelButton makes Escape trigger buttonCancel.
        /// </summary>
        private void InitializeComponent()
        {
            dataGridViewBACnetObjects = new DataGridView();
            panel1 = new Panel();
            buttonCancel = new Button();
            buttonImport = new Button();
            buttonSelectAll = new Button();
            filterToolStripControl = new FilterToolStripControl(250);
            toolStripProgressBarLoading = new ToolStripProgressBar();
            toolStripLabelLoading = new ToolStripLabel();
            toolStripButtonSvgCancel = new ToolStripButtonSvg();
            ((ISupportInitialize)dataGridViewBACnetObjects).BeginInit();
            panel1.SuspendLayout();
            filterToolStripControl.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridViewBACnetObjects
            // 
            dataGridViewBACnetObjects.AllowUserToAddRows = false;
            dataGridViewBACnetObjects.AllowUserToDeleteRows = false;
            dataGridViewBACnetObjects.AllowUserToResizeRows = false;
            dataGridViewBACnetObjects.BackgroundColor = Color.White;
            dataGridViewBACnetObjects.BorderStyle = BorderStyle.None;
            dataGridViewBACnetObjects.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            dataGridViewBACnetObjects.ColumnHeadersHeight = 28;
            dataGridViewBACnetObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewBACnetObjects.Dock = DockStyle.Fill;
            dataGridViewBACnetObjects.EnableHeadersVisualStyles = false;
            dataGridViewBACnetObjects.Location = new Point(10, 43);
            dataGridViewBACnetObjects.Name = "dataGridViewBACnetObjects";
            dataGridViewBACnetObjects.RowHeadersVisible = false;
            dataGridViewBACnetObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewBACnetObjects.RowTemplate.Height = 25;
            dataGridViewBACnetObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewBACnetObjects.Size = new Size(684, 431);
            dataGridViewBACnetObjects.TabIndex = 0;
            dataGridViewBACnetObjects.DataBindingComplete += dataGridViewBACnetObjectList_DataBindingComplete;
            dataGridViewBACnetObjects.MouseClick += dataGridViewBACnetObjects_MouseClick;
            dataGridViewBACnetObjects.CellValueChanged += dataGridViewBACnetObjects_CellValueChanged;
            dataGridViewBACnetObjects.CurrentCellDirtyStateChanged += dataGridViewBACnetObjects_CurrentCellDirtyStateChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonImport);
            panel1.Controls.Add(buttonSelectAll);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(10, 474);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(0, 5, 0, 0);
            panel1.Size = new Size(684, 40);
            panel1.TabIndex = 2;
            // 
            // buttonCancel
            // 
            buttonCancel.Dock = DockStyle.Right;
            buttonCancel.Location = new Point(534, 5);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 35);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonImport
            // 
            buttonImport.Dock = DockStyle.Right;
            buttonImport.Location = new Point(609, 5);
            buttonImport.Name = "buttonImport";
            buttonImport.Size = new Size(75, 35);
            buttonImport.TabIndex = 0;
            buttonImport.Text = "Import";
            buttonImport.UseVisualStyleBackColor = true;
            buttonImport.Click += buttonImport_Click;
            // 
            // buttonSelectAll
            // 
            buttonSelectAll.Dock = DockStyle.Left;
            buttonSelectAll.Location = new Point(0, 5);
            buttonSelectAll.Name = "buttonSelectAll";
            buttonSelectAll.Size = new Size(90, 35);
            buttonSelectAll.TabIndex = 1;
            buttonSelectAll.Text = "Select All";
            buttonSelectAll.UseVisualStyleBackColor = true;
            buttonSelectAll.Click += buttonSelectAll_Click;
            // 
            // filterToolStripControl
            // 
            filterToolStripControl.ToolStrip.Items.Add(toolStripProgressBarLoading);
            filterToolStripControl.ToolStrip.Items.Add(toolStripLabelLoading);
            filterToolStripControl.ToolStrip.Items.Add(toolStripButtonSvgCancel);
            filterToolStripControl.Dock = DockStyle.Top;
            filterToolStripControl.Size = new Size(684, 33);
            filterToolStripControl.Location = new Point(10, 10);
            filterToolStripControl.Padding = new Padding(0, 0, 0, 5);
            filterToolStripControl.FilterChanged += FilterToolStripControl_FilterChanged;
            // 
            // toolStripProgressBarLoading
            // 
            toolStripProgressBarLoading.Margin = new Padding(1, 2, 1, 2);
            toolStripProgressBarLoading.Name = "toolStripProgressBarLoading";
            toolStripProgressBarLoading.Size = new Size(100, 21);
            toolStripProgressBarLoading.Value = 99;
            // 
            // toolStripLabelLoading
            // 
            toolStripLabelLoading.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            toolStripLabelLoading.Margin = new Padding(0, 1, 0, 2);
            toolStripLabelLoading.Name = "toolStripLabelLoading";
            toolStripLabelLoading.Size = new Size(109, 22);
            toolStripLabelLoading.Text = "Getting objects ...";
            // 
            // toolStripButtonSvgCancel
            // 
            toolStripButtonSvgCancel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonSvgCancel.ImageSvg = "Delete";
            toolStripButtonSvgCancel.ImageTransparentColor = Color.Magenta;
            toolStripButtonSvgCancel.Margin = new Padding(0, 1, 0, 2);
            toolStripButtonSvgCancel.Name = "toolStripButtonSvgCancel";
            toolStripButtonSvgCancel.Size = new Size(23, 22);
            toolStripButtonSvgCancel.Text = "Cancel Loading";
            toolStripButtonSvgCancel.Click += toolStripButtonSvgCancel_Click;
            // 
            // BACnetImportForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(704, 524);
            Controls.Add(dataGridViewBACnetObjects);
            Controls.Add(filterToolStripControl);
            Controls.Add(panel1);
            Name = "BACnetImportForm";
            Padding = new Padding(10);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import BACnet Objects";
            ((ISupportInitialize)dataGridViewBACnetObjects).EndInit();
            panel1.ResumeLayout(false);
            filterToolStripControl.ResumeLayout(false);
            filterToolStripControl.PerformLayout();
            ResumeLayout(false);
        }
    }
}
