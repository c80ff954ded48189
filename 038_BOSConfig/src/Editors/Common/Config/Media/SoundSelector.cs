/*
 * Lets the user pick a sound from the General\Files\Sounds node of a configuration, shown as a
 * tree, and play .mp3 entries. ShowData must run first: it stores the config and sounds node that
 * the selection and play handlers rely on, then selects the current value. Selecting a node stores
 * its path relative to the sounds node in SelectedItem, and a double-click is passed on through
 * BitmapSelectorDoubleClick.
 */
using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Interfaces;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using System;
using BOSCommon;
using System.IO;
using System.Windows.Forms;
using UICommon.Editors;

namespace BOSConfig.Editors.Common.Config.Media
{
    public partial class SoundSelector : UserControl
    {
        public NodeHost mSoundsHost;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedItem { get; set; }

        private IConfig mConfig;

        public delegate void BitmapSelectorDoubleClickDelegate(object sender, EventArgs e);

        public event BitmapSelectorDoubleClickDelegate BitmapSelectorDoubleClick;

        public void ShowData(string currentValue, bool onForm, IConfig config)
        {
            mConfig = config;
            mSoundsHost = config.Configuration.GetNode(@"General\Files\Sounds", true);
            imageTreeView1.ShowConfiguration(config, mSoundsHost,  false);
            // currentValue is relative to the sounds node, so "alarm.mp3" becomes the sounds node
            // path plus "\alarm.mp3".
            imageTreeView1.SelectPath(mSoundsHost.Path + "\\" + currentValue);
         }

        private void imageTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Removing the sounds node path and its trailing backslash leaves the relative path,
            // the inverse of what ShowData builds.
            SelectedItem = ((NodeHost)imageTreeView1.SelectedNode.Tag).Path.Replace(mSoundsHost.Path+"\\","");
            // Play is enabled for a file whose extension is ".mp3", in any letter case.
            if (((NodeHost)imageTreeView1.SelectedNode.Tag).Path.EndsWith(".mp3", System.StringComparison.OrdinalIgnoreCase))
            {
                toolStripButtonPlay.Enabled = true;
            }
            else
            {
                toolStripButtonPlay.Enabled = false;
            }
        }

        private void imageTreeView1_DoubleClick(object sender, EventArgs e)
        {
            if (BitmapSelectorDoubleClick != null)
            {
                BitmapSelectorDoubleClick(this, e);
            }
        }

        public SoundSelector()
        {
            InitializeComponent();
        }

        private void toolStripButtonPlay_Click(object sender, EventArgs e)
        {
            // The full node path is played, not the relative SelectedItem.
            mConfig.PlaySound(((NodeHost)imageTreeView1.SelectedNode.Tag).Path);
          }

    }
}
