/*
 * Serves a sound node: Play hands the node's path to the config's PlaySound, Upload replaces the
 * node's media from a chosen file and Download saves it to disk. LoadPanel must run first; it
 * stores the same node in both Host and mThemesFolder and sets the static Configuration. Upload
 * and Download follow the same dialog, stream and error-box steps as the image panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace DorroFen.Config
{
    public class SoundPanel : UserControl, IConfigPanel
    {
        /// <summary>
        /// Holds the same node as Host; EditedObject and the Play handler read it, while Upload and
        /// Download read Host.
        /// </summary>
        private NodeHost mThemesFolder;
        private IConfig mConfig;
        private IContainer components;
        private Panel panelMain;
        private ToolStrip toolStrip2;
        private ToolStripButtonSvg toolStripButtonPlay;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButtonSvg toolStripButtonExportImgDir;
        private ToolStripButtonSvg toolStripButtonImportImgDir;

        public NodeHost Host { get; set; }

        public object EditedObject { get { return mThemesFolder; } }

        /// <summary>
        /// Static and separate from ImagesPanel.Configuration; the last LoadPanel on any SoundPanel
        /// sets it.
        /// </summary>
        public static NodeHost Configuration { get; set; }

        public SoundPanel()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            Host = selectedObject;
            mConfig = selectedObject.Config;

            mThemesFolder = selectedObject;

            Configuration = mConfig.Configuration;
        }

        /// <summary>
        /// No try/catch wraps this call, so an exception from PlaySound, or a click before
        /// LoadPanel, is not turned into an error box here.
        /// </summary>
        private void toolStripButtonPlay_Click(object sender, EventArgs e)
        {
            mConfig.PlaySound(mThemesFolder.Path);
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
                        using (Stream stream = File.OpenRead(openFileDialog.FileName))
                        {
                            Host.SetMediaFile(stream);
                            // Runs only if SetMediaFile returned without throwing, and the file
                            // stream stays open until both calls finish.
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
                // The node's name is the suggested file name, and File.Create below replaces any
                // existing file with that name.
                openFileDialog.FileName = Host.Name;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (Stream stream = Host.GetMediaFile())
                    {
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
            this.toolStrip2 = new ToolStrip();
            this.toolStripButtonPlay = new ToolStripButtonSvg();
            this.toolStripButtonExportImgDir = new ToolStripButtonSvg();
            this.toolStripButtonImportImgDir = new ToolStripButtonSvg();
            this.toolStripSeparator1 = new ToolStripSeparator();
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
            this.toolStripButtonPlay,
            this.toolStripSeparator1,
            this.toolStripButtonExportImgDir,
            this.toolStripButtonImportImgDir});
            this.toolStrip2.Location = new Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = ToolStripRenderMode.System;
            this.toolStrip2.Size = new Size(818, 25);
            this.toolStrip2.TabIndex = 2;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonPlay
            // 
            this.toolStripButtonPlay.ImageSvg = "Audio";
            this.toolStripButtonPlay.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonPlay.Name = "toolStripButtonPlay";
            this.toolStripButtonPlay.Size = new Size(49, 22);
            this.toolStripButtonPlay.Text = "Play";
            this.toolStripButtonPlay.Click += new EventHandler(this.toolStripButtonPlay_Click);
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
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 25);
            // 
            // SoundPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.panelMain);
            this.Name = "SoundPanel";
            this.Size = new Size(818, 507);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
