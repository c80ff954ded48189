/*
 * Shows a logger node's records in an embedded LogPanel and lets the user back up or restore the
 * node's Measurements.db file through file dialogs. LoadControl stores the node host that both
 * toolbar handlers use, so it must run before either button is clicked. A failure in either
 * transfer is caught and reported in a message box that includes the exception text.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BOSCommon.Config.Controls;
using BOSCommon.Config.Interfaces;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using Newtonsoft.Json;

#endregion

namespace RenriLia.Tasks.Config.DataLoggerEditors
{
    public partial class DataPanel : ConfigControlBase
    {
        public DataPanel()
        {
            InitializeComponent();
        }

        public override bool Docked => true;
        private NodeHost mHost;


        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            // The host is kept for the Backup and Restore handlers and is also given to the log
            // panel before it loads.
            mHost = selectedObject;
            counterLogPanel1.Host = selectedObject;
            counterLogPanel1.LoadData(configuration);
        }


        private void toolStripButtonBackup_Click(object sender, EventArgs e)
        {
            try
            {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "SQLite Database|*.db";
                // The node's name is the suggested file name, and the dialog filter limits the
                // choice to .db files.
                saveFileDialog.FileName = mHost.Name;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (Stream stream = mHost.GetDataFile("Measurements.db"))
                    {
                        // File.Create overwrites an existing file at the chosen path, and both
                        // streams are disposed after the copy.
                        using (Stream output = File.Create(saveFileDialog.FileName))
                        {
                            stream.CopyTo(output);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Concatenating ex appends its full ToString, including the stack trace, to the
                // message.
                MessageBox.Show(this, "Error downloading file." + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonRestore_Click(object sender, EventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "SQLite Database|*.db";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        using (Stream localFile = File.OpenRead(openFileDialog.FileName))
                        {
                            // The local file stays open only for the duration of the upload call.
                            mHost.SetDataFile(localFile, "Measurements.db");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error uploading file. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
