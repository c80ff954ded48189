/*
 * Mirrors a node tree of sound files to and from a folder on disk. LoadPanel must run first: it
 * stores the node and its config, sets the static Configuration, and collects the SoundFile
 * subnodes that the export later walks. Import rebuilds the node from a chosen folder by
 * recursion, making one SoundFolder per subfolder and one SoundFile per mp3, then swaps the result
 * in. Export copies each collected node's media stream to a file under the chosen folder. Errors
 * from either action are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using DorroFen.MediaFile;

namespace DorroFen.Config
{
    public class SoundsPanel : UserControl, IConfigPanel
    {
        /// <summary>
        /// Null until LoadPanel has run.
        /// </summary>
        public object EditedObject
        {
            get { return mSoundsNode; }
        }

        private NodeHost mSoundsNode;

        private IConfig mConfig;

        /// <summary>
        /// Filled only by LoadPanel; the export walks this list.
        /// </summary>
        private List<NodeHost> mImagesList;

        public SoundsPanel()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mConfig = selectedObject.Config;
            mSoundsNode = selectedObject;

            Configuration = mConfig.Configuration;

            mImagesList = mSoundsNode.GetSubnodes("DorroFen.MediaFile.SoundFile, DorroFen");
        }

        private void toolStripButtonImportDir_Click(object sender, EventArgs e)
        {
            try
            {
                if (
                    MessageBox.Show(this,
                        "Are you sure you want to build images from directory? Current images will be overwritten.", "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    var fd = new FolderBrowserDialog();
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        // The tree is built under a fresh host with the same name and node object,
                        // and is handed to ReplaceNode only after every folder was read, so an
                        // exception while reading skips the replacement.
                        NodeHost nn = new NodeHost(mSoundsNode.Name, mSoundsNode.NodeObject);
                        BuildImagesFromDir(nn, fd.SelectedPath);
                        mSoundsNode.ReplaceNode(nn);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error importing images from directory. " + ex, "", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonExportDir_Click(object sender, EventArgs e)
        {
            try
            {
                var fd = new FolderBrowserDialog();
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    ExportImagesToDir(mSoundsNode, fd.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error exporting images to directory. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Depth-first: a folder's files are added before its subfolders. Each subfolder becomes a
        /// SoundFolder node named after its last path segment and is filled by the same call; for
        /// example, C:\x\Drums gives a node named Drums.
        /// </summary>
        private void BuildImagesFromDir(NodeHost host, string currentDir)
        {
            BuildImages(host, currentDir);
            foreach (var dir in Directory.GetDirectories(currentDir))
            {
                var newH = host.InsertNodeObject(System.IO.Path.GetFileName(dir), new SoundFolder());
                BuildImagesFromDir(newH, dir);
            }
        }

        private void BuildImages(NodeHost host, string currentDir)
        {
            var files = new List<string>();
            // Both patterns are queried, and Distinct drops a path listed twice, which happens
            // where the file system matches the pattern regardless of case.
            string[] smallFiles = Directory.GetFiles(currentDir, "*.mp3", SearchOption.TopDirectoryOnly);
            string[] bigFiles = Directory.GetFiles(currentDir, "*.MP3", SearchOption.TopDirectoryOnly);
            files.AddRange(smallFiles);
            files.AddRange(bigFiles);
            foreach (var file in files.Distinct())
            {
                var newH = host.InsertNodeObject(System.IO.Path.GetFileName(file), new SoundFile());
                // The node records the disk path through SetMediaUploadFile; the file content is
                // not read here.
                newH.SetMediaUploadFile(file);
            }
        }

        public void ExportImagesToDir(NodeHost imagesHost, string pathToDir)
        {
            foreach (var image in mImagesList)
            {
                // Strips the node-tree prefix so the tree layout is kept under the target, e.g.
                // General\Files\Sounds\Intro\a.mp3 with target D:\out gives D:\out\Intro\a.mp3.
                var newPath = pathToDir + "\\" + image.Path.Replace(@"General\Files\Sounds\", "");
                var dir = Path.GetDirectoryName(newPath);
                // A path without a directory part ends the whole export, and later nodes are not
                // written.
                if (dir == null)
                {
                    return;
                }
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                using (var inp = mConfig.GetMediaFile(image.Path))
                {
                    // FileMode.Create overwrites an existing file of the same name.
                    using (var outp = File.Open(newPath, FileMode.Create))
                    {
                        inp.CopyTo(outp);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so the last LoadPanel call on any instance decides the value that every instance
        /// sees.
        /// </summary>
        public static NodeHost Configuration { get; set; }

        private IContainer components = null;
        private Panel panelMain;
        private ToolStrip toolStrip3;
        private ToolStripButtonSvg toolStripButton1;
        private ToolStripButtonSvg toolStripButton2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelMain = new Panel();
            this.toolStrip3 = new ToolStrip();
            this.toolStripButton2 = new ToolStripButtonSvg();
            this.toolStripButton1 = new ToolStripButtonSvg();
            this.panelMain.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = Color.White;
            this.panelMain.Controls.Add(this.toolStrip3);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(818, 507);
            this.panelMain.TabIndex = 0;
            // 
            // toolStrip3
            // 
            this.toolStrip3.BackColor = Color.White;
            this.toolStrip3.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip3.Items.AddRange(new ToolStripItem[] {
                this.toolStripButton2,
                this.toolStripButton1});
            this.toolStrip3.Location = new Point(0, 0);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.RenderMode = ToolStripRenderMode.System;
            this.toolStrip3.Size = new Size(818, 25);
            this.toolStrip3.TabIndex = 3;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.ImageSvg = "Download";
            this.toolStripButton2.ImageTransparentColor = Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new Size(124, 22);
            this.toolStripButton2.Text = "Export to directory";
            this.toolStripButton2.Click += new EventHandler(this.toolStripButtonExportDir_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.ImageSvg = "Upload";
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(142, 22);
            this.toolStripButton1.Text = "Import from directory";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButtonImportDir_Click);
            // 
            // SoundsPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panelMain);
            this.Name = "SoundsPanel";
            this.Size = new Size(818, 507);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
