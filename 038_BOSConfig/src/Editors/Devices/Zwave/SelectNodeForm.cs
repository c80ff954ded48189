using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Devices.Zwave
{
    /// <summary>
    /// Picks the node (and, for a multichannel association, the end point) an association group
    /// points at: the other nodes of the controller, by node id.
    /// </summary>
    public class SelectNodeForm : Form
    {
        private readonly ListBox mNodes = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly NumericUpDown mChannel = new NumericUpDown { Dock = DockStyle.Bottom, Maximum = 127 };

        public SelectNodeForm(bool multiChannel)
        {
            Text = "Select Node";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 300);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(mNodes);
            if (multiChannel)
            {
                Controls.Add(mChannel);
                Controls.Add(new Label { Text = "End point", Dock = DockStyle.Bottom, Height = 18 });
            }

            Controls.Add(ok);
            AcceptButton = ok;
            mNodes.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
        }

        /// <summary>The chosen node's id.</summary>
        public byte NodeId => mNodes.SelectedItem is NodeItem item ? item.Id : (byte)0;

        /// <summary>The chosen end point (0 for the node itself).</summary>
        public byte Channel => (byte)mChannel.Value;

        /// <summary>Lists the nodes under the controller, leaving out the node with <paramref name="nodeId"/>.</summary>
        public void FillListBox(NodeHost controller, byte nodeId)
        {
            foreach (NodeHost node in controller.GetChildren().Where(x => x.GetSetting("NodeId") is byte id && id != nodeId))
            {
                mNodes.Items.Add(new NodeItem((byte)node.GetSetting("NodeId"), node.Name));
            }
        }

        private sealed class NodeItem
        {
            public NodeItem(byte id, string name)
            {
                Id = id;
                Name = name;
            }

            public byte Id { get; }

            public string Name { get; }

            public override string ToString() => Id + " " + Name;
        }
    }
}
