/*
 * Shows the image held in a node's "Image" setting and lets the user replace or save the node's
 * media file. LoadPanel stores the node in Host and must run before either toolbar button is used,
 * since both handlers read Host. Upload streams a chosen disk file into Host.SetMediaFile and then
 * refreshes the node's tree entry. Download copies Host.GetMediaFile into a new disk file.
 * Failures in either handler are caught and shown in an error box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Node.Common;
using BOSCommon.References;

namespace DorroFen.Config
{
    public class ImagePanel : UserControl, IConfigPanel
    {
        /// <summary>
        /// Set only by LoadPanel; a click before that throws inside the handler's try and ends in
        /// the error box.
        /// </summary>
        private NodeHost Host;
        private IContainer components;
        private Panel panelMain;
        private PictureBox pictureBox1;
        private ToolStrip toolStripFile;
        private ToolStripButtonSvg toolStripButtonExportImgDir;
        private ToolStripButtonSvg toolStripButtonImportImgDir;

        public ImagePanel()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            Host = selectedObject;

            // A setting of another type throws InvalidCastException here, while a null setting
            // casts to null.
            var image = (ImageReference)selectedObject.GetSetting("Image");

            // With no image setting, the picture box keeps whatever background it already had.
            if (image != null)
            {
                pictureBox1.BackgroundImage = (Image)(Host.Config.GetMedia(image, -1));
            }
        }

        private void toolStripButtonUpload_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = Host.NodeTypeInfo.FileTypeFilter;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!String.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        // The file stream is closed when this block exits, after both SetMediaFile
                        // and the tree refresh have run.
                        using (Stream stream = File.OpenRead(openFileDialog.FileName))
                        {
                            Host.SetMediaFile(stream);
                            Host.Config.RefreshTreeNode(Host);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error uploading file. " + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonDownload_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog openFileDialog = new SaveFileDialog();
                openFileDialog.Filter = Host.NodeTypeInfo.FileTypeFilter;
                // The node's name is the suggested file name, and the node type's filter supplies
                // the extension choices.
                openFileDialog.FileName = Host.Name;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (Stream stream = this.Host.GetMediaFile())
                    {
                        // File.Create truncates an existing file of the same name before the copy.
                        using (Stream imageStream = File.Create(openFileDialog.FileName))
                        {
                            stream.CopyTo(imageStream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error downloading file." + ex, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
            this.pictureBox1 = new PictureBox();
            this.toolStripFile = new ToolStrip();
            this.toolStripButtonExportImgDir = new ToolStripButtonSvg();
            this.toolStripButtonImportImgDir = new ToolStripButtonSvg();
            this.panelMain.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.toolStripFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.pictureBox1);
            this.panelMain.Controls.Add(this.toolStripFile);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(818, 507);
            this.panelMain.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Location = new Point(0, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(818, 482);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // toolStripFile
            // 
            this.toolStripFile.BackColor = Color.White;
            this.toolStripFile.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripFile.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonExportImgDir,
            this.toolStripButtonImportImgDir});
            this.toolStripFile.Location = new Point(0, 0);
            this.toolStripFile.Name = "toolStripFile";
            this.toolStripFile.RenderMode = ToolStripRenderMode.System;
            this.toolStripFile.Size = new Size(818, 25);
            this.toolStripFile.TabIndex = 5;
            this.toolStripFile.Text = "toolStrip2";
            // 
            // toolStripButtonExportImgDir
            // 
            this.toolStripButtonExportImgDir.ImageSvg = "Download";
            this.toolStripButtonExportImgDir.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonExportImgDir.Name = "toolStripButtonExportImgDir";
            this.toolStripButtonExportImgDir.Size = new Size(81, 22);
            this.toolStripButtonExportImgDir.Text = "Download";
            this.toolStripButtonExportImgDir.Click += new EventHandler(this.toolStripButtonDownload_Click);
            // 
            // toolStripButtonImportImgDir
            // 
            this.toolStripButtonImportImgDir.ImageSvg = "Upload";
            this.toolStripButtonImportImgDir.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonImportImgDir.Name = "toolStripButtonImportImgDir";
            this.toolStripButtonImportImgDir.Size = new Size(65, 22);
            this.toolStripButtonImportImgDir.Text = "Upload";
            this.toolStripButtonImportImgDir.Click += new EventHandler(this.toolStripButtonUpload_Click);
            // 
            // ImagePanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panelMain);
            this.Name = "ImagePanel";
            this.Size = new Size(818, 507);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.toolStripFile.ResumeLayout(false);
            this.toolStripFile.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
