using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Drawing;

namespace BOSConfig.Forms
{
    partial class AboutForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Controls

        private ImageList imageList1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label labelVersionText;
        private System.Windows.Forms.Label labelDriverInfo;
        private UICommon.Helpers.HighQualitySmoothPictureBox pictureBox1;
        private Panel panel2;
        private Panel panelAbout;

        #endregion



        // Get language assembly
        private ResourceManager mResourceManager = new ResourceManager("BOSTranslations.Properties.Localization", Assembly.Load("BOSTranslations"));


        private void InitializeComponent()
        {
	        this.components = new System.ComponentModel.Container();
	        this.imageList1 = new ImageList(this.components);
	        this.panel4 = new Panel();
	        this.panel5 = new Panel();
	        this.panel6 = new Panel();
	        this.panelAbout = new Panel();
	        this.panel2 = new Panel();
	        this.labelDriverInfo = new Label();
	        this.pictureBox1 = new UICommon.Helpers.HighQualitySmoothPictureBox();
	        this.linkLabel1 = new LinkLabel();
	        this.labelVersionText = new Label();
	        this.panel6.SuspendLayout();
	        this.panelAbout.SuspendLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
	        this.SuspendLayout();

	        this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
	        this.imageList1.ImageSize = new Size(16, 16);
	        this.imageList1.TransparentColor = Color.Transparent;
	        // 
	        // panel4
	        // 
	        this.panel4.Location = new Point(0, 0);
	        this.panel4.Name = "panel4";
	        this.panel4.Size = new Size(200, 100);
	        this.panel4.TabIndex = 0;
	        // 
	        // panel5
	        // 
	        this.panel5.Location = new Point(0, 0);
	        this.panel5.Name = "panel5";
	        this.panel5.Size = new Size(200, 100);
	        this.panel5.TabIndex = 0;
	        // 
	        // panel6
	        // 
	        this.panel6.BackColor = Color.Transparent;
	        this.panel6.Controls.Add(this.panelAbout);
	        this.panel6.Dock = DockStyle.Fill;
	        this.panel6.Location = new Point(0, 0);
	        this.panel6.Name = "panel6";
	        this.panel6.Size = new Size(366, 279);
	        this.panel6.TabIndex = 101;
	        // 
	        // panelAbout
	        // 
	        this.panelAbout.Controls.Add(this.linkLabel1);
	        this.panelAbout.Controls.Add(this.labelVersionText);
	        this.panelAbout.Controls.Add(this.labelDriverInfo);
	        this.panelAbout.Controls.Add(this.pictureBox1);
	        this.panelAbout.Controls.Add(this.panel2);
	        this.panelAbout.Dock = DockStyle.Fill;
	        this.panelAbout.Location = new Point(0, 0);
	        this.panelAbout.Name = "panelAbout";
	        this.panelAbout.Padding = new Padding(5);
	        this.panelAbout.Size = new Size(366, 279);
	        this.panelAbout.TabIndex = 100;
	        // 
	        // linkLabel1
	        // 
	        this.linkLabel1.BackColor = Color.Transparent;
	        this.linkLabel1.Dock = DockStyle.Top;
	        this.linkLabel1.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
	        this.linkLabel1.ForeColor = Color.Black;
	        this.linkLabel1.LinkColor = Color.Blue;
	        this.linkLabel1.Location = new Point(5, 168);
	        this.linkLabel1.Name = "linkLabel1";
	        this.linkLabel1.Size = new Size(356, 25);
	        this.linkLabel1.TabIndex = 36;
	        this.linkLabel1.TextAlign = ContentAlignment.MiddleCenter;
	        this.linkLabel1.LinkClicked += this.linkLabel1_LinkClicked_1;
	        // 
	        // labelVersionText
	        // 
	        this.labelVersionText.BackColor = Color.Transparent;
	        this.labelVersionText.Dock = DockStyle.Top;
	        this.labelVersionText.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 238);
	        this.labelVersionText.Location = new Point(5, 143);
	        this.labelVersionText.Name = "labelVersionText";
	        this.labelVersionText.Padding = new Padding(1);
	        this.labelVersionText.Size = new Size(356, 25);
	        this.labelVersionText.TabIndex = 32;
	        this.labelVersionText.Text = "Version";
	        this.labelVersionText.TextAlign = ContentAlignment.MiddleCenter;

	        this.labelDriverInfo.BackColor = Color.Transparent;
	        this.labelDriverInfo.Dock = DockStyle.Top;
	        this.labelDriverInfo.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 238);
	        this.labelDriverInfo.Location = new Point(5, 118);
	        this.labelDriverInfo.Name = "labelDriverInfo";
	        this.labelDriverInfo.Size = new Size(356, 25);
	        this.labelDriverInfo.TabIndex = 39;
	        this.labelDriverInfo.Text = "bOS Configurator";
	        this.labelDriverInfo.TextAlign = ContentAlignment.MiddleCenter;

	        this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
	        this.pictureBox1.Dock = DockStyle.Top;
	        this.pictureBox1.Location = new Point(5, 19);
	        this.pictureBox1.Name = "pictureBox1";
	        this.pictureBox1.Size = new Size(356, 99);
	        this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
	        this.pictureBox1.TabIndex = 37;
	        this.pictureBox1.TabStop = false;

	        this.panel2.Dock = DockStyle.Top;
	        this.panel2.Location = new Point(5, 5);
	        this.panel2.Name = "panel2";
	        this.panel2.Size = new Size(356, 14);
	        this.panel2.TabIndex = 38;
	        // 
	        // AboutForm
	        // 
	        this.BackColor = Color.White;
	        this.ClientSize = new Size(366, 279);
	        this.Controls.Add(this.panel6);
	        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
	        this.MaximizeBox = false;
	        this.MinimizeBox = false;
	        this.ShowIcon = false;
	        this.StartPosition = FormStartPosition.CenterParent;
	        this.Text = "About";
	        this.KeyDown += new KeyEventHandler(this.AboutForm_KeyDown);
	        this.panel6.ResumeLayout(false);
	        this.panelAbout.ResumeLayout(false);
	        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
	        this.ResumeLayout(false);
        }



    }
}
