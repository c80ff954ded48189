/*
 * Shows a warning dialog listing each given blocklist entry as one row of last-blocked time and
 * address.
 */
using BOSCommon.Dtos;

namespace BOSConfig.Editors.General.Settings;

public partial class NewBlockedIpsForm : Form
{
    public NewBlockedIpsForm(IEnumerable<BlocklistDto> entries)
    {
        InitializeComponent();
        pictureBoxWarning.Image = SystemIcons.Warning.ToBitmap();
        foreach (var dto in entries)
        {
            listViewAddresses.Items.Add(new ListViewItem([dto.LastBlockedUtc.ToString(), dto.Address.ToString()]));
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Runs after layout so the IP column takes the rest of the list's width; a 400-pixel
        // client area gives 250.
        columnIp.Width = listViewAddresses.ClientSize.Width - columnLastBlocked.Width;
    }
}
