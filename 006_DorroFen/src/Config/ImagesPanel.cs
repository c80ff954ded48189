/*
 * Manages a node that holds image files: it can rebuild the node's subtree from a disk directory
 * or write its images out to one. LoadPanel caches the config, the node and its ImageFile
 * subnodes, and must run before the buttons are used. Import builds a detached NodeHost that
 * mirrors the directory tree, initialises it with the config and only then swaps it in with
 * ReplaceNode, so a failure while scanning leaves the current node as it was. Export walks the
 * subnode list taken at load time, so images added later are exported only after LoadPanel runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using DorroFen.MediaFile;

namespace DorroFen.Config
{
    public class ImagesPanel : UserControl, IConfigPanel
    {
        public object EditedObject { get { return mImagesNode; } }

        /// <summary>
        /// Static, so every ImagesPanel shares it and the most recent LoadPanel call decides its
        /// value.
        /// </summary>
        public static NodeHost Configuration { get; set; }

        private NodeHost mImagesNode;
        private IConfig mConfig;
        private List<NodeHost> mImagesList;
        private IContainer components;
        private Panel panelMain;
        private ToolStrip toolStrip2;
        private ToolStripButtonSvg toolStripButtonImportImgDir;
        private ToolStripButtonSvg toolStripButtonExportImgDir;

        public ImagesPanel()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mConfig = selectedObject.Config;

            mImagesNode = selectedObject;

            Configuration = mConfig.Configuration;

            // Captured once here; ExportImagesToDir reads this list rather than querying the node
            // again.
            mImagesList = mImagesNode.GetSubnodes("DorroFen.MediaFile.ImageFile, DorroFen");
        }

        private void toolStripButtonImportDir_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(this, "Are you sure you want to build images from directory? Current images will be overwritten.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

                    if (folderBrowser.ShowDialog() == DialogResult.OK)
                    {
                        // Has the same name and node object as the current node, but stays outside
                        // the tree until ReplaceNode.
                        NodeHost host = new NodeHost(mImagesNode.Name, mImagesNode.NodeObject);

                        BuildImagesFromDir(host, folderBrowser.SelectedPath);

                        // Init runs after the whole subtree has been inserted and before the
                        // replacement, so the new node is initialised with the config before it
                        // takes the old one's place.
                        host.Init(mConfig);

                        mImagesNode.ReplaceNode(host);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error importing images from directory. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonExportDir_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    ExportImagesToDir(mImagesNode, folderBrowser.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error exporting images to directory. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works depth-first: the directory's own image files are inserted first. Each subdirectory
        /// then becomes an ImageFolder child named after its last path segment and is filled the
        /// same way, so pics\icons gives a child named "icons".
        /// </summary>
        private void BuildImagesFromDir(NodeHost host, string currentDir)
        {
            BuildImages(host, currentDir);

            String[] directories = Directory.GetDirectories(currentDir);

            foreach (String dir in directories)
            {
                var tempHost = host.InsertNodeObject(Path.GetFileName(dir), new ImageFolder());
                BuildImagesFromDir(tempHost, dir);
            }
        }

        private void BuildImages(NodeHost host, string currentDir)
        {
            try
            {
                // Files are inserted grouped by extension in gif, jpg, png, svg order, not as one
                // sorted listing, and each node takes the file name with its extension.
                var fileList = new List<string>();

                string[] gifFiles = Directory.GetFiles(currentDir, "*.gif", SearchOption.TopDirectoryOnly);
                string[] jpgFiles = Directory.GetFiles(currentDir, "*.jpg", SearchOption.TopDirectoryOnly);
                string[] pngFiles = Directory.GetFiles(currentDir, "*.png", SearchOption.TopDirectoryOnly);
                string[] svgFiles = Directory.GetFiles(currentDir, "*.svg", SearchOption.TopDirectoryOnly);

                fileList.AddRange(gifFiles);
                fileList.AddRange(jpgFiles);
                fileList.AddRange(pngFiles);
                fileList.AddRange(svgFiles);

                foreach (var file in fileList)
                {
                    var newNode = host.InsertNodeObject(Path.GetFileName(file), new ImageFile());
                    newNode.SetMediaUploadFile(file);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ExportImagesToDir(NodeHost imagesHost, string pathToDir)
        {
            foreach (var node in mImagesList)
            {
                // Strips the images folder prefix from the node path to get a relative path. With
                // pathToDir "D:\out" and node path "General\Files\Images\icons\a.png", the target
                // is "D:\out\icons\a.png" in directory "D:\out\icons".
                string path = pathToDir + "\\" + node.Path.Replace(@"General\Files\Images\", "");
                string dirName = Path.GetDirectoryName(path);

                // A null directory name stops the export at this node, and nodes after it are not
                // written.
                if (dirName == null)
                {
                    return;
                }

                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }

                // Content is fetched from the config by node path, and FileMode.Create below
                // overwrites a file already on disk.
                using (Stream mediaStream = mConfig.GetMediaFile(node.Path))
                {
                    using (Stream file = File.Open(path, FileMode.Create))
                    {
                        mediaStream.CopyTo(file);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelMain = new Panel();
            this.toolStrip2 = new ToolStrip();
            this.toolStripButtonExportImgDir = new ToolStripButtonSvg();
            this.toolStripButtonImportImgDir = new ToolStripButtonSvg();
            this.panelMain.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.toolStrip2);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(818, 507);
            this.panelMain.TabIndex = 0;
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = Color.White;
            this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonExportImgDir,
            this.toolStripButtonImportImgDir});
            this.toolStrip2.Location = new Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = ToolStripRenderMode.System;
            this.toolStrip2.Size = new Size(818, 25);
            this.toolStrip2.TabIndex = 2;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonExportImgDir
            // 
            this.toolStripButtonExportImgDir.ImageSvg = "Download";
            this.toolStripButtonExportImgDir.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonExportImgDir.Name = "toolStripButtonExportImgDir";
            this.toolStripButtonExportImgDir.Size = new Size(124, 22);
            this.toolStripButtonExportImgDir.Text = "Export to directory";
            this.toolStripButtonExportImgDir.Click += new EventHandler(this.toolStripButtonExportDir_Click);
            // 
            // toolStripButtonImportImgDir
            // 
            this.toolStripButtonImportImgDir.ImageSvg = "Upload";
            this.toolStripButtonImportImgDir.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonImportImgDir.Name = "toolStripButtonImportImgDir";
            this.toolStripButtonImportImgDir.Size = new Size(142, 22);
            this.toolStripButtonImportImgDir.Text = "Import from directory";
            this.toolStripButtonImportImgDir.Click += new EventHandler(this.toolStripButtonImportDir_Click);
            // 
            // ImagesPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panelMain);
            this.Name = "ImagesPanel";
            this.Size = new Size(818, 507);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
