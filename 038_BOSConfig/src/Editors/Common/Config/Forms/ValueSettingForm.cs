using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.Forms
{
    /// <summary>
    /// A window with the values grid (ValueSettingPanel) of a node and all nodes below it, shown
    /// after an import so the new points' values can be checked and their templates set.
    /// </summary>
    public class ValueSettingForm : Form
    {
        private readonly NodeHost mHost;
        private readonly ValueSettingPanel mPanel = new ValueSettingPanel { Dock = DockStyle.Fill };

        public ValueSettingForm(NodeHost host)
        {
            mHost = host;
            Text = host?.Name;
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(mPanel);
        }

        /// <summary>Shows the values of the node and its descendants, filtered by the text (null for all).</summary>
        public void ShowNodeValues(string filterString)
        {
            mPanel.ShowNodeValues(mHost, true, filterString);
        }

        /// <summary>Shows the values of the given node and its descendants, filtered by the text (null for all).</summary>
        public void ShowNodeValues(NodeHost host, string filterString = null)
        {
            mPanel.ShowNodeValues(host, true, filterString);
        }
    }
}
