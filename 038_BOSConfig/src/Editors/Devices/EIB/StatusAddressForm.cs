using BOSCommon.Node.Common;
using RenriLia.EIB.Common;

namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>
    /// Picks a data point's status address(es) from the other data points of its KNX node: each is
    /// listed with its group address, and the ticked ones' addresses, joined by commas, are the value.
    /// </summary>
    public class StatusAddressForm : Form
    {
        private readonly CheckedListBox mList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly List<string> mAddresses = new List<string>();

        public StatusAddressForm()
        {
            Text = "Status Address";
            Size = new Size(420, 480);
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(mList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The ticked data points' addresses ("1/2/3,1/2/4").</summary>
        public string Value => string.Join(",", mList.CheckedIndices.Cast<int>().Select(i => mAddresses[i]));

        /// <summary>Lists the data points of the KNX node with an address; those of the node's current status addresses are ticked.</summary>
        public void Init(NodeHost knx, NodeHost node)
        {
            var current = ((node?.NodeObject as EIBDataPoint)?.StatusAddress ?? "").Split(',').Select(a => a.Trim()).ToList();
            foreach (var host in knx?.GetNodeWithDescendants() ?? new List<NodeHost>())
            {
                if (host != node && host.NodeObject is EIBDataPoint point && !string.IsNullOrEmpty(point.Address))
                {
                    mAddresses.Add(point.Address);
                    mList.Items.Add($"{host.Path} ({point.Address})", current.Contains(point.Address));
                }
            }
        }
    }
}
