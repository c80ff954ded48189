/*
 * Toolbar control that keeps the node passed to LoadPanel and opens a modal ImportForm or
 * LearnForm for that node when the matching button is clicked; if LoadPanel has not run, both
 * forms receive null.
 */
using BOSCommon.Node.Common;
using BOSCommon.Config;
using BOSConfig.Editors.Devices.GC100.Forms;
using System;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.GC100
{
    public partial class DeviceStrip : UserControl, IConfigStrip
    {
        private NodeHost mHost;

        public DeviceStrip()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mHost = selectedObject;
        }

        private void toolStripButtonImport_Click(object sender, EventArgs e)
        {
            new ImportForm(mHost).ShowDialog();
        }

        private void toolStripButtonLearn_Click(object sender, EventArgs e)
        {
            new LearnForm(mHost).ShowDialog();
        }
    }
}
