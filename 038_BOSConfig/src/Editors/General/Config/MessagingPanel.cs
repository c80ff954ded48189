/*
 * Shows the node's message log in a read-only grid of four fixed columns, filled from the node's
 * GetMessageLog. LoadControl registers the panel with the configuration as a subnode manager, so
 * PropertyChanged receives node notifications and reloads the grid when this node's log changes.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using DorroFen.Helpers;

namespace BOSConfig.Editors.General.Config
{
    /// <summary>
    /// Messaging's "Last Messages" (shown while GSM is on): the SMS the modem sent and received since the server
    /// started (the node's GetMessageLog), read again when the node tells that its log changed (MeesageLogChanged).
    /// </summary>
    public class MessagingPanel : ConfigControlBase, ISubnodeManager
    {
        private readonly DataGridView mGrid = new DataGridView
        {
            Dock = DockStyle.Fill, Name = "gridMessages", ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoGenerateColumns = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };

        public MessagingPanel()
        {
            // With AutoGenerateColumns off, only these four properties of each log entry appear,
            // bound by DataPropertyName.
            foreach (var (property, header) in new[] { ("MessageDateTime", "Time"), ("InOut", "In/Out"), ("Number", "Number"), ("Text", "Text") })
            {
                mGrid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = header });
            }

            Controls.Add(mGrid);
            Size = new Size(470, 200);
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // Without this registration PropertyChanged is never called, and the grid would keep
            // the log as first read.
            selectedObject.Config.RegisterSubnodeManager(this);
            ShowLog();
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // Notifications for other nodes, or for other properties of this node, are ignored.
            if (objectName == Host.Path && propertyName == "MeesageLogChanged")
            {
                ShowLog();
            }
        }

        private void ShowLog()
        {
            // Each read replaces the grid's whole data source with the list the node returns,
            // rather than appending to the rows already shown.
            mGrid.DataSource = (List<SMSMessageLog>)Host.CallFunction("GetMessageLog");
        }
    }
}
