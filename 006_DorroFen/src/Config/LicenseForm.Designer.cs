namespace DorroFen.Config
{
    partial class LicenseForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            toolStrip4 = new System.Windows.Forms.ToolStrip();
            toolStripButtonReport = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonRegister = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonUpgrade = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonUpdate = new UICommon.Editors.ToolStripButtonSvg();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonRefresh = new UICommon.Editors.ToolStripButtonSvg();
            toolStrip4.SuspendLayout();
            SuspendLayout();
            // 
            // propertyGrid1
            // 
            propertyGrid1.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid1.Location = new System.Drawing.Point(10, 35);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            propertyGrid1.Size = new System.Drawing.Size(372, 400);
            propertyGrid1.TabIndex = 114;
            propertyGrid1.ToolbarVisible = false;
            // 
            // toolStrip4
            // 
            toolStrip4.BackColor = System.Drawing.Color.White;
            toolStrip4.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonReport, toolStripButtonRegister, toolStripButtonUpgrade, toolStripButtonUpdate, toolStripSeparator1, toolStripButtonRefresh });
            toolStrip4.Location = new System.Drawing.Point(10, 10);
            toolStrip4.Name = "toolStrip4";
            toolStrip4.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip4.Size = new System.Drawing.Size(372, 25);
            toolStrip4.TabIndex = 115;
            toolStrip4.Text = "toolStrip4";
            // 
            // toolStripButtonReport
            // 
            toolStripButtonReport.ImageSvg = "Up";
            toolStripButtonReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonReport.Name = "toolStripButtonReport";
            toolStripButtonReport.Size = new System.Drawing.Size(90, 22);
            toolStripButtonReport.Text = "Report Error";
            toolStripButtonReport.ToolTipText = "Send license error report";
            toolStripButtonReport.Visible = false;
            toolStripButtonReport.Click += toolStripButtonReport_Click;
            // 
            // toolStripButtonRegister
            // 
            toolStripButtonRegister.ImageSvg = "Add";
            toolStripButtonRegister.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRegister.Name = "toolStripButtonRegister";
            toolStripButtonRegister.Size = new System.Drawing.Size(69, 22);
            toolStripButtonRegister.Text = "Register";
            toolStripButtonRegister.ToolTipText = "Register new controller";
            toolStripButtonRegister.Visible = false;
            toolStripButtonRegister.Click += toolStripButtonRegister_Click;
            // 
            // toolStripButtonUpgrade
            // 
            toolStripButtonUpgrade.ImageSvg = "New";
            toolStripButtonUpgrade.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUpgrade.Name = "toolStripButtonUpgrade";
            toolStripButtonUpgrade.Size = new System.Drawing.Size(47, 22);
            toolStripButtonUpgrade.Text = "Buy";
            toolStripButtonUpgrade.ToolTipText = "Buy license or additional users";
            toolStripButtonUpgrade.Visible = false;
            toolStripButtonUpgrade.Click += buttonUpgradeLicense_Click;
            // 
            // toolStripButtonUpdate
            // 
            toolStripButtonUpdate.ImageSvg = "Edit";
            toolStripButtonUpdate.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUpdate.Name = "toolStripButtonUpdate";
            toolStripButtonUpdate.Size = new System.Drawing.Size(47, 22);
            toolStripButtonUpdate.Text = "Edit";
            toolStripButtonUpdate.ToolTipText = "Edit controller access details";
            toolStripButtonUpdate.Visible = false;
            toolStripButtonUpdate.Click += toolStripButtonClaim_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonRefresh
            // 
            toolStripButtonRefresh.ImageSvg = "Refresh";
            toolStripButtonRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            toolStripButtonRefresh.Size = new System.Drawing.Size(66, 22);
            toolStripButtonRefresh.Text = "Refresh";
            toolStripButtonRefresh.Click += toolStripButtonRefresh_Click;
            // 
            // LicenseForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(392, 445);
            Controls.Add(propertyGrid1);
            Controls.Add(toolStrip4);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            Name = "LicenseForm";
            Padding = new System.Windows.Forms.Padding(10);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            toolStrip4.ResumeLayout(false);
            toolStrip4.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ToolStrip toolStrip4;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUpgrade;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUpdate;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonRegister;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonReport;
    }
}
