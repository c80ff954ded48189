/*
 * Shows a list of group-address import objects in a grid, lets the user choose which to import and
 * edit their status address, data point type and value template, and then builds a node tree from
 * the chosen objects and imports it into the host. The constructor fills the grid through
 * ShowData, and each row keeps its ImportObject in Tag. User edits reach the objects through
 * dgvObjects_CellValueChanged, and bulk updates detach that handler while they write cells. An
 * optional AI run, driven by KnxAiMatchController, fills in status addresses and templates and can
 * be undone from a snapshot. "Next" runs ImportNodes, and "Show Values" closes the form with
 * DialogResult.OK.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Validators.EIB;
using BOSCommon.Log.Filters;
using RenriLia.EIB;
using RenriLia.EIB.Common;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RenriLia.EIB.Config.Import;
using RenriLia.EIB.Driver.Common;
using BOSCommon.Object.Namespace;
using BOSCommon.Dtos;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>
    /// Each row's cells are added in the order Import, Path, Address, Status Address, Type,
    /// Template, Status. This must match the column order set in InitializeComponent, because every
    /// cell lookup goes through a column field's Index.
    /// </summary>
    public class ETSImportForm : Form
    {
        #region Imports

        /// <summary>
        /// Win32 SendMessage, used only by ComboColumn_DropDown to widen a combo box's drop-down
        /// list past the width of the cell.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Combo-box message that sets the minimum pixel width of the drop-down list; the width is
        /// passed in wParam.
        /// </summary>
        private const int CB_SETDROPPEDWIDTH = 0x160;

        #endregion

        #region Attributes

        /// <summary>
        /// Host tree that is queried for existing nodes by path, passed to the status-address
        /// validator and template lists, and that receives the imported tree.
        /// </summary>
        private readonly NodeHost mHost;
        /// <summary>
        /// The caller's list, not a copy: the dialog edits these instances in place, and
        /// ImportNodes may remove entries from it. When it is null, the constructor skips loading
        /// and the AI controller stays unset.
        /// </summary>
        private readonly List<ImportObject> mEIBObjects;

        // AI matching cancellation (separate from AppCancellationTokenSource)
        private CancellationTokenSource? _aiCancellationTokenSource;

        // Light-blue tint for AI-suggested cells.
        private static readonly Color _aiSuggestionBackColor = Color.FromArgb(173, 216, 230);

        // Cool-grey row for auto-suggested status addresses.
        private static readonly Color _statusAddressBackColor = Color.FromArgb(220, 230, 240);

        // Display token written to ImportObject.StatusText and the grid's Status column for auto-suggested
        // status addresses.
        private const string StatusAddressText = "status addr";

        // Help text shown by the AI Matching info popup.
        private const string AiMatchingHelpText =
            "AI Matching automatically suggests KNX status addresses and value templates for the " +
            "devices you want to import.\n\n" +
            "How it works:\n" +
            "  -  Only devices marked for import are sent to the AI service.\n" +
            "  -  The AI analyzes each device's name, path, group address, and data point type.\n" +
            "  -  Where a suitable status address is found, it is filled in automatically and highlighted in light blue.\n" +
            "  -  Identified status devices are automatically unchecked for import and labeled 'status addr'.\n" +
            "  -  Where a suitable value template is found, it is selected in the Template column and highlighted in light blue.\n\n" +
            "Suggestions should be checked, as AI can make mistakes.\n" +
            "Use 'Undo' to revert all suggestions (status addresses and templates) back to their original values.";

        // AI controller — built once in the constructor, drives the transactional AI matching flow.
        private KnxAiMatchController? _aiController;

        #endregion

        #region Properties

        /// <summary>
        /// The grid selects by cell, so a row shows up once for each selected cell; Distinct
        /// collapses those repeats after ordering, giving top-to-bottom rows. Example: two cells
        /// selected in row 3 and one in row 1 give [row 1, row 3].
        /// </summary>
        public List<DataGridViewRow> SelectedRows
        {
            get { return dgvObjects.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow).OrderBy(x => x.Index).Distinct().ToList(); }
        }

        /// <summary>
        /// Maps the selected rows to their Tag objects in grid order; the context menu uses this to
        /// decide which items to offer.
        /// </summary>
        public List<ImportObject> SelectedObjects
        {
            get { return SelectedRows.OrderBy(x => x.Index).Select(row => (ImportObject)row.Tag).Distinct().ToList(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sort descriptors, each a column name and a direction. SortDefault and header clicks
        /// share them, and the ApplySorting and UpdateSortGlyphs extensions turn them into row
        /// order and header arrows.
        /// </summary>
        private readonly List<SortDescriptor> _sortState = [];

        /// <summary>
        /// InitializeComponent must run first, because every later line uses the designer controls.
        /// CellValueChanged and CurrentCellDirtyStateChanged are hooked only after ShowData and
        /// SortDefault, so filling and sorting the rows never runs the edit logic that writes back
        /// to the objects.
        /// </summary>
        public ETSImportForm(NodeHost nodehost, List<ImportObject> objects)
        {
            mHost = nodehost;
            mEIBObjects = objects;

            InitializeComponent();
            dgvObjects.AutoGenerateColumns = false;
            // Every grid data error is cancelled in dgvObjects_DataError, so a cell value that is
            // missing from its combo list does not bring up the grid's default error dialog.
            dgvObjects.DataError += dgvObjects_DataError;

            // Restores the saved window bounds. The close and "Show Values" handlers store them
            // again through SaveFormBounds.
            AppDataStorage.ApplyFormBounds(this);

            if (mEIBObjects != null)
            {
                // The controller gets the same object list and a delegate that sends the match
                // request with the run's cancellation token to the ASP client.
                _aiController = new KnxAiMatchController(
                    mEIBObjects,
                    (req, tok) => ConfigPanel.AspClient.MatchKnxStatusAddressesAsync(req, tok));

                ShowData();
                SortDefault();
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
                dgvObjects.CurrentCellDirtyStateChanged += dgvObjects_CurrentCellDirtyStateChanged;
                // This first call also hooks checkBox1's CheckStateChanged, which
                // InitializeComponent leaves unwired. Without objects, Select All never reacts.
                SetGeneralCheckBox();
            }
        }

        /// <summary>
        /// Shared error dialog used by every handler's catch. The caption reads "&lt;context&gt;
        /// failed:" followed by the exception message.
        /// </summary>
        private static void ShowError(Exception ex, string context = "Operation")
        {
            MessageBox.Show(context + " failed:\n" + ex.Message, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Locks or unlocks the whole grid, its context menu, the filter bar, Select All and Next
        /// while an AI run is in progress.
        /// </summary>
        private void SetGridEditingAllowed(bool allowed)
        {
            dgvObjects.ReadOnly = !allowed;
            // Lifting the grid-wide ReadOnly is followed by re-applying the per-cell locks, so the
            // fixed columns and undefined-type checkboxes stay locked after a run.
            if (allowed)
                RestoreCellEditRestrictions();
            dgvObjects.ContextMenuStrip = allowed ? contextMenuStripType : null;
            filterToolStripControl.SwitchLoadingState(!allowed);
            checkBox1.Enabled = allowed;
            buttonNextToImporting.Enabled = allowed;
        }

        /// <summary>
        /// Recomputes per-cell read-only state from what the cells show, not from the objects.
        /// Path, address and status are always locked. Import is locked when the type cell shows
        /// the Undefined name. The type cell is locked only when it is a text cell, so combo type
        /// cells stay editable.
        /// </summary>
        private void RestoreCellEditRestrictions()
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                var deviceType = row.Cells[EIBDeviceType.Index].Value?.ToString();
                row.Cells[Import.Index].ReadOnly = deviceType == Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined);
                row.Cells[DeviceName.Index].ReadOnly = true;
                row.Cells[EIBAddress.Index].ReadOnly = true;
                row.Cells[Status.Index].ReadOnly = true;

                if (row.Cells[EIBDeviceType.Index] is DataGridViewTextBoxCell)
                    row.Cells[EIBDeviceType.Index].ReadOnly = true;
            }
        }

        /// <summary>
        /// Async void click handler for a full AI run. It creates a token, shows the progress UI,
        /// locks the grid, snapshots the current state, awaits the controller, and applies results
        /// only when the result allows it. The finally block always restores the UI, and the error
        /// dialog comes last so it opens over a usable form.
        /// </summary>
        private async void BtnAiAssistant_ClickAsync(object? sender, EventArgs e)
        {
            // No controller exists when the form was built without objects, so the click does
            // nothing.
            if (_aiController == null) return;

            // A fresh token source for each run. The Stop button cancels it through the field.
            _aiCancellationTokenSource = new CancellationTokenSource();

            toolStripButtonAiSuggest.Visible = false;
            toolStripButtonAiUndo.Visible    = false;
            toolStripLabelAiStatus.Text      = "Matching (Can take up to few minutes) ...";
            toolStripLabelAiStatus.ForeColor = SystemColors.ControlText;
            toolStripLabelAiStatus.Visible   = true;
            toolStripProgressBarAi.Visible = true;
            toolStripButtonAiCancel.Visible = true;
            toolStripButtonAiCancel.Enabled = true;

            SetGridEditingAllowed(false);
            // The snapshot is taken before RunAsync so that Undo returns to the state just before
            // this run, including any manual edits made before it.
            _aiController.TakeSnapshot();

            KnxAiMatchResult? result = null;
            try
            {
                result = await _aiController.RunAsync(_aiCancellationTokenSource.Token);

                // CanApply is checked before the null-forgiving dereferences below; when it is
                // true, both suggestion dictionaries are expected to be set.
                if (result.CanApply)
                {
                    try
                    {
                        ApplySuggestionsToGrid(result.Suggestions!, result.StatusSuggestions!);
                        // Applying suggestions unchecks status-address rows, so the Select All
                        // state is recomputed afterwards.
                        SetGeneralCheckBox();
                    }
                    catch (Exception ex)
                    {
                        ShowError(ex, "Apply AI suggestions");
                    }
                }
            }
            finally
            {
                // Disposed and set to null so a late Stop click reaches a null field, and its
                // ?.Cancel does nothing.
                _aiCancellationTokenSource.Dispose();
                _aiCancellationTokenSource = null;
                // Safety net: always restore UI chrome even if an exception aborted the flow early.
                try
                {
                    SetGridEditingAllowed(true);
                    toolStripProgressBarAi.Visible = false;
                    toolStripButtonAiCancel.Visible = false;
                    // A null result, from an exception thrown before RunAsync returned, takes the
                    // non-success path and shows the AI Matching button again.
                    UpdateAiStatusUi(result);
                }
                catch (Exception uiEx)
                {
                    ShowError(uiEx, "Restore UI after AI Matching");
                }
            }

            // Runs after the finally block, so the grid is editable again before the modal error
            // dialog opens.
            if (result?.Error != null)
                ShowError(result.Error, "AI Matching");
        }

        /// <summary>
        /// Applies AI device-to-status suggestions and AI status-address suggestions to the grid and
        /// updates the corresponding <see cref="ImportObject"/> instances.
        /// Device rows get a highlighted status address.
        /// Status-address rows (StatusText == "status addr") get Import=false and a status suggestion on their row.
        /// </summary>
        private void ApplySuggestionsToGrid(
            IReadOnlyDictionary<string, KnxImportSuggestionDto> lookup,
            IReadOnlyDictionary<string, KnxImportSuggestionDto> statusLookup)
        {
            // A null status dictionary is treated as empty, so only device suggestions are
            // applied.
            statusLookup ??= new Dictionary<string, KnxImportSuggestionDto>();
            // Detached while cells are written here. Otherwise the edit handler would treat each
            // write as a user edit: it would clear the AI flags and tint and re-check Import after
            // a status-address change.
            dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;

            // Build fast lookup maps
            var rowByObject = new Dictionary<ImportObject, DataGridViewRow>();
            // Only objects shown under the current filter have a row. Objects that are filtered
            // out get their fields updated without a row, and ShowData later draws them from those
            // fields.
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                if (row.Tag is ImportObject objForRow)
                    rowByObject[objForRow] = row;
            }

            // Address-to-object map used to find the object behind a suggested status address.
            // TryAdd keeps the first object for a repeated address, and empty addresses are
            // skipped.
            var objectByEibAddress = new Dictionary<string, ImportObject>();
            foreach (var obj in mEIBObjects)
            {
                if (!string.IsNullOrEmpty(obj.EIBAddress))
                    objectByEibAddress.TryAdd(obj.EIBAddress, obj);
            }

            try
            {
                // Status suggestions win: an object listed in both dictionaries is only marked as
                // a status address, and its device suggestion is ignored.
                foreach (var impObj in mEIBObjects)
                {
                    // row stays null when the object is filtered out of the grid. Every helper
                    // below checks for that.
                    rowByObject.TryGetValue(impObj, out var row);

                    // --- Status-address object: mark it and apply its suggested template ---
                    if (statusLookup.TryGetValue(impObj.EIBAddress, out var statusSuggestion))
                    {
                        MarkAsStatusAddress(impObj, row);
                        ApplyTemplateSuggestion(row, impObj, statusSuggestion.Template);
                        continue;
                    }

                    // --- Device object ---
                    if (!lookup.TryGetValue(impObj.EIBAddress, out var suggestion))
                        continue;

                    // A blank status address skips the pairing, but the template suggestion at the
                    // end of the loop still applies.
                    if (!string.IsNullOrWhiteSpace(suggestion.StatusAddress))
                    {
                        // The object is updated even without a row, and AiStatusAddress makes
                        // ShowData tint the cell when the row is rebuilt.
                        impObj.EIBStatusAddress = suggestion.StatusAddress;
                        impObj.AiStatusAddress = true;
                        if (row != null)
                        {
                            row.Cells[EIBStatusAddress.Index].Value = suggestion.StatusAddress;
                            row.Cells[EIBStatusAddress.Index].Style.BackColor = _aiSuggestionBackColor;
                        }

                        // When the suggested status address is itself an object in the import,
                        // that object is marked too. Example: device 1/2/3 paired with 1/2/4
                        // leaves the 1/2/4 object unchecked and labelled "status addr".
                        if (objectByEibAddress.TryGetValue(suggestion.StatusAddress, out var statObj))
                        {
                            rowByObject.TryGetValue(statObj, out var statRow);
                            MarkAsStatusAddress(statObj, statRow);
                        }
                    }

                    // Reached for device objects only, with or without a status address.
                    ApplyTemplateSuggestion(row, impObj, suggestion.Template);
                }
            }
            finally
            {
                // Re-attached in finally so an exception thrown while applying does not leave the
                // grid disconnected from its objects.
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
            }
        }

        /// <summary>
        /// Marks an ImportObject as a status address: clears its Import flag, sets the display token,
        /// applies the cool-grey highlight, and unchecks its grid checkbox (when row exists).
        /// </summary>
        private void MarkAsStatusAddress(ImportObject statusObj, DataGridViewRow? statusRow)
        {
            // The object flags are set even when the object has no row. ShowData checks
            // IsStatusAddress together with the display token, so the marking survives a filter
            // change.
            statusObj.Import = false;
            statusObj.IsStatusAddress = true;
            statusObj.StatusText = StatusAddressText;
            if (statusRow == null) return;
            ApplyStatusAddressAppearance(statusObj, statusRow);
        }

        /// <summary>
        /// Applies a suggested template (if any and valid) to a grid row and its ImportObject.
        /// No-op when the template is empty or not in the device's full list.
        /// </summary>
        private void ApplyTemplateSuggestion(DataGridViewRow? row, ImportObject impObj, string? template)
        {
            // An empty or whitespace template leaves both the object and the cell unchanged.
            if (string.IsNullOrWhiteSpace(template))
                return;

            // Cached list for the object's current type. An unknown type yields an empty list,
            // which rejects every template.
            var templateList = GetTemplateListForType(impObj.EIBDeviceType);
            // Only names in the type's list are taken. A combo cell whose value is not in its
            // DataSource would raise a grid data error.
            if (!templateList.Contains(template))
                return;

            impObj.SuggestedTemplate = template;
            impObj.AiTemplate = true;

            // Only combo cells take the value and the tint. A null row or a non-combo cell leaves
            // just the object updated.
            if (row?.Cells[Template.Index] is DataGridViewComboBoxCell templateCell)
            {
                templateCell.Value = template;
                templateCell.Style.BackColor = _aiSuggestionBackColor;
            }
        }

        /// <summary>
        /// Displays the literal status display token with the cool-grey highlight and
        /// unchecks the row's Import checkbox.
        /// </summary>
        private void ApplyStatusAddressAppearance(ImportObject statusObj, DataGridViewRow statusRow)
        {
            // Set again here because the Import-unchecked path of the edit handler calls this
            // after StatusText may have been changed to "NEW" or "overwrite".
            statusObj.StatusText = StatusAddressText;
            statusRow.Cells[Import.Index].Value = false;
            statusRow.Cells[Status.Index].Value = statusObj.StatusText;
            statusRow.Cells[Status.Index].Style.BackColor = _statusAddressBackColor;
        }

        /// <summary>
        /// Restores all grid cells and ImportObject instances from a pre-captured snapshot.
        /// </summary>
        private void RevertCellsFromSnapshot(IReadOnlyList<KnxAiMatchController.SnapshotEntry> snapshot)
        {
            // Snapshot entries are keyed by object instance, so rows are matched to entries by
            // their Tag and not by position.
            var snapByObj = snapshot.ToDictionary(s => s.Obj);
            dgvObjects.CellValueChanged -= dgvObjects_CellValueChanged;
            try
            {
                foreach (DataGridViewRow row in dgvObjects.Rows)
                {
                    // Rows with no Tag object, or whose object has no snapshot entry, are left as
                    // they are.
                    if (row.Tag is not ImportObject importObj || !snapByObj.TryGetValue(importObj, out var snap))
                        continue;

                    // Only grid cells are written here. With the edit handler detached, these
                    // writes do not reach the ImportObject through the handler.
                    row.Cells[EIBStatusAddress.Index].Value = snap.StatusAddress;
                    row.Cells[Import.Index].Value = snap.Import;
                    // A null status text is shown as "NEW", the same default ShowData starts each
                    // row with.
                    row.Cells[Status.Index].Value = snap.StatusText ?? "NEW";
                    // Combo cells get an empty string in place of null; other cells get the
                    // snapshot value as it is.
                    if (row.Cells[Template.Index] is DataGridViewComboBoxCell templateCell)
                        templateCell.Value = snap.Template ?? "";
                    else
                        row.Cells[Template.Index].Value = snap.Template;
                    // Clears every cell-level tint, both the AI blue and the status grey. The
                    // undefined-type tint sits on the row's DefaultCellStyle and is not affected.
                    foreach (DataGridViewCell cell in row.Cells)
                        cell.Style.BackColor = Color.Empty;
                }
            }
            finally
            {
                dgvObjects.CellValueChanged += dgvObjects_CellValueChanged;
            }
        }

        /// <summary>
        /// Adjusts the Ai/Status toolbar chrome after a match run completes.
        /// </summary>
        private void UpdateAiStatusUi(KnxAiMatchResult? result)
        {
            // Success hides the AI Matching button in favour of Undo and reports the counts.
            // Example: PairedCount 12 and TemplatedCount 5 give "Matched 12 devices with statuses.
            // Set 5 templates."
            if (result is { Outcome: AiMatchOutcome.Success })
            {
                toolStripButtonAiSuggest.Visible = false;
                toolStripButtonAiUndo.Visible = true;
                toolStripLabelAiStatus.Text = $"Matched {result.PairedCount} devices with statuses. Set {result.TemplatedCount} templates.";
                toolStripLabelAiStatus.ForeColor = SystemColors.ControlText;
                toolStripLabelAiStatus.Visible = true;
                return;
            }

            // Every other result, null included, shows AI Matching again and hides Undo, because
            // there is nothing to revert.
            toolStripButtonAiSuggest.Visible = true;
            toolStripButtonAiSuggest.Text = "AI Matching";
            toolStripButtonAiUndo.Visible = false;

            // Error shows a red label and Empty a neutral one. Any other outcome, and a null
            // result, hides the label.
            switch (result?.Outcome)
            {
                case AiMatchOutcome.Error:
                    toolStripLabelAiStatus.Text = "Error";
                    toolStripLabelAiStatus.ForeColor = Color.FromArgb(200, 30, 30);
                    toolStripLabelAiStatus.Visible = true;
                    break;
                case AiMatchOutcome.Empty:
                    toolStripLabelAiStatus.Text = "No suggestions returned.";
                    toolStripLabelAiStatus.ForeColor = SystemColors.ControlText;
                    toolStripLabelAiStatus.Visible = true;
                    break;
                default:
                    toolStripLabelAiStatus.Visible = false;
                    break;
            }
        }

        private void toolStripButtonAiUndo_Click(object sender, EventArgs e)
        {
            try
            {
                // Undo returns the snapshot to restore, or null when there is nothing to revert.
                // In that case the toolbar is left untouched.
                var snapshot = _aiController?.Undo();
                if (snapshot == null) return;

                RevertCellsFromSnapshot(snapshot);
                // Reverting may re-check rows that the run had unchecked, so the Select All state
                // is recomputed.
                SetGeneralCheckBox();

                toolStripButtonAiSuggest.Text = "AI Matching";
                toolStripButtonAiSuggest.Visible = true;
                toolStripButtonAiUndo.Visible = false;
                toolStripLabelAiStatus.Visible = false;
            }
            catch (Exception ex) { ShowError(ex, "Undo AI Matching"); }
        }

        private void toolStripButtonAiInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // Owned by this form so the help box stays on top of it.
                MessageBox.Show(
                    this,
                    AiMatchingHelpText,
                    "AI Matching Help",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex) { ShowError(ex, "AI Matching Help"); }
        }

        /// <summary>
        /// Sets default sorting on the grid
        /// </summary>
        private void SortDefault()
        {
            // Called once from the constructor: the state is reset to a single ascending sort on
            // the EIBAddress column.
            _sortState.Clear();
            _sortState.Add(new SortDescriptor("EIBAddress", ListSortDirection.Ascending));
            _sortState.ApplySorting(dgvObjects);
            _sortState.UpdateSortGlyphs(dgvObjects);
        }

        /// <summary>
        /// Returns the flat template name list for the given KNX DPT type.
        /// Results are cached for the lifetime of the form instance.
        /// </summary>
        private readonly Dictionary<string, List<string>> _templateListCache = new();

        /// <summary>
        /// Returns the template names for a data point type, found by reflection and cached by the
        /// enum name. Empty results are cached too. The returned list is shared by later calls, so
        /// callers must not modify it. ShowData and the type-change handler replace an empty list
        /// with a new one instead of adding to it.
        /// </summary>
        private List<string> GetTemplateListForType(KnxDataPointTypes deviceType)
        {
            var key = deviceType.ToString();
            if (_templateListCache.TryGetValue(key, out var cached))
                return cached;

            var result = new List<string>();
            try
            {
                // Resolved by naming convention: the enum name as a class in RenriLia.EIB.DPT. A
                // missing class yields an empty list.
                var atype = Type.GetType($"RenriLia.EIB.DPT.{deviceType}, RenriLia.EIB");
                if (atype != null)
                {
                    // Failures while creating the data point or reading its templates are
                    // swallowed by the empty catch below, which also yields an empty list.
                    var dpt = (EIBDataPoint)Reflector.CreateInstance(atype);
                    var valueData = dpt.GetValueData("Value");
                    // Templates are read from the data point's "Value" entry with the host as
                    // context; a missing entry leaves the list empty.
                    if (valueData != null)
                        result = valueData.GetTemplateList(mHost).ToList();
                }
            }
            catch { }

            // Sorted case-insensitively so the Template drop-down reads alphabetically.
            result.Sort(StringComparer.OrdinalIgnoreCase);
            _templateListCache[key] = result;
            return result;
        }

        /// <summary>
        /// Displays the list of ImportObjects
        /// </summary>
        /// <param name="filterString">The filterstring</param>
        private void ShowData(string? filterString = null)
        {
            // Rebuilds all rows from the objects. This drops per-row state that lives only in
            // cells, so anything that must survive a filter change has to be stored on the
            // ImportObject.
            dgvObjects.Rows.Clear();
            var selectedObjects = new List<ImportObject>();

            if (filterString == null)
            {
                // With no filter, the list itself is used, and every object gets a row in list
                // order.
                selectedObjects = mEIBObjects;
            }
            else
            {
                SearchFilter searchFilter = null;
                searchFilter = new SearchFilter();
                // Terms can target the path, device name, address or status address. Terms without
                // a column arrive with an empty column name.
                searchFilter.SetSearchCriteria(filterString, ["path", "devicename", "address", "statusaddress"]);
                var pathSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == "path").Select(x => x.ColumnValue).ToList();
                var deviceNameSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == "devicename").Select(x => x.ColumnValue).ToList();
                var eibAddressSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == "address").Select(x => x.ColumnValue).ToList();
                var eibStatusAddressSearchQueryList = searchFilter.ColumnFilters.Where(x => x.ColumnName == "statusaddress").Select(x => x.ColumnValue).ToList();
                // Terms without a column are joined with single spaces and then matched as one
                // substring. Example: "light" and "kitchen" become "light kitchen", which matches
                // only a field that contains that exact phrase.
                var emptySearchQuery = string.Join(" ", searchFilter.ColumnFilters.Where(x => x.ColumnName == string.Empty).Select(x => x.ColumnValue));

                // Every term given for a column must appear in that field (AND), and the field is
                // lower-cased before comparing. Null fields are compared as empty strings.
                var final = mEIBObjects
                  .Where(x => pathSearchQueryList.All(searchQuery => (x.Path ?? "").ToLower().Contains(searchQuery)))
                  .Where(x => deviceNameSearchQueryList.All(searchQuery => (x.DeviceName ?? "").ToLower().Contains(searchQuery)))
                  .Where(x => eibAddressSearchQueryList.All(searchQuery => (x.EIBAddress ?? "").ToLower().Contains(searchQuery)))
                  .Where(x => eibStatusAddressSearchQueryList.All(searchQuery => (x.EIBStatusAddress ?? "").ToLower().Contains(searchQuery)))
                  .Where(x => (
                    (x.Path ?? "").ToLower().Contains(emptySearchQuery) ||
                    (x.DeviceName ?? "").ToLower().Contains(emptySearchQuery) ||
                    (x.EIBAddress ?? "").ToLower().Contains(emptySearchQuery) ||
                    (x.EIBStatusAddress ?? "").ToLower().Contains(emptySearchQuery)))
                  .ToList();

                selectedObjects.AddRange(final);
                // The list was empty before AddRange, so Distinct only guards against repeats
                // within the filtered result.
                selectedObjects = selectedObjects.Distinct().ToList();
            }

            foreach (var importObj in selectedObjects)
            {
                var row = new DataGridViewRow();
                // The Tag link is how every handler finds the object behind a row.
                row.Tag = importObj;

                var cbAllowImport = new DataGridViewCheckBoxCell();
                // The checkbox starts from the object's flag. The existing-node and undefined-type
                // checks below can clear both of them.
                cbAllowImport.Value = importObj.Import;

                row.Cells.Add(cbAllowImport);

                var path = new DataGridViewTextBoxCell();
                // Shown as Path\DeviceName. The same string is the key for the host lookup below,
                // and the edit handler and ImportNodes build it the same way.
                path.Value = importObj.Path + "\\" + importObj.DeviceName;
                row.Cells.Add(path);
                path.ReadOnly = true;

                var eibAddress = new DataGridViewTextBoxCell();
                eibAddress.Value = importObj.EIBAddress;
                row.Cells.Add(eibAddress);
                eibAddress.ReadOnly = true;

                var eibStatusAddress = new DataGridViewTextBoxCell();
                eibStatusAddress.Value = importObj.EIBStatusAddress;

                // AiStatusAddress keeps the AI tint across rebuilds until the user edits the
                // address.
                if (importObj.AiStatusAddress)
                    eibStatusAddress.Style.BackColor = _aiSuggestionBackColor;

                row.Cells.Add(eibStatusAddress);

                var status = new DataGridViewTextBoxCell();
                // Created now but added last, so the checks below can change its text and colour
                // first.
                status.Value = "NEW";

                // A node already exists at this path in the host. Import is cleared only while
                // StatusText is still null, that is on the first display; on later rebuilds, a
                // stored "overwrite" keeps the user's choice.
                if (mHost.GetNode((string)path.Value, true) != null)
                {
                    status.Value = "already exists";

                    if (importObj.StatusText == null)
                    {
                        cbAllowImport.Value = false;

                        importObj.Import = false;
                    }
                }

                // A status-address marker always wins: the row is unchecked and shows the grey
                // token, whatever the host lookup found.
                if (importObj.IsStatusAddress && importObj.StatusText == StatusAddressText)
                {
                    cbAllowImport.Value = false;
                    importObj.Import = false;
                    status.Value = StatusAddressText;
                    status.Style.BackColor = _statusAddressBackColor;
                }
                else if (!string.IsNullOrEmpty(importObj.StatusText))
                {
                    // Any other stored text, such as "overwrite" or "already exists", replaces the
                    // computed status.
                    status.Value = importObj.StatusText;
                }

                // device type
                if ((importObj.EIBDeviceEnumType == typeof(KnxDataPointTypes)) && (importObj.EIBDeviceType != KnxDataPointTypes.Undefined) && !importObj.UndefinedDeviceType)
                {
                    // A known, defined KNX type that was never Undefined gets a fixed text cell.
                    // Every other case gets a combo so the user can pick a type.
                    var dataType = new DataGridViewTextBoxCell();
                    dataType.Value = importObj.EIBDeviceType.ToString();

                    row.Cells.Add(dataType);
                    dataType.ReadOnly = true;
                }
                else
                {
                    var deviceTypeCombo = new DataGridViewComboBoxCell();
                    // The combo lists every name of the object's own enum type, which need not be
                    // KnxDataPointTypes.
                    deviceTypeCombo.DataSource = Enum.GetNames(importObj.EIBDeviceEnumType);
                    deviceTypeCombo.Value = importObj.EIBDeviceType.ToString();

                    // An Undefined type cannot be imported: the checkbox is locked and cleared.
                    // Rows that do not already exist get a pink tint.
                    if ((string)deviceTypeCombo.Value == Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined))
                    {
                        if ((string)status.Value != "already exists")
                        {
                            row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
                        }

                        cbAllowImport.ReadOnly = true;
                        cbAllowImport.Value = false;

                        importObj.Import = false;
                    }

                    row.Cells.Add(deviceTypeCombo);
                }

                // value template
                {
                    // Template combo for the object's type. When no templates are found, a new
                    // list holding a single empty choice is used, so the cached list is not
                    // changed.
                    var allTemplates = GetTemplateListForType(importObj.EIBDeviceType);
                    // Fall back to empty choice when list is unavailable (e.g. undefined type)
                    if (allTemplates.Count == 0) allTemplates = [""];

                    // A stored suggestion is used only when it is in the list; otherwise the cell
                    // starts empty, so the combo never holds a value that is missing from its
                    // DataSource.
                    string initTemplate = !string.IsNullOrEmpty(importObj.SuggestedTemplate) && allTemplates.Contains(importObj.SuggestedTemplate)
                        ? importObj.SuggestedTemplate!
                        : "";

                    var templateCombo = new DataGridViewComboBoxCell();
                    templateCombo.DataSource = allTemplates;
                    templateCombo.Value = initTemplate;
                    templateCombo.FlatStyle = FlatStyle.Flat;

                    // The AI tint is shown only when an AI-chosen template actually ended up in
                    // the cell.
                    if (importObj.AiTemplate && !string.IsNullOrEmpty(initTemplate))
                        templateCombo.Style.BackColor = _aiSuggestionBackColor;

                    row.Cells.Add(templateCombo);
                }

                // Added last, to match the Status column's position after Template.
                row.Cells.Add(status);
                status.ReadOnly = true;

                dgvObjects.Rows.Add(row);
            }
        }

        /// <summary>
        /// Used to update checkbox columns in real time
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void dgvObjects_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            // Writes user edits in the grid back to the row's ImportObject and keeps related cells
            // consistent. It also fires for programmatic cell writes whenever the handler is
            // attached, for example Select All, the context menu actions and pasting.
            try
            {
                // Edits in other columns, such as Path and Address, are ignored.
                if (e.ColumnIndex != Import.Index && e.ColumnIndex != EIBStatusAddress.Index && e.ColumnIndex != EIBDeviceType.Index && e.ColumnIndex != Template.Index && e.ColumnIndex != Status.Index)
                    return;

                var row = dgvObjects.Rows[e.RowIndex];

                var importObj = (ImportObject)row.Tag;

                if (e.ColumnIndex == Import.Index)
                {
                    // The Import checkbox value is mirrored into the object before the status text
                    // is adjusted.
                    bool import = (bool)dgvObjects[Import.Index, e.RowIndex].Value;
                    importObj.Import = import;

                    // A row marked as a status address: checking it works out "overwrite" or "NEW"
                    // from the host tree and drops the grey tint, and unchecking it shows the
                    // token again.
                    if (importObj.IsStatusAddress)
                    {
                        if (import)
                        {
                            // re-imported: clear the [status] display and recompute "NEW" vs "overwrite" against the host tree
                            var newStatus = mHost.GetNode((importObj.Path + "\\" + importObj.DeviceName), true) != null ? "overwrite" : "NEW";
                            importObj.StatusText = newStatus;
                            row.Cells[Status.Index].Value = newStatus;
                            row.Cells[Status.Index].Style.BackColor = Color.Empty;
                        }
                        else
                        {
                            // user unchecked again: re-apply the [status] display token and cool-grey tint
                            ApplyStatusAddressAppearance(importObj, row);
                        }
                    }
                    else if ((string)row.Cells[Status.Index].Value == "already exists" & (import == true))
                    {
                        // For ordinary rows the status text follows the checkbox. Example: a row
                        // showing "already exists" that is checked becomes "overwrite", and
                        // unchecking it goes back to "already exists".
                        row.Cells[Status.Index].Value = "overwrite";
                        importObj.StatusText = "overwrite";
                    }
                    else if ((string)row.Cells[Status.Index].Value == "overwrite" & (import == false))
                    {
                        row.Cells[Status.Index].Value = "already exists";
                        importObj.StatusText = "already exists";
                    }
                }
                else if (e.ColumnIndex == EIBStatusAddress.Index)
                {
                    // A new status address also checks Import, unless the type cell holds the
                    // Undefined name, which Enum.Parse turns back into the enum.
                    var statusAddress = (string)dgvObjects[EIBStatusAddress.Index, e.RowIndex].Value;
                    importObj.EIBStatusAddress = statusAddress;

                    if ((KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), dgvObjects[EIBDeviceType.Index, e.RowIndex].Value.ToString()) != KnxDataPointTypes.Undefined)
                    {
                        row.Cells["Import"].Value = true;
                        importObj.Import = true;
                    }

                    // User has manually set an address — clear the AI flag and highlight
                    importObj.AiStatusAddress = false;
                    // A manual edit removes the AI flag and the blue tint, so ShowData no longer
                    // highlights this address.
                    row.Cells[EIBStatusAddress.Index].Style.BackColor = Color.Empty;
                }
                else if (e.ColumnIndex == EIBDeviceType.Index)
                {
                    // The flag is set when the type was Undefined before this edit. It makes
                    // ShowData keep a combo for this row on later rebuilds, even once a real type
                    // is chosen.
                    if (importObj.EIBDeviceType == KnxDataPointTypes.Undefined)
                        importObj.UndefinedDeviceType = true;

                    var deviceType = (KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), dgvObjects[EIBDeviceType.Index, e.RowIndex].Value.ToString());
                    importObj.EIBDeviceType = deviceType;

                    // A defined type unlocks and checks Import and resets the row colour. Choosing
                    // Undefined locks and clears it, and tints the row unless it already exists.
                    if (deviceType != KnxDataPointTypes.Undefined)
                    {
                        row.DefaultCellStyle.BackColor = Color.White;
                        row.Cells["Import"].Value = true;
                        row.Cells["Import"].ReadOnly = false;

                        importObj.Import = true;
                    }
                    else
                    {
                        if ((string)row.Cells[Status.Index].Value != "already exists")
                        {
                            row.DefaultCellStyle.BackColor = Color.FromArgb(255, 153, 153);
                        }

                        row.Cells["Import"].Value = false;
                        row.Cells["Import"].ReadOnly = true;

                        importObj.Import = false;
                    }

                    // Update template combo to reflect the new device type's templates
                    if (row.Cells[Template.Index] is DataGridViewComboBoxCell tmpCell)
                    {
                        // The template chosen before the type change is kept only if the new
                        // type's list also contains it.
                        var savedTemplate = importObj.SuggestedTemplate ?? "";
                        // Template list for the newly chosen type; an empty result is replaced by
                        // a single empty choice, as in ShowData.
                        var allTemplates = GetTemplateListForType(deviceType);
                        if (allTemplates.Count == 0) allTemplates = [""];
                        tmpCell.Value = ""; // reset to avoid invalid-value exception before DataSource changes
                        tmpCell.DataSource = allTemplates;
                        // A kept template is written back into the cell. Otherwise the object's
                        // template, AI flag and tint are cleared, and the cell stays on the empty
                        // value set above.
                        if (allTemplates.Contains(savedTemplate))
                        {
                            importObj.SuggestedTemplate = savedTemplate;
                            tmpCell.Value = savedTemplate;
                        }
                        else
                        {
                            importObj.SuggestedTemplate = "";
                            importObj.AiTemplate = false;
                            tmpCell.Style.BackColor = Color.Empty;
                        }
                    }
                }
                else if (e.ColumnIndex == Template.Index)
                {
                    // A manual template pick replaces the suggestion and drops the AI flag and
                    // tint.
                    importObj.SuggestedTemplate = dgvObjects[Template.Index, e.RowIndex].Value as string;
                    importObj.AiTemplate = false;
                    row.Cells[Template.Index].Style.BackColor = Color.Empty;
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "Editing cell");
            }
        }

        /// <summary>
        /// Sets the check state of the entire check box column accordingly. Used to get the general state of all items.
        /// </summary>
        private void SetGeneralCheckBox()
        {
            // Detached so that setting CheckState here does not run the select-all or select-none
            // logic.
            checkBox1.CheckStateChanged -= checkBoxSelectAll_CheckStateChanged;

            // CountSelected counts every object, including ones hidden by the filter, while the
            // thresholds below use the visible row count.
            var count = CountSelected();
            if (count == 0)
                checkBox1.CheckState = CheckState.Unchecked;
            else if (count > 0 && count < dgvObjects.RowCount)
                checkBox1.CheckState = CheckState.Indeterminate;
            else if (count == dgvObjects.RowCount)
                checkBox1.CheckState = CheckState.Checked;

            checkBox1.CheckStateChanged += checkBoxSelectAll_CheckStateChanged;
        }

        /// <summary>
        /// Sets all checkboxes to checked/unchecked
        /// </summary>
        /// <param name="sender">The derived object.</param>
        /// <param name="e">The event arguments.</param>
        private void checkBoxSelectAll_CheckStateChanged(object? sender, EventArgs e)
        {
            try
            {
                // Checked sets Import on every visible row whose type cell does not hold the
                // Undefined name. Each cell write also reaches the edit handler, which updates the
                // status text.
                if (checkBox1.CheckState == CheckState.Checked)
                {
                    for (var i = 0; i < dgvObjects.RowCount; i++)
                    {
                        // Text and combo type cells both hold enum names as strings, so one
                        // comparison covers both kinds of cell.
                        if ((string)dgvObjects[EIBDeviceType.Index, i].Value != Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined))
                        {
                            ((ImportObject)dgvObjects.Rows[i].Tag).Import = true;
                            dgvObjects[Import.Index, i].Value = true;
                        }
                    }
                }
                else if (checkBox1.CheckState == CheckState.Unchecked)
                {
                    // Unchecked clears Import on every visible row, whatever its type.
                    for (var i = 0; i < dgvObjects.RowCount; i++)
                    {
                        ((ImportObject)dgvObjects.Rows[i].Tag).Import = false;
                        dgvObjects[Import.Index, i].Value = false;
                    }
                }
                else if (checkBox1.CheckState == CheckState.Indeterminate)
                {
                    // A click that leaves the box in the indeterminate state clears every visible
                    // row as well.
                    for (var i = 0; i < dgvObjects.RowCount; i++)
                    {
                        ((ImportObject)dgvObjects.Rows[i].Tag).Import = false;
                        dgvObjects[Import.Index, i].Value = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "Select All");
            }
        }

        /// <summary>
        /// Counts the import objects that have import attribute true set
        /// </summary>
        /// <returns>Number of import objects</returns>
        public int CountSelected()
        {
            // Counts flags on the whole object list, not on grid rows, so rows hidden by the
            // filter are included.
            var counter = 0;

            for (var i = 0; i < mEIBObjects.Count; i++)
                if (mEIBObjects[i].Import)
                    counter++;

            return counter;
        }

        /// <summary>
        /// Event handler for the next-button click. Imports all members to the host
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void buttonNextToImporting_Click(object? sender, EventArgs e)
        {
            try
            {
                // The Importing tab is selected before ImportNodes so that its status label is on
                // screen while the import runs and DoEvents repaints it.
                tabControl1.SelectedIndex = tabControl1.TabPages.IndexOf(tabPageImporting);
                ImportNodes();
            }
            catch (Exception ex) { ShowError(ex, "Import"); }
        }

        /// <summary>
        /// Delegates the value tempate selection back to the tree
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event args</param>
        private void buttonNextToValues_Click(object? sender, EventArgs e)
        {
            try
            {
                AppDataStorage.SaveFormBounds(this);
                // DialogResult.OK tells the caller that the import finished and values can be
                // shown.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex) { ShowError(ex, "Save"); }
        }

        private void buttonClose_Click(object? sender, EventArgs e)
        {
            try
            {
                // Closes without setting DialogResult, after storing the window bounds.
                AppDataStorage.SaveFormBounds(this);
                Close();
            }
            catch (Exception ex) { ShowError(ex, "Close"); }
        }

        private void contextMenuStrip_Opening(object? sender, CancelEventArgs e)
        {
            try
            {
                // The menu is rebuilt each time it opens, so its items always match the current
                // selection.
                e.Cancel = false;
                contextMenuStripType.Items.Clear();

                // Copy/paste/set-status ops apply to any rows; type changes require all rows be the same KnxDataPointType.
                if (SelectedObjects.Count > 0)
                {
                    // Copy, Import, Skip and Set Status Addresses are offered for any selection.
                    // Paste appears only after something has been copied.
                    contextMenuStripType.Items.Add("Copy Addresses");
                    if (CopyAddresses.Count > 0)
                        contextMenuStripType.Items.Add("Paste To Status Addresses");
                    contextMenuStripType.Items.Add("Set Status Addresses");

                    contextMenuStripType.Items.Add(new ToolStripSeparator());
                    contextMenuStripType.Items.Add("Import");
                    contextMenuStripType.Items.Add("Skip");

                    // A selection that mixes enum types returns here and keeps only the general
                    // items.
                    var first = SelectedObjects[0];
                    foreach (var obj in SelectedObjects)
                        if (obj.EIBDeviceEnumType != first.EIBDeviceEnumType) return;

                    // Type items are added only when every selected object has the same type
                    // value.
                    var sameType = true;
                    var typeRef = first.EIBDeviceType;
                    foreach (var obj in SelectedObjects)
                    {
                        var currentType = obj.EIBDeviceType;
                        if (typeRef != currentType) { sameType = false; break; }
                    }

                    var typeNames = Enum.GetNames(first.EIBDeviceEnumType);
                    if (sameType)
                    {
                        contextMenuStripType.Items.Add(new ToolStripSeparator());
                        foreach (var atype in typeNames)
                            contextMenuStripType.Items.Add(atype).Tag = atype;
                    }
                }
            }
            catch (Exception ex) { ShowError(ex, "Open context menu"); }
        }

        /// <summary>
        /// Addresses from the last Copy, kept until the next Copy for as long as the form is open.
        /// </summary>
        private List<string> CopyAddresses = [];

        private void contextMenuStrip_ItemClicked(object? sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                var clicked = e.ClickedItem!;
                // An offset of 0 means "do not set status addresses", so the loop below skips that
                // action unless a valid non-zero offset was entered.
                int offset = 0;

                if (clicked.Text == "Copy Addresses")
                {
                    // Copy replaces the previous clipboard with the selected rows' addresses, from
                    // top to bottom.
                    CopyAddresses.Clear();
                    // Store addresses in selection order
                    foreach (var row in SelectedRows)
                        CopyAddresses.Add((string)row.Cells[EIBAddress.Index].Value);
                    return;
                }
                else if (clicked.Text == "Paste To Status Addresses")
                {
                    // Paste fills consecutive rows starting at the topmost selected row, however
                    // many rows are selected, and stops at the end of the grid. Example: three
                    // copied addresses and a top selected row at index 5 fill rows 5, 6 and 7.
                    if (SelectedRows.Count > 0)
                    {
                        var firstRow = SelectedRows[0];
                        // Paste addresses in the same order as they were copied
                        for (int i = 0; i < CopyAddresses.Count; ++i)
                        {
                            if (dgvObjects.Rows.Count > firstRow.Index + i)
                            {
                                var row = dgvObjects.Rows[firstRow.Index + i];
                                var importObj = (ImportObject)row.Tag;
                                var newStatusAddress = CopyAddresses[i];
                                importObj.EIBStatusAddress = newStatusAddress;
                                // With the edit handler attached, this cell write also re-checks
                                // Import for a defined type and clears the AI flag for that row.
                                row.Cells[EIBStatusAddress.Index].Value = newStatusAddress;
                            }
                        }
                    }
                    return;
                }
                else if (clicked.Text == "Set Status Addresses")
                {
                    var dialog = new SetValueForm();
                    // The dialog opens with "+0/0/1" as its default text.
                    dialog.ShowValue("+0/0/1");
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Values of 65535 or more are reset to 0. A minus sign in the first
                            // slash-separated part, as in "-0/0/1", turns a positive parsed offset
                            // negative. Any parse failure leaves the offset at 0.
                            offset = AddressHelper.StringToGroup((string)dialog.Value);
                            if (offset >= 65535)
                                offset = 0;
                            if ((offset > 0) && ((dialog.Value as string)?.Split('/')[0].Contains('-') == true))
                                offset = -offset;
                        }
                        catch { offset = 0; }
                    }
                }

                // Applies the clicked action to each selected row. Copy and Paste have already
                // returned.
                foreach (var row in SelectedRows)
                {
                    var obj = (ImportObject)row.Tag;
                    // Import checks only rows whose type cell does not hold the Undefined name.
                    // Skip clears every selected row.
                    if (clicked.Text == "Import" && (string)row.Cells[EIBDeviceType.Index].Value != Enum.GetName(typeof(KnxDataPointTypes), KnxDataPointTypes.Undefined))
                    {
                        obj.Import = true;
                        row.Cells[Import.Index].Value = true;
                    }
                    else if (clicked.Text == "Skip")
                    {
                        obj.Import = false;
                        row.Cells[Import.Index].Value = false;
                    }
                    else if (clicked.Text == "Set Status Addresses" && offset != 0)
                    {
                        // The row's own address plus the offset must lie between 1 and 65535.
                        // Out-of-range results leave that row unchanged.
                        int statusOffset = AddressHelper.StringToGroup((string)row.Cells[EIBAddress.Index].Value) + offset;
                        if (statusOffset <= 65535 && statusOffset > 0)
                        {
                            // Formatted as a two-level address. Writing it into the cell also runs
                            // the edit handler, which re-checks this row's Import when its type is
                            // defined.
                            string statusAddressString = AddressHelper.GroupToString(GroupAddressesType.TwoLevelAddresses, (ushort)statusOffset);
                            row.Cells[EIBStatusAddress.Index].Value = statusAddressString;
                            // SingleOrDefault throws if two objects share the address; the
                            // surrounding catch shows that as an error. The matching object is
                            // unchecked but not marked as a status address.
                            ImportObject? statusObj = mEIBObjects.SingleOrDefault(x => x.EIBAddress == statusAddressString);
                            if (statusObj != null)
                            {
                                statusObj.Import = false;
                            }
                            // The matching row is looked up separately because that object may
                            // have no visible row.
                            var statusRow = GetRowByGroupAddress(statusAddressString);
                            if (statusRow != null)
                            {
                                statusRow.Cells[Import.Index].Value = false;
                            }
                        }
                    }

                    if (clicked.Tag is string tag)
                    {
                        // Type items parse the clicked item's text as a KnxDataPointTypes name.
                        // Writing the type cell then runs the edit handler, which updates Import
                        // and the template list.
                        var atype = (KnxDataPointTypes)Enum.Parse(typeof(KnxDataPointTypes), clicked.ToString()!);
                        obj.EIBDeviceType = atype;
                        row.Cells[EIBDeviceType.Index].Value = atype.ToString();
                    }
                }
            }
            catch (Exception ex) { ShowError(ex, "Context menu action"); }
        }

        /// <summary>
        /// Imports the nodes into the host
        /// </summary>
        public void ImportNodes()
        {
            // DoEvents repaints the label before the synchronous import starts.
            labelImportStatus.Text = "Importing selected nodes ...";
            Application.DoEvents();

            // Objects marked for import whose type is still Undefined.
            Predicate<ImportObject> condition = x => x.EIBDeviceType == KnxDataPointTypes.Undefined && x.Import == true;

            // When ETSImport reports an error message for such objects, they are removed from the
            // shared list, so the caller's list changes too.
            if (ETSImport.GetErrorMessageForDevices(mEIBObjects, condition) != string.Empty)
                mEIBObjects.RemoveAll(condition);

            // A separate staging tree with the host's name and parent and a new KNX object. Nodes
            // are built here first and merged into the host in one call at the end.
            var new_node_host = new NodeHost(mHost.Name, mHost.Parent, new RenriLia.EIB.KNX());

            foreach (var importObj in mEIBObjects)
            {
                if (importObj.Import == true)
                {
                    var parent = new_node_host;

                    if (!string.IsNullOrEmpty(importObj.Path))
                    {
                        // Each backslash-separated part of the path is reused when the staging
                        // tree already has it, and otherwise created as a KNX folder.
                        var nodes = importObj.Path.Split('\\');
                        foreach (var node in nodes)
                        {
                            var child = parent.GetNode(node, true);
                            if (child == null)
                                parent = parent.InsertNodeObject(node, new RenriLia.EIB.KNXFolder());
                            else
                                parent = child;
                        }
                    }

                    // The data point class is resolved from the enum name in the same way as in
                    // GetTemplateListForType. When no class is found, no device node is created.
                    var deviceType = Type.GetType($"RenriLia.EIB.DPT.{importObj.EIBDeviceType}, RenriLia.EIB");

                    var newName = importObj.DeviceName;
                    if (deviceType != null)
                    {
                        var settings = (EIBDataPoint)Reflector.CreateInstance(deviceType);
                        settings.Address = importObj.EIBAddress;
                        settings.StatusAddress = importObj.EIBStatusAddress;
                        settings.SetValueType(importObj.DataType);
                        // A blank template leaves the data point's default template in place.
                        if (!string.IsNullOrWhiteSpace(importObj.SuggestedTemplate))
                            settings.GetValueData("Value")?.Template = importObj.SuggestedTemplate;

                        var device = parent.InsertNodeObject(importObj.DeviceName, settings);
                        // Uses the name the staging tree gave the inserted node for the host
                        // lookup below.
                        newName = device.Name;
                    }

                    // Any node at the same path in the host is removed so that the imported node
                    // takes its place. This runs even when no device node was created.
                    var devToDel = mHost.GetNode((importObj.Path + "\\" + newName), true);
                    devToDel?.Remove();
                }
            }

            // Merges the staging tree into the host and refreshes the tree view from the returned
            // node.
            var newNode = mHost.ImportNode(new_node_host);
            newNode.Config.RefreshTreeNode(newNode);
            // Counted after any removals above, over all objects whose Import flag is set.
            labelImportStatus.Text = "Imported " + CountSelected().ToString() + " devices.";
            buttonNextToValues.Enabled = true;

            Application.DoEvents();
        }

        private void dgvObjects_CellValidating(object? sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                // Only the Status Address column is validated; it is recognised by its header
                // text.
                if (!dgvObjects.Columns[e.ColumnIndex].HeaderText.Equals("Status Address"))
                    return;

                var validator = new StatusAddressValidator();

                // An invalid address sets the row's error text and keeps the cell in edit mode, so
                // the value cannot be committed until it is corrected.
                if (!validator.Validate(mHost, e.FormattedValue.ToString()))
                {
                    dgvObjects.Rows[e.RowIndex].ErrorText = validator.Message;
                    e.Cancel = true;
                    MessageBox.Show(validator.Message, "Status address error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // An exception during validation also keeps the editor open.
                e.Cancel = true;
                ShowError(ex, "Cell validation");
            }
        }

        private void dgvObjects_CellMouseUp(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // End editing on checkbox cells so the new value is committed immediately.
                if (e.ColumnIndex == 0 && e.RowIndex != -1)
                {
                    dgvObjects.EndEdit();
                }
            }
            catch (Exception ex) { ShowError(ex, "Cell edit"); }
        }

        /// <summary>
        /// Handles hooking the event handles for the combo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvObjects_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // The grid reuses the editing ComboBox across cells, so the handler is removed
                // before it is added. Otherwise each edit would attach one more handler.
                if (dgvObjects.CurrentCell.OwningColumn is DataGridViewComboBoxColumn)
                {
                    if (e.Control is ComboBox combo)
                    {
                        combo.DropDown -= ComboColumn_DropDown;
                        combo.DropDown += ComboColumn_DropDown;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Event calls to extends the dropdown a combobox column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboColumn_DropDown(object? sender, EventArgs e)
        {
            try
            {
                var combo = (ComboBox)sender;

                // Measures the widest non-empty item text in the combo's own font.
                int maxWidth = 0;

                foreach (var item in combo.Items)
                {
                    string text = combo.GetItemText(item);
                    if (!string.IsNullOrEmpty(text))
                    {
                        int width = TextRenderer.MeasureText(text, combo.Font).Width;
                        if (width > maxWidth)
                        {
                            maxWidth = width;
                        }
                    }
                }

                // Adds room for the vertical scroll bar, two borders and 8 pixels. Example: a 200
                // px widest item with a 17 px scroll bar and 1 px borders gives 227 px.
                int scrollBarWidth = SystemInformation.VerticalScrollBarWidth +
                                     SystemInformation.BorderSize.Width * 2 + 8;

                // The list is never narrower than the combo itself.
                int newDropDownWidth = Math.Max(combo.Width, maxWidth + scrollBarWidth);

                SendMessage(combo.Handle, CB_SETDROPPEDWIDTH, (IntPtr)newDropDownWidth, IntPtr.Zero);
            }
            catch (Exception)
            {

            }
        }

        private void FilterToolStripControl_FilterChanged(object? sender, string text)
        {
            try
            {
                // Each filter change rebuilds all rows from the objects, so per-row state kept
                // only in cells is lost.
                ShowData(text);
            }
            catch (Exception ex) { ShowError(ex, "Filter"); }
        }

        /// <summary>
        /// Returns the first visible row whose address cell equals the text exactly, or null when
        /// the row is filtered out or absent.
        /// </summary>
        private DataGridViewRow? GetRowByGroupAddress(string groupAddress)
        {
            foreach (DataGridViewRow row in dgvObjects.Rows)
            {
                if (row.Cells[EIBAddress.Index].Value as string == groupAddress)
                {
                    return row;
                }
            }
            return null;
        }

        private void dgvObjects_ColumnHeaderMouseClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                var column = dgvObjects.Columns[e.ColumnIndex];
                // Only the Import column is not sortable; all other columns use programmatic
                // sorting.
                if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
                    return;

                // Holding Ctrl adds the column as a further sort key; a plain click lets
                // UpdateSortState rebuild the sort from this column.
                bool isMultiSort = (Control.ModifierKeys & Keys.Control) == Keys.Control;

                _sortState.UpdateSortState(column.Name, isMultiSort);
                _sortState.ApplySorting(dgvObjects);
                _sortState.UpdateSortGlyphs(dgvObjects);
            }
            catch (Exception ex) { ShowError(ex, "Sorting"); }
        }

        /// <summary>
        /// Event handler for the grid to commit template selections immediately
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvObjects_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            try
            {
                // Only a dirty current cell needs committing.
                if (!dgvObjects.IsCurrentCellDirty) return;

                // Commit ComboBox selections immediately so CellValueChanged fires on change
                if (dgvObjects.CurrentCell?.OwningColumn == Template)
                {
                    // Commits the Template combo's selection as soon as it is picked, so the edit
                    // handler runs without the user leaving the cell.
                    dgvObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception ex) { ShowError(ex, "Cell commit"); }
        }

        /// <summary>
        /// Handles DataError events triggered by the grid. Prevents an dialog due to an wrong status cell value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvObjects_DataError(object? sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                // Every grid data error is cancelled, for example a cell value missing from its
                // combo list, so the grid shows no dialog of its own.
                e.Cancel = true;
            }
            catch (Exception ex) { ShowError(ex, "Grid data error"); }
        }

        private void toolStripButtonAiCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The field is null when no run is active, and then this does nothing. Cancel only
                // requests a stop; the click handler's finally block restores the UI.
                _aiCancellationTokenSource?.Cancel();
                // Disabled so the request cannot be sent again while the run is stopping.
                toolStripButtonAiCancel.Enabled = false;
            }
            catch (Exception ex) { ShowError(ex, "Cancel AI Matching"); }
        }

        #endregion

        #region Designer

        private IContainer components;
        private Button buttonNextToValues;
        private Panel panel2;
        private TabControlWizard tabControl1;
        private TabPage tabPageImport;
        private TabPage tabPageImporting;
        private Label label6;
        private Panel panel3;
        private Button buttonNextToImporting;
        private ToolStripButtonSvg toolStripButtonAiSuggest;
        private ToolStripLabel toolStripPaddingOffset;
        private ToolStripButtonSvg toolStripButtonAiCancel;
        private ToolStripProgressBar toolStripProgressBarAi;
        private ToolStripLabel toolStripLabelAiStatus;
        private ToolStripButtonSvg toolStripButtonAiUndo;
        private ToolStripButtonSvg toolStripButtonAiInfo;
        private Label labelDevice;
        private Label labelImportStatus;
        private DataGridView dgvObjects;
        private ContextMenuStrip contextMenuStripType;
        /// <summary>
        /// The Select All checkbox. Its CheckStateChanged handler is hooked by SetGeneralCheckBox,
        /// not by InitializeComponent.
        /// </summary>
        private CheckBox checkBox1;
        /// <summary>
        /// The column fields below are used throughout for their Index. Renaming or reordering the
        /// columns changes every cell lookup.
        /// </summary>
        private DataGridViewCheckBoxColumn Import;
        private DataGridViewTextBoxColumn DeviceName;
        private DataGridViewTextBoxColumn EIBAddress;
        private DataGridViewTextBoxColumn EIBStatusAddress;
        /// <summary>
        /// Combo column, but rows with a fixed type put a text cell here, so the code checks the
        /// cell's kind before relying on combo behaviour.
        /// </summary>
        private DataGridViewComboBoxColumn EIBDeviceType;
        private DataGridViewTextBoxColumn Status;
        /// <summary>
        /// Holds one combo cell per row, each with its own DataSource that depends on the row's
        /// type.
        /// </summary>
        private DataGridViewComboBoxColumn Template;
        private FilterToolStripControl filterToolStripControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two-tab wizard layout. The grid columns are added in the order Import,
        /// DeviceName (headed "Path"), EIBAddress, EIBStatusAddress, EIBDeviceType, Template,
        /// Status, the order ShowData adds cells. The AI buttons, progress bar and label are
        /// right-aligned items on the filter control's tool strip. CellValueChanged and
        /// CurrentCellDirtyStateChanged are hooked later in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var rowsCellStyle = new DataGridViewCellStyle();
            contextMenuStripType = new ContextMenuStrip(components);
            tabControl1 = new TabControlWizard();
            tabPageImport = new TabPage();
            dgvObjects = new DataGridView();
            Import = new DataGridViewCheckBoxColumn();
            DeviceName = new DataGridViewTextBoxColumn();
            EIBAddress = new DataGridViewTextBoxColumn();
            EIBStatusAddress = new DataGridViewTextBoxColumn();
            EIBDeviceType = new DataGridViewComboBoxColumn();
            Status = new DataGridViewTextBoxColumn();
            Template = new DataGridViewComboBoxColumn();
            filterToolStripControl = new FilterToolStripControl(291);
            label6 = new Label();
            panel2 = new Panel();
            toolStripButtonAiSuggest = new ToolStripButtonSvg();
            toolStripPaddingOffset = new ToolStripLabel();
            toolStripButtonAiCancel = new ToolStripButtonSvg();
            toolStripProgressBarAi = new ToolStripProgressBar();
            toolStripLabelAiStatus = new ToolStripLabel();
            toolStripButtonAiUndo = new ToolStripButtonSvg();
            toolStripButtonAiInfo = new ToolStripButtonSvg();
            checkBox1 = new CheckBox();
            buttonNextToImporting = new Button();
            tabPageImporting = new TabPage();
            labelDevice = new Label();
            labelImportStatus = new Label();
            panel3 = new Panel();
            buttonNextToValues = new Button();
            tabControl1.SuspendLayout();
            tabPageImport.SuspendLayout();
            ((ISupportInitialize)dgvObjects).BeginInit();
            panel2.SuspendLayout();
            tabPageImporting.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStripType
            // 
            contextMenuStripType.Name = "contextMenuStripType";
            contextMenuStripType.Size = new Size(61, 4);
            contextMenuStripType.Opening += contextMenuStrip_Opening;
            contextMenuStripType.ItemClicked += contextMenuStrip_ItemClicked;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageImport);
            tabControl1.Controls.Add(tabPageImporting);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(12, 12);
            tabControl1.Margin = new Padding(4, 3, 4, 3);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(900, 560);
            tabControl1.TabIndex = 0;
            // 
            // tabPageImport
            // 
            tabPageImport.BackColor = SystemColors.Control;
            tabPageImport.Controls.Add(dgvObjects);
            tabPageImport.Controls.Add(filterToolStripControl);
            tabPageImport.Controls.Add(label6);
            tabPageImport.Controls.Add(panel2);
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
            dgvObjects.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvObjects.BackgroundColor = Color.White;
            dgvObjects.BorderStyle = BorderStyle.None;
            dgvObjects.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            dgvObjects.ColumnHeadersHeight = 30;
            dgvObjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvObjects.Columns.AddRange(new DataGridViewColumn[] { Import, DeviceName, EIBAddress, EIBStatusAddress, EIBDeviceType, Template, Status });
            dgvObjects.ContextMenuStrip = contextMenuStripType;
            dgvObjects.Dock = DockStyle.Fill;
            dgvObjects.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvObjects.EnableHeadersVisualStyles = false;
            dgvObjects.Location = new Point(0, 59);
            dgvObjects.Margin = new Padding(12);
            dgvObjects.Name = "dgvObjects";
            dgvObjects.RowHeadersVisible = false;
            dgvObjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowsCellStyle.SelectionForeColor = Color.White;
            dgvObjects.RowsDefaultCellStyle = rowsCellStyle;
            dgvObjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvObjects.Size = new Size(892, 420);
            dgvObjects.TabIndex = 45;
            dgvObjects.CellMouseUp += dgvObjects_CellMouseUp;
            dgvObjects.CellValidating += dgvObjects_CellValidating;
            dgvObjects.ColumnHeaderMouseClick += dgvObjects_ColumnHeaderMouseClick;
            dgvObjects.EditingControlShowing += dgvObjects_EditingControlShowing;
            // 
            // Import
            // 
            Import.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Import.HeaderText = "Import";
            Import.Name = "Import";
            Import.Width = 50;
            Import.Resizable = DataGridViewTriState.False;
            Import.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // DeviceName
            // 
            DeviceName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DeviceName.HeaderText = "Path";
            DeviceName.Name = "DeviceName";
            DeviceName.FillWeight = 400F;
            DeviceName.MinimumWidth = 230;
            DeviceName.Resizable = DataGridViewTriState.True;
            DeviceName.ReadOnly = true;
            DeviceName.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // EIBAddress
            // 
            EIBAddress.FillWeight = 110F;
            EIBAddress.MinimumWidth = 50;
            EIBAddress.HeaderText = "Address";
            EIBAddress.Name = "EIBAddress";
            EIBAddress.ReadOnly = true;
            EIBAddress.Resizable = DataGridViewTriState.True;
            EIBAddress.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // EIBStatusAddress
            // 
            EIBStatusAddress.FillWeight = 110F;
            EIBStatusAddress.MinimumWidth = 70;
            EIBStatusAddress.HeaderText = "Status Address";
            EIBStatusAddress.Name = "EIBStatusAddress";
            EIBStatusAddress.Resizable = DataGridViewTriState.True;
            EIBStatusAddress.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // EIBDeviceType
            // 
            EIBDeviceType.FillWeight = 130F;
            EIBDeviceType.MinimumWidth = 90;
            EIBDeviceType.HeaderText = "Type";
            EIBDeviceType.Name = "EIBDeviceType";
            EIBDeviceType.Resizable = DataGridViewTriState.True;
            EIBDeviceType.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // Status
            // 
            Status.FillWeight = 101F;
            Status.MinimumWidth = 50;
            Status.HeaderText = "Status";
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Resizable = DataGridViewTriState.True;
            Status.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // Template
            // 
            Template.HeaderText = "Template";
            Template.Name = "Template";
            Template.FillWeight = 130F;
            Template.MinimumWidth = 80;
            Template.Resizable = DataGridViewTriState.True;
            Template.SortMode = DataGridViewColumnSortMode.Programmatic;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Dock = DockStyle.Top;
            label6.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            label6.Location = new Point(0, 0);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Padding = new Padding(0, 0, 0, 6);
            label6.Size = new Size(55, 26);
            label6.TabIndex = 44;
            label6.Text = "Import";
            // 
            // filterToolStripControl
            // 
            filterToolStripControl.Dock = DockStyle.Top;
            filterToolStripControl.Size = new Size(892, 28);
            filterToolStripControl.Name = "filterToolStripControl";
            filterToolStripControl.FilterChanged += FilterToolStripControl_FilterChanged;
            filterToolStripControl.ToolStrip.Items.Add(toolStripPaddingOffset);
            filterToolStripControl.ToolStrip.Items.Add(toolStripButtonAiInfo);
            filterToolStripControl.ToolStrip.Items.Add(toolStripButtonAiUndo);
            filterToolStripControl.ToolStrip.Items.Add(toolStripButtonAiSuggest);
            filterToolStripControl.ToolStrip.Items.Add(toolStripButtonAiCancel);
            filterToolStripControl.ToolStrip.Items.Add(toolStripProgressBarAi);
            filterToolStripControl.ToolStrip.Items.Add(toolStripLabelAiStatus);
            // 
            // toolStripButtonAiSuggest
            // 
            toolStripButtonAiSuggest.Name = "toolStripButtonAiSuggest";
            toolStripButtonAiSuggest.Size = new Size(130, 22);
            toolStripButtonAiSuggest.Text = "AI Matching";
            toolStripButtonAiSuggest.ImageSvg = "LightBulb";
            toolStripButtonAiSuggest.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonAiSuggest.Margin = new Padding(2, 2, 2, 2);
            toolStripButtonAiSuggest.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            toolStripButtonAiSuggest.BackColor = SystemColors.Control;
            toolStripButtonAiSuggest.ForeColor = SystemColors.ControlText;
            toolStripButtonAiSuggest.Click += BtnAiAssistant_ClickAsync;
            // 
            // toolStripPaddingOffset
            // 
            toolStripPaddingOffset.Text = " ";
            toolStripPaddingOffset.AutoSize = false;
            toolStripPaddingOffset.Width = 16;
            toolStripPaddingOffset.Alignment = ToolStripItemAlignment.Right;
            // 
            // toolStripButtonAiInfo
            // 
            toolStripButtonAiInfo.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButtonAiInfo.ImageSvg = "Help";
            toolStripButtonAiInfo.Name = "toolStripButtonAiInfo";
            toolStripButtonAiInfo.Size = new Size(20, 20);
            toolStripButtonAiInfo.Margin = new Padding(4, 0, 0, 0);
            toolStripButtonAiInfo.Text = "AI Matching Help";
            toolStripButtonAiInfo.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonAiInfo.Click += toolStripButtonAiInfo_Click;
            // 
            // toolStripButtonAiUndo
            // 
            toolStripButtonAiUndo.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            toolStripButtonAiUndo.ImageSvg = "Refresh";
            toolStripButtonAiUndo.Name = "toolStripButtonAiUndo";
            toolStripButtonAiUndo.Size = new Size(60, 22);
            toolStripButtonAiUndo.Text = "Undo";
            toolStripButtonAiUndo.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonAiUndo.Margin = new Padding(2, 2, 2, 2);
            toolStripButtonAiUndo.Visible = false;
            toolStripButtonAiUndo.Click += toolStripButtonAiUndo_Click;
            // 
            // toolStripLabelAiStatus
            // 
            toolStripLabelAiStatus.Name = "toolStripLabelAiStatus";
            toolStripLabelAiStatus.Size = new Size(75, 22);
            toolStripLabelAiStatus.Text = "Matching...";
            toolStripLabelAiStatus.Margin = new Padding(0, 0, 8, 0);
            toolStripLabelAiStatus.Alignment = ToolStripItemAlignment.Right;
            toolStripLabelAiStatus.Visible = false;
            // 
            // toolStripButtonAiCancel
            // 
            toolStripButtonAiCancel.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            toolStripButtonAiCancel.ImageSvg = "Cancel";
            toolStripButtonAiCancel.Name = "toolStripButtonAiCancel";
            toolStripButtonAiCancel.Size = new Size(50, 22);
            toolStripButtonAiCancel.Text = "Stop";
            toolStripButtonAiCancel.Alignment = ToolStripItemAlignment.Right;
            toolStripButtonAiCancel.Visible = false;
            toolStripButtonAiCancel.Click += toolStripButtonAiCancel_Click;
            // 
            // toolStripProgressBarAi
            // 
            toolStripProgressBarAi.Name = "toolStripProgressBarAi";
            toolStripProgressBarAi.Size = new Size(120, 6);
            toolStripProgressBarAi.Alignment = ToolStripItemAlignment.Right;
            toolStripProgressBarAi.Visible = false;
            toolStripProgressBarAi.Style = ProgressBarStyle.Marquee;
            toolStripProgressBarAi.Margin = new Padding(4, 6, 8, 6);
            toolStripProgressBarAi.MarqueeAnimationSpeed = 50;
            // 
            // panel2
            // 
            panel2.Controls.Add(checkBox1);
            panel2.Controls.Add(buttonNextToImporting);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new Point(0, 479);
            panel2.Margin = new Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(892, 53);
            panel2.TabIndex = 42;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new Point(5, 15);
            checkBox1.Margin = new Padding(4, 3, 4, 3);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(74, 19);
            checkBox1.TabIndex = 3;
            checkBox1.Text = "Select All";
            checkBox1.UseVisualStyleBackColor = true;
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
            tabPageImporting.Controls.Add(panel3);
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
            labelDevice.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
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
            labelImportStatus.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            labelImportStatus.Location = new Point(0, 0);
            labelImportStatus.Margin = new Padding(4, 0, 4, 6);
            labelImportStatus.Name = "labelImportStatus";
            labelImportStatus.Size = new Size(892, 479);
            labelImportStatus.TabIndex = 47;
            labelImportStatus.Text = "# # # # # # # # # #";
            labelImportStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel3
            // 
            panel3.Controls.Add(buttonNextToValues);
            panel3.Dock = DockStyle.Bottom;
            panel3.Location = new Point(0, 479);
            panel3.Margin = new Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Padding = new Padding(0, 6, 0, 0);
            panel3.Size = new Size(892, 53);
            panel3.TabIndex = 46;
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
            // ETSImportForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1100, 680);
            Controls.Add(tabControl1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ETSImportForm";
            Padding = new Padding(12);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Device";
            tabControl1.ResumeLayout(false);
            tabPageImport.ResumeLayout(false);
            tabPageImport.PerformLayout();
            ((ISupportInitialize)dgvObjects).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            tabPageImporting.ResumeLayout(false);
            tabPageImporting.PerformLayout();
            panel3.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
