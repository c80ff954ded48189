using BOSCommon.Interfaces;
using System.Windows.Forms;

namespace BOSConfig.Helpers;

/// <summary>
/// Shows the notification box that is shared by the configuration backup and the configuration export/restore when
/// the server refused or aborted the operation, and tells the caller whether to continue with the local data.
/// </summary>
internal static class BackupResultPrompt
{
    /// <param name="backupResult">The outcome the server reported.</param>
    /// <param name="failedWarning">The warning of the operation—backup, export or restore—that failed, asking whether to continue.</param>
    /// <returns>True if the caller should continue with the local data, false if it should stop.</returns>
    public static bool ConfirmProceed(IWin32Window owner, BackupResult backupResult, string failedWarning)
    {
        // Callers get a yes or no answer for every outcome, so they never have to handle the
        // dialog themselves.
        switch (backupResult)
        {
            // Success continues at once and shows no dialog.
            case BackupResult.Success:
            {
                return true;
            }
            case BackupResult.Failed:
            {
                // No is the default button, so pressing Enter stops. Only an explicit Yes
                // continues with the local data.
                return MessageBox.Show(owner, failedWarning, string.Empty, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            }
            case BackupResult.ConnectionLost:
            {
                // The connection was lost while the backup was being created, maybe it finished on the server, maybe not, without the result ever being reported.
                return ShowConnectionLostWarning(owner);
            }
            case BackupResult.ServerBusy:
            {
                // The server was busy with another backup, export or restore — nothing was changed.
                return ShowServerBusyWarning(owner);
            }
            default:
            {
                // Any other result — not continuing is the safe choice.
                return false;
            }
        }
    }

    /// <returns>Always false. Don't continue if the configuration backup, export or restore was skipped because the server was busy with another one — nothing was changed.</returns>
    private static bool ShowServerBusyWarning(IWin32Window owner)
    {
        // The OK box gives no choice, so the result is false however the user closes it.
        MessageBox.Show(owner, $"The server is still busy with another configuration backup, export or restore, so nothing was changed. Please try again once it has finished.", string.Empty,
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
    }

    /// <returns>Always false. Don't continue if the connection was lost while the configuration backup was being created — the server may still be creating it, or may not have snapshotted at all.</returns>
    private static bool ShowConnectionLostWarning(IWin32Window owner)
    {
        // The message says nothing was changed, so the caller has to stop even though the server
        // may still finish the backup.
        MessageBox.Show(owner, $"The connection to the server was lost while the configuration backup was being created. The server may still be creating it, so nothing was changed. Please try again once the connection is restored.", string.Empty,
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
    }
}
