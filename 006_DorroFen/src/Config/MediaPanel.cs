/*
 * Toolbar panel for a media node that reloads default images and sounds through the node.
 * LoadPanel stores the node and its config and publishes the config's Configuration in a static
 * property shared by every instance. Both buttons ask for confirmation first. They then call the
 * node's LoadDefaultImages with a flag, false to merge and true to replace, and reset the node's
 * icons and refresh its tree entry. Any exception is shown in a message box.
 */
using System;
using System.Windows.Forms;

using BOSCommon;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace DorroFen.Config {
    public partial class MediaPanel : UserControl, IConfigPanel {
        private NodeHost   mImagesNode;
        private IConfig    mConfig;

        public object EditedObject {
            get { return mImagesNode; }
        }

        /// <summary>
        /// Because this is static, the last panel loaded overwrites it for all instances.
        /// </summary>
        public static NodeHost Configuration { get; set; }

        public MediaPanel() {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject) {
            mConfig     = selectedObject.Config;
            mImagesNode = selectedObject;
            Configuration = mConfig.Configuration;
        }

        private void toolStripButtonMergeDefault_Click(object sender, EventArgs e) {
            try {
                if (MessageBox.Show(this, "Are you sure you want merge default images and sounds? Default images and sounds will be overwritten.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
                    // After a Yes, the icons are reset and the tree refreshed only if this call
                    // returns without throwing.
                    mImagesNode.CallFunction("LoadDefaultImages", false);

                    mImagesNode.ResetIcons();
                    mConfig.RefreshTreeNode(mImagesNode);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Error importing images from directory. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonLoadDefault_Click(object sender, EventArgs e) {
            try {
                if (MessageBox.Show(this, "Are you sure you want load default images and sounds? Existing images and sounds will be deleted.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes) {
                    mImagesNode.CallFunction("LoadDefaultImages", true);

                    mImagesNode.ResetIcons();
                    mConfig.RefreshTreeNode(mImagesNode);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(this, "Error importing images from directory. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
