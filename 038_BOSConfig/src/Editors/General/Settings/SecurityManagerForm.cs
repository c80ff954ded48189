/*
 * Manages the IP blocklist in a read-only grid. On load it fetches the entries through
 * ConfigPanel.AspClient and marks them as seen. It shows one row per entry and keeps the entry in
 * the row's Tag. The Add, Remove and Refresh buttons call the client, then rebuild the grid
 * through RefreshView, which clears the rows and reloads everything. The Enable blocking checkbox
 * mirrors the host's BlocklistEnabled setting in both directions.
 */
using BOSCommon.Dtos;
using BOSCommon.Node.Common;
using UICommon.Editors;

namespace BOSConfig.Editors.General.Settings;

public partial class SecurityManagerForm : Form
{
    private readonly NodeHost _buildingHost;
    /// <summary>
    /// Holds the entries from the last successful fetch; LoadData replaces it and RefreshDataGrid
    /// fills the grid from it.
    /// </summary>
    private List<BlocklistDto> _dataSourceList = [];

    public SecurityManagerForm(NodeHost host)
    {
        _buildingHost = host;

        InitializeComponent();

        // The columns are added in code because SetRow addresses cells by the names given to them
        // there.
        GenerateColumns();
        KeyPreview = true;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        LoadData();
    }

    private void LoadData()
    {
        try
        {
            // The client calls run on the thread pool while the UI thread blocks on the result, so
            // the awaited continuations don't need the blocked UI thread. Any failure inside
            // becomes null, which is reported just below.
            var dataSource = Task.Run(async () =>
            {
                try
                {
                    var blocklist = await ConfigPanel.AspClient.GetDatabaseBlocklistAsync();
                    await MarkSeenAsync(blocklist);
                    return blocklist;
                }
                catch (Exception)
                {
                    return null;
                }
            }).GetAwaiter().GetResult();

            if (dataSource == null)
            {
                MessageBox.Show("Error loading data.", "Error", MessageBoxButtons.OK);
                Close();
            }
            else
            {
                _dataSourceList = dataSource;
                RefreshDataGrid();
            }

            // Assigning Checked raises checkBox1_CheckedChanged when the value differs, which
            // writes the same value back to the host.
            enableBlocking.Checked = (bool)_buildingHost.GetSetting("BlocklistEnabled");
        }
        catch (Exception)
        {
            MessageBox.Show("Error loading data.", "Error", MessageBoxButtons.OK);
            Close();
        }
    }

    /// <summary>
    /// Tells the service that entries up to the largest Id have been seen; for Ids 3, 7 and 5 it
    /// sends 7. An empty list has no largest Id, so the call is skipped. Failures are swallowed so
    /// that loading still succeeds.
    /// </summary>
    private static async Task MarkSeenAsync(List<BlocklistDto> list)
    {
        if (list.Count == 0)
        {
            return;
        }

        try
        {
            await ConfigPanel.AspClient.MarkBlocklistSeenAsync(list.Max(x => x.Id));
        }
        catch (Exception)
        {
        }
    }

    private void RefreshDataGrid()
    {
        // Appends rows without clearing the grid; RefreshView clears it first so that a reload
        // doesn't duplicate rows.
        foreach (var dto in _dataSourceList)
        {
            var index = dataGridViewDb.Rows.Add();
            SetRow(dto, dataGridViewDb.Rows[index]);
        }
    }

    public void GenerateColumns()
    {
        DataGridViewTextBoxColumn timeColumn = new()
        {
            HeaderText = "Last blocked",
            Name = "Last blocked",
            Width = 150,
            SortMode = DataGridViewColumnSortMode.NotSortable
        };

        DataGridViewTextBoxColumn ipColumn = new()
        {
            HeaderText = "IP",
            Name = "IP",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            SortMode = DataGridViewColumnSortMode.NotSortable
        };

        dataGridViewDb.Columns.AddRange([timeColumn, ipColumn]);
    }

    public void SetRow(BlocklistDto dto, DataGridViewRow theRow)
    {
        // The Tag keeps the entry so that GetSelectedTags can recover its Id for deletion.
        theRow.Tag = dto;
        theRow.Cells["Last blocked"].Value = dto.LastBlockedUtc.ToString();
        theRow.Cells["IP"].Value = dto.Address.ToString();
    }

    private List<BlocklistDto> GetSelectedTags()
    {
        List<BlocklistDto> list = [];
        // Rows whose Tag is not a BlocklistDto are skipped.
        foreach (var selectedRow in dataGridViewDb.SelectedRows)
        {
            if (((DataGridViewRow)selectedRow).Tag is BlocklistDto item)
            {
                list.Add(item);
            }
        }

        return list;
    }

    private void RefreshView()
    {
        dataGridViewDb.Rows.Clear();
        LoadData();
    }

    private async void toolStripButtonSvgRemove_Click(object? sender, EventArgs e)
    {
        try
        {
            if (dataGridViewDb.SelectedRows.Count <= 0)
            {
                MessageBox.Show("No row has been selected.", "Info", MessageBoxButtons.OK);
                return;
            }

            var text = "IP";
            // Pluralises the prompt; two selected rows give "IPs".
            if (dataGridViewDb.SelectedRows.Count > 1)
            {
                text += "s";
            }

            var list = GetSelectedTags();
            var dialogResult = MessageBox.Show("Are you sure you want to remove the selected " + text + " from list?", "Alert", MessageBoxButtons.OKCancel);
            // The Ids are collected before the answer is checked. Deletion happens only on OK, but
            // the grid reloads either way.
            var ids = list.Select(x => x.Id).ToList();
            if (dialogResult == DialogResult.OK)
            {
                await ConfigPanel.AspClient.DeleteDatabaseBlocklistAsync(ids);
            }

            RefreshView();
        }
        catch (Exception)
        {
            MessageBox.Show("Error occurred while removing IP address.", "Error", MessageBoxButtons.OK);
        }
    }

    private void toolStripButtonSvg1_Click(object? sender, EventArgs e)
    {
        try
        {
            RefreshView();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    private async void toolStripButtonSvgAdd_Click(object? sender, EventArgs e)
    {
        try
        {
            AddSecurityLog addSecurityLog = new();
            // A null address after OK is treated as invalid input, and nothing is posted.
            if (addSecurityLog.ShowDialog() == DialogResult.OK)
            {
                if (addSecurityLog.BlacklistIPAddress == null)
                {
                    MessageBox.Show("IP Address is not in a correct format!", "Error", MessageBoxButtons.OK);
                    return;
                }

                await ConfigPanel.AspClient.PostToDatabaseBlocklistAsync(addSecurityLog.BlacklistIPAddress);
                RefreshView();
            }
        }
        catch (Exception)
        {
            MessageBox.Show("Error occured while adding IP address.", "Error", MessageBoxButtons.OK);
        }
    }

    private void SecurityManagerForm_KeyDown(object? sender, KeyEventArgs e)
    {
        try
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error occured while closing form: " + ex.Message);
        }
    }

    private void checkBox1_CheckedChanged(object? sender, EventArgs e)
    {
        // Writes the checkbox state to the host's BlocklistEnabled setting on every change,
        // including one made while loading.
        _buildingHost.SetSetting("BlocklistEnabled", enableBlocking.Checked, false);
    }

    private void toolStripEditingTools_Resize(object? sender, EventArgs e)
    {
        if (sender is ToolStrip ownerToolStrip)
        {
            // Keeps the checkbox against the strip's right edge; a 508-wide strip and a 110-wide
            // checkbox give X = 398.
            var x = ownerToolStrip.Size.Width - enableBlocking.Size.Width;
            enableBlocking.Location = enableBlocking.Location with { X = x };
        }
    }
}
