namespace BOSConfig.Editors.Devices.MQTT
{
    partial class ClientsPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnClientId;
        private System.Windows.Forms.DataGridViewTextBoxColumn LastTopic;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLastMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLastMessageTime;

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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LastTopic = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLastMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLastMessageTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelPacket = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnClientId,
            this.LastTopic,
            this.ColumnLastMessage,
            this.ColumnLastMessageTime});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MinimumSize = new System.Drawing.Size(400, 80);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 62;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(400, 389);
            this.dataGridView1.TabIndex = 8;
            // 
            // ColumnClientId
            // 
            this.ColumnClientId.DataPropertyName = "ClientId";
            this.ColumnClientId.FillWeight = 20F;
            this.ColumnClientId.HeaderText = "Client ID";
            this.ColumnClientId.MinimumWidth = 8;
            this.ColumnClientId.Name = "ColumnClientId";
            this.ColumnClientId.ReadOnly = true;
            // 
            // LastTopic
            // 
            this.LastTopic.DataPropertyName = "LastTopic";
            this.LastTopic.FillWeight = 30F;
            this.LastTopic.HeaderText = "Last Topic";
            this.LastTopic.MinimumWidth = 8;
            this.LastTopic.Name = "LastTopic";
            this.LastTopic.ReadOnly = true;
            // 
            // ColumnLastMessage
            // 
            this.ColumnLastMessage.DataPropertyName = "LastMessage";
            this.ColumnLastMessage.FillWeight = 30F;
            this.ColumnLastMessage.HeaderText = "Last Message";
            this.ColumnLastMessage.MinimumWidth = 8;
            this.ColumnLastMessage.Name = "ColumnLastMessage";
            this.ColumnLastMessage.ReadOnly = true;
            // 
            // ColumnLastMessageTime
            // 
            this.ColumnLastMessageTime.DataPropertyName = "LastMessageTime";
            this.ColumnLastMessageTime.FillWeight = 20F;
            this.ColumnLastMessageTime.HeaderText = "Last Message Time";
            this.ColumnLastMessageTime.MinimumWidth = 8;
            this.ColumnLastMessageTime.Name = "ColumnLastMessageTime";
            this.ColumnLastMessageTime.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelPacket);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 389);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 30);
            this.panel1.TabIndex = 9;
            // 
            // labelPacket
            // 
            this.labelPacket.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelPacket.Location = new System.Drawing.Point(0, 0);
            this.labelPacket.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPacket.Name = "labelPacket";
            this.labelPacket.Size = new System.Drawing.Size(400, 30);
            this.labelPacket.TabIndex = 0;
            this.labelPacket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ClientsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dataGridView1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(400, 110);
            this.Name = "ClientsPanel";
            this.Size = new System.Drawing.Size(400, 419);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelPacket;
    }
}
