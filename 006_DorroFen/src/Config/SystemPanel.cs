/*
 * Panel with reboot and shutdown buttons. After a Yes in a confirmation box, each button asks the
 * node set by LoadPanel to run RebootServer or ShutdownServer.
 */
using System.Windows.Forms;

using BOSCommon.Config;
using BOSCommon.Node.Common;

namespace DorroFen.Config {
    public partial class SystemPanel : UserControl, IConfigPanel {
        /// <summary>
        /// Null until LoadPanel runs.
        /// </summary>
        private NodeHost mNode;

        public SystemPanel() {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject) {
            mNode = selectedObject;
        }

        private void toolStripButtonReboot_Click(object sender, System.EventArgs e) {
            // The message box is given no owner window, and any answer but Yes sends nothing to
            // the node.
            if (MessageBox.Show("Are your sure you want to reboot the server?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
                mNode.CallFunction("RebootServer");
            }
        }

        private void toolStripButtonShutdown_Click(object sender, System.EventArgs e) {
            if (MessageBox.Show("Are your sure you want to shutdown the server?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes) {
                mNode.CallFunction("ShutdownServer");
            }
        }
    }
}
