/*
 * Modal dialog that asks for a scene sync mode and exposes the choice in SelectedSyncOption after
 * OK.
 */
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;

namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors;

public partial class SyncForm : Form
{
    public SceneSyncEnum SelectedSyncOption;

    public SyncForm(bool showSecondDialog = true)
    {
        InitializeComponent();

        toolTip1.SetToolTip(radioButtonSyncType, "Add missing, remove extras.");
        toolTip1.SetToolTip(radioButtonAddType, "Add missing only.");
    }

    /// <summary>
    /// SelectedSyncOption is set only here, so after Cancel it keeps its default value.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        if (radioButtonSyncType.Checked)
        {
            // Sync maps to SyncList and Add maps to AddMissing, matching the tooltips set in the
            // constructor.
            SelectedSyncOption = SceneSyncEnum.SyncList;
        }
        else
        {
            SelectedSyncOption = SceneSyncEnum.AddMissing;
        }

        DialogResult = DialogResult.OK;
    }


    private void buttonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }
}
