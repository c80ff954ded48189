namespace BOSConfig.Editors.Devices.Zwave
{
    partial class DevicesPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonDiscovery = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonRemove = new UICommon.Editors.ToolStripButtonSvg();
            toolStripDropDownButton1 = new Common.Config.Controls.ToolStripDropDownButtonSvg();
            networkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            isFailedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            removeFailedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            controllerChangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            learnModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            softResetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            resetToDefultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            ColumnNodeId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnListening = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ColumnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            panel1 = new System.Windows.Forms.Panel();
            labelPacket = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            panelProcedure = new System.Windows.Forms.Panel();
            labelProcedure = new System.Windows.Forms.Label();
            toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            panel1.SuspendLayout();
            panelProcedure.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = System.Drawing.Color.White;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonDiscovery, toolStripButtonAdd, toolStripButtonRemove, toolStripDropDownButton1 });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            toolStrip1.Size = new System.Drawing.Size(400, 27);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonDiscovery
            // 
            toolStripButtonDiscovery.ImageSvg = "Refresh";
            toolStripButtonDiscovery.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonDiscovery.Name = "toolStripButtonDiscovery";
            toolStripButtonDiscovery.Size = new System.Drawing.Size(82, 24);
            toolStripButtonDiscovery.Text = "Discovery";
            toolStripButtonDiscovery.Click += toolStripButtonDiscover_Click;
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.ImageSvg = "Add";
            toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Size = new System.Drawing.Size(79, 24);
            toolStripButtonAdd.Text = "Inclusion";
            toolStripButtonAdd.Click += toolStripButtonAdd_Click;
            // 
            // toolStripButtonRemove
            // 
            toolStripButtonRemove.ImageSvg = "Delete";
            toolStripButtonRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRemove.Name = "toolStripButtonRemove";
            toolStripButtonRemove.Size = new System.Drawing.Size(80, 24);
            toolStripButtonRemove.Text = "Exclusion";
            toolStripButtonRemove.Click += toolStripButtonRemove_Click;
            // 
            // toolStripDropDownButton1
            // 
            toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { networkToolStripMenuItem, toolStripSeparator4, isFailedToolStripMenuItem, removeFailedToolStripMenuItem, toolStripSeparator1, controllerChangeToolStripMenuItem, learnModeToolStripMenuItem, toolStripSeparator3, softResetToolStripMenuItem, resetToDefultToolStripMenuItem });
            toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            toolStripDropDownButton1.Size = new System.Drawing.Size(93, 24);
            toolStripDropDownButton1.Text = "Controller";
            toolStripDropDownButton1.ImageSvg = "Settings";
            // 
            // networkToolStripMenuItem
            // 
            networkToolStripMenuItem.Name = "networkToolStripMenuItem";
            networkToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            networkToolStripMenuItem.Text = "Network Heal";
            networkToolStripMenuItem.Click += networkToolStripMenuItem_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(168, 6);
            // 
            // isFailedToolStripMenuItem
            // 
            isFailedToolStripMenuItem.Name = "isFailedToolStripMenuItem";
            isFailedToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            isFailedToolStripMenuItem.Text = "Is Failed";
            isFailedToolStripMenuItem.Click += isFailedToolStripMenuItem_Click;
            // 
            // removeFailedToolStripMenuItem
            // 
            removeFailedToolStripMenuItem.Name = "removeFailedToolStripMenuItem";
            removeFailedToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            removeFailedToolStripMenuItem.Text = "Remove Failed";
            removeFailedToolStripMenuItem.Click += removeFailedToolStripMenuItem_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(168, 6);
            // 
            // controllerChangeToolStripMenuItem
            // 
            controllerChangeToolStripMenuItem.Name = "controllerChangeToolStripMenuItem";
            controllerChangeToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            controllerChangeToolStripMenuItem.Text = "Controller Change";
            controllerChangeToolStripMenuItem.Click += controllerChangeToolStripMenuItemSvg_Click;
            // 
            // learnModeToolStripMenuItem
            // 
            learnModeToolStripMenuItem.Name = "learnModeToolStripMenuItem";
            learnModeToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            learnModeToolStripMenuItem.Text = "Learn Mode";
            learnModeToolStripMenuItem.Click += learnModeToolStripMenuItemSvg_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(168, 6);
            // 
            // softResetToolStripMenuItem
            // 
            softResetToolStripMenuItem.Name = "softResetToolStripMenuItem";
            softResetToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            softResetToolStripMenuItem.Text = "Soft Reset";
            softResetToolStripMenuItem.Click += itemSoftReset_Click;
            // 
            // resetToDefultToolStripMenuItem
            // 
            resetToDefultToolStripMenuItem.Name = "resetToDefultToolStripMenuItem";
            resetToDefultToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            resetToDefultToolStripMenuItem.Text = "Reset to Default";
            resetToDefultToolStripMenuItem.Click += itemResetToDefault_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ColumnNodeId, ColumnName, ColumnType, ColumnListening, ColumnStatus });
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Top;
            dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            dataGridView1.Location = new System.Drawing.Point(0, 27);
            dataGridView1.Margin = new System.Windows.Forms.Padding(4);
            dataGridView1.MinimumSize = new System.Drawing.Size(400, 80);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 62;
            dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new System.Drawing.Size(400, 480);
            dataGridView1.TabIndex = 8;
            dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            // 
            // ColumnNodeId
            // 
            ColumnNodeId.DataPropertyName = "Id";
            ColumnNodeId.HeaderText = "ID";
            ColumnNodeId.MinimumWidth = 8;
            ColumnNodeId.Name = "ColumnNodeId";
            ColumnNodeId.ReadOnly = true;
            // 
            // ColumnName
            // 
            ColumnName.DataPropertyName = "Name";
            ColumnName.HeaderText = "Name";
            ColumnName.MinimumWidth = 8;
            ColumnName.Name = "ColumnName";
            ColumnName.ReadOnly = true;
            // 
            // ColumnType
            // 
            ColumnType.DataPropertyName = "ClassName";
            ColumnType.HeaderText = "Type";
            ColumnType.MinimumWidth = 8;
            ColumnType.Name = "ColumnType";
            ColumnType.ReadOnly = true;
            // 
            // ColumnListening
            // 
            ColumnListening.DataPropertyName = "Listening";
            ColumnListening.FalseValue = "Sleeping";
            ColumnListening.HeaderText = "Listening";
            ColumnListening.MinimumWidth = 8;
            ColumnListening.Name = "ColumnListening";
            ColumnListening.ReadOnly = true;
            ColumnListening.TrueValue = "Listening";
            // 
            // ColumnStatus
            // 
            ColumnStatus.DataPropertyName = "Status";
            ColumnStatus.HeaderText = "Status";
            ColumnStatus.MinimumWidth = 8;
            ColumnStatus.Name = "ColumnStatus";
            ColumnStatus.ReadOnly = true;
            // 
            // panel1
            // 
            panel1.Controls.Add(labelPacket);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 537);
            panel1.Margin = new System.Windows.Forms.Padding(4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(400, 30);
            panel1.TabIndex = 9;
            // 
            // labelPacket
            // 
            labelPacket.Dock = System.Windows.Forms.DockStyle.Bottom;
            labelPacket.Location = new System.Drawing.Point(0, 0);
            labelPacket.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelPacket.Name = "labelPacket";
            labelPacket.Size = new System.Drawing.Size(400, 30);
            labelPacket.TabIndex = 0;
            labelPacket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            button1.Dock = System.Windows.Forms.DockStyle.Right;
            button1.Location = new System.Drawing.Point(312, 0);
            button1.Margin = new System.Windows.Forms.Padding(4);
            button1.MinimumSize = new System.Drawing.Size(88, 30);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(88, 30);
            button1.TabIndex = 11;
            button1.Text = "Stop";
            button1.UseVisualStyleBackColor = true;
            button1.Click += buttonStop_Click;
            // 
            // panelProcedure
            // 
            panelProcedure.Controls.Add(button1);
            panelProcedure.Controls.Add(labelProcedure);
            panelProcedure.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelProcedure.Location = new System.Drawing.Point(0, 507);
            panelProcedure.Margin = new System.Windows.Forms.Padding(4);
            panelProcedure.MinimumSize = new System.Drawing.Size(70, 30);
            panelProcedure.Name = "panelProcedure";
            panelProcedure.Size = new System.Drawing.Size(400, 30);
            panelProcedure.TabIndex = 12;
            panelProcedure.Visible = false;
            // 
            // labelProcedure
            // 
            labelProcedure.AutoSize = false;
            labelProcedure.Dock = System.Windows.Forms.DockStyle.Fill;
            labelProcedure.Location = new System.Drawing.Point(0, 15);
            labelProcedure.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelProcedure.Name = "labelProcedure";
            labelProcedure.Size = new System.Drawing.Size(0, 15);
            labelProcedure.TabIndex = 12;
            labelProcedure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DevicesPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            Controls.Add(dataGridView1);
            Controls.Add(panelProcedure);
            Controls.Add(panel1);
            Controls.Add(toolStrip1);
            Margin = new System.Windows.Forms.Padding(4);
            MinimumSize = new System.Drawing.Size(400, 127);
            Name = "DevicesPanel";
            Size = new System.Drawing.Size(400, 567);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            panel1.ResumeLayout(false);
            panelProcedure.ResumeLayout(false);
            panelProcedure.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonRemove;
        private Common.Config.Controls.ToolStripDropDownButtonSvg toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem learnModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controllerChangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem softResetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToDefultToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridView1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDiscovery;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem networkToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelPacket;
        private System.Windows.Forms.ToolStripMenuItem isFailedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeFailedToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNodeId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnListening;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStatus;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panelProcedure;
        private System.Windows.Forms.Label labelProcedure;
    }
}
