namespace BOSConfig.Editors.Devices.Sonos
{
	partial class SpeakersForm
	{
		private System.ComponentModel.IContainer components = null;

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
			this.checkedListBoxAddressBook = new System.Windows.Forms.CheckedListBox();
			this.editToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
			this.addToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
			this.deleteToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
			this.copyToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonSetAsCoordinator = new System.Windows.Forms.Button();
			this.labelCoordinator = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkedListBoxAddressBook
			// 
			this.checkedListBoxAddressBook.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxAddressBook.FormattingEnabled = true;
			this.checkedListBoxAddressBook.Location = new System.Drawing.Point(10, 10);
			this.checkedListBoxAddressBook.Name = "checkedListBoxAddressBook";
			this.checkedListBoxAddressBook.Size = new System.Drawing.Size(552, 239);
			this.checkedListBoxAddressBook.Sorted = true;
			this.checkedListBoxAddressBook.TabIndex = 1;
			this.checkedListBoxAddressBook.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxAddressBook_ItemCheck);
			// 
			// editToolStripMenuItemSvg
			// 
			this.editToolStripMenuItemSvg.ImageSvg = null;
			this.editToolStripMenuItemSvg.Name = "editToolStripMenuItemSvg";
			this.editToolStripMenuItemSvg.Size = new System.Drawing.Size(32, 19);
			// 
			// addToolStripMenuItemSvg
			// 
			this.addToolStripMenuItemSvg.ImageSvg = null;
			this.addToolStripMenuItemSvg.Name = "addToolStripMenuItemSvg";
			this.addToolStripMenuItemSvg.Size = new System.Drawing.Size(32, 19);
			// 
			// deleteToolStripMenuItemSvg
			// 
			this.deleteToolStripMenuItemSvg.ImageSvg = null;
			this.deleteToolStripMenuItemSvg.Name = "deleteToolStripMenuItemSvg";
			this.deleteToolStripMenuItemSvg.Size = new System.Drawing.Size(32, 19);
			// 
			// copyToolStripMenuItemSvg
			// 
			this.copyToolStripMenuItemSvg.ImageSvg = null;
			this.copyToolStripMenuItemSvg.Name = "copyToolStripMenuItemSvg";
			this.copyToolStripMenuItemSvg.Size = new System.Drawing.Size(32, 19);
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(3, 6);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(76, 19);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "Select All";
			this.checkBox1.ThreeState = true;
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckStateChanged += new System.EventHandler(this.checkBox1_CheckStateChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelCoordinator);
			this.panel1.Controls.Add(this.buttonSetAsCoordinator);
			this.panel1.Controls.Add(this.checkBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(10, 249);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(552, 92);
			this.panel1.TabIndex = 3;
			// 
			// buttonSetAsCoordinator
			// 
			this.buttonSetAsCoordinator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSetAsCoordinator.Location = new System.Drawing.Point(379, 55);
			this.buttonSetAsCoordinator.Name = "buttonSetAsCoordinator";
			this.buttonSetAsCoordinator.Size = new System.Drawing.Size(170, 30);
			this.buttonSetAsCoordinator.TabIndex = 3;
			this.buttonSetAsCoordinator.Text = "Set As Coordinator";
			this.buttonSetAsCoordinator.UseVisualStyleBackColor = true;
			this.buttonSetAsCoordinator.Click += new System.EventHandler(this.buttonSetAsCoordinator_Click);
			// 
			// labelCoordinator
			// 
			this.labelCoordinator.AutoSize = true;
			this.labelCoordinator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.150944F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelCoordinator.Location = new System.Drawing.Point(3, 30);
			this.labelCoordinator.Name = "labelCoordinator";
			this.labelCoordinator.Size = new System.Drawing.Size(101, 16);
			this.labelCoordinator.TabIndex = 4;
			this.labelCoordinator.Text = "Coordinator text";
			// 
			// SpeakersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(572, 351);
			this.Controls.Add(this.checkedListBoxAddressBook);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "SpeakersForm";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Speakers";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private UICommon.Controls.ToolStripMenuItemSvg addToolStripMenuItemSvg;
		private UICommon.Controls.ToolStripMenuItemSvg editToolStripMenuItemSvg;
		private UICommon.Controls.ToolStripMenuItemSvg deleteToolStripMenuItemSvg;
		private UICommon.Controls.ToolStripMenuItemSvg copyToolStripMenuItemSvg;
		private System.Windows.Forms.CheckedListBox checkedListBoxAddressBook;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonSetAsCoordinator;
		private System.Windows.Forms.Label labelCoordinator;
	}
}
