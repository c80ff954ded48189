/*
 * Shows a data-logger node's records in an embedded log grid and lets the user back up or restore
 * the node's database file. LoadControl stores the host, gives it to the log panel, builds the
 * columns and then loads rows. Backup streams the host's "Measurements2.db" into a local file the
 * user picks. Restore uploads a picked file under that name and then refreshes the grid. Both
 * handlers need LoadControl to have run first, since they read mHost; any failure, including a
 * null host, ends in an error message box that shows the exception text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    public partial class DataPanel : ConfigControlBase
    {
        private NodeHost mHost;

        public DataPanel()
        {
            InitializeComponent();
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            mHost = selectedObject;
            // Host is assigned first because AddColumns reads its node type, and columns must
            // exist before rows are loaded, since SetLogItemRow addresses cells by column name.
            counterLogPanel1.Host = selectedObject;
            counterLogPanel1.AddColumns();
            counterLogPanel1.LoadData(configuration);
        }

        private void toolStripButtonBackup_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.Filter = "SQLite Database|*.db";
                // The suggested file name is the node's name; the filter offers only .db files.
                fileDialog.FileName = mHost.Name;
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Both streams are in using blocks, so they are closed even when CopyTo
                    // throws. The exception then reaches the catch below.
                    using (var download = mHost.GetDataFile("Measurements2.db"))
                    {
                        using (var output = File.Create(fileDialog.FileName))
                        {
                            download.CopyTo(output);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, "Error downloading file." + exc, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The await sits inside the try, so a failed upload is still caught here. The grid is
        /// refreshed only after the upload finishes.
        /// </summary>
        private async void toolStripButtonRestore_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "SQLite Database|*.db";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(fileDialog.FileName))
                    {
                        await mHost.SetDataFileAsync(fileDialog.FileName, "Measurements2.db");
                        counterLogPanel1.RefreshPanel();
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, "Error uploading file. " + exc, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
