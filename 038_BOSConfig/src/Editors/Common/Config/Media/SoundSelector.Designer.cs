namespace BOSConfig.Editors.Common.Config.Media
{
    partial class SoundSelector
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundSelector));
            this.imageListTreeviewIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonPlay = new UICommon.Editors.ToolStripButtonSvg();
            this.imageTreeView1 = new BOSConfig.Editors.Common.Config.Controls.NodeTreeView();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListTreeviewIcons
            // 
            this.imageListTreeviewIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeviewIcons.ImageStream")));
            this.imageListTreeviewIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTreeviewIcons.Images.SetKeyName(0, "");
            this.imageListTreeviewIcons.Images.SetKeyName(1, "");
            this.imageListTreeviewIcons.Images.SetKeyName(2, "");
            this.imageListTreeviewIcons.Images.SetKeyName(3, "");
            this.imageListTreeviewIcons.Images.SetKeyName(4, "");
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPlay});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(479, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonPlay
            // 
            this.toolStripButtonPlay.Enabled = false;
            this.toolStripButtonPlay.ImageSvg = "Play";
            this.toolStripButtonPlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPlay.Name = "toolStripButtonPlay";
            this.toolStripButtonPlay.Size = new System.Drawing.Size(49, 22);
            this.toolStripButtonPlay.Text = "Play";
            this.toolStripButtonPlay.Click += new System.EventHandler(this.toolStripButtonPlay_Click);
            // 
            // imageTreeView1
            // 
            this.imageTreeView1.AllowDrop = true;
            this.imageTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageTreeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.imageTreeView1.EnableEdit = false;
            this.imageTreeView1.HideSelection = false;
            this.imageTreeView1.ImageIndex = 0;
            this.imageTreeView1.ItemHeight = 18;
            this.imageTreeView1.Location = new System.Drawing.Point(0, 25);
            this.imageTreeView1.Name = "imageTreeView1";
            this.imageTreeView1.SelectedImageIndex = 0;
            this.imageTreeView1.Size = new System.Drawing.Size(479, 353);
            this.imageTreeView1.TabIndex = 3;
            this.imageTreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.imageTreeView1_AfterSelect);
            this.imageTreeView1.DoubleClick += new System.EventHandler(this.imageTreeView1_DoubleClick);
            // 
            // SoundSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.imageTreeView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "SoundSelector";
            this.Size = new System.Drawing.Size(479, 378);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ImageList imageListTreeviewIcons;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPlay;
        private BOSConfig.Editors.Common.Config.Controls.NodeTreeView imageTreeView1;
    }
}
