namespace BOSConfig.Editors.Devices.BACnet
{
	partial class BACnetAddressEditorForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_addressTypeLabel = new System.Windows.Forms.Label();
			_addressTypeComboBox = new System.Windows.Forms.ComboBox();
			_networkNumberLabel = new System.Windows.Forms.Label();
			_networkNumberInput = new System.Windows.Forms.NumericUpDown();
			_ipAddressLabel = new System.Windows.Forms.Label();
			_ipAddressTextBox = new System.Windows.Forms.TextBox();
			_portLabel = new System.Windows.Forms.Label();
			_portInput = new System.Windows.Forms.NumericUpDown();
			_mstpMacLabel = new System.Windows.Forms.Label();
			_mstpMacInput = new System.Windows.Forms.NumericUpDown();
			_ethernetMacLabel = new System.Windows.Forms.Label();
			_ethernetMacTextBox = new System.Windows.Forms.TextBox();
			_ipv6AddressLabel = new System.Windows.Forms.Label();
			_ipv6AddressTextBox = new System.Windows.Forms.TextBox();
			_routedSourceLabel = new System.Windows.Forms.Label();
			_routedSourceTextBox = new System.Windows.Forms.TextBox();
			_buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
			_okButton = new System.Windows.Forms.Button();
			_cancelButton = new System.Windows.Forms.Button();
			_tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)_networkNumberInput).BeginInit();
			((System.ComponentModel.ISupportInitialize)_portInput).BeginInit();
			((System.ComponentModel.ISupportInitialize)_mstpMacInput).BeginInit();
			_buttonPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.ColumnCount = 2;
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_addressTypeLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_addressTypeComboBox, 1, 0);
			_tableLayoutPanel.Controls.Add(_networkNumberLabel, 0, 1);
			_tableLayoutPanel.Controls.Add(_networkNumberInput, 1, 1);
			_tableLayoutPanel.Controls.Add(_ipAddressLabel, 0, 2);
			_tableLayoutPanel.Controls.Add(_ipAddressTextBox, 1, 2);
			_tableLayoutPanel.Controls.Add(_portLabel, 0, 3);
			_tableLayoutPanel.Controls.Add(_portInput, 1, 3);
			_tableLayoutPanel.Controls.Add(_mstpMacLabel, 0, 4);
			_tableLayoutPanel.Controls.Add(_mstpMacInput, 1, 4);
			_tableLayoutPanel.Controls.Add(_ethernetMacLabel, 0, 5);
			_tableLayoutPanel.Controls.Add(_ethernetMacTextBox, 1, 5);
			_tableLayoutPanel.Controls.Add(_ipv6AddressLabel, 0, 6);
			_tableLayoutPanel.Controls.Add(_ipv6AddressTextBox, 1, 6);
			_tableLayoutPanel.Controls.Add(_routedSourceLabel, 0, 7);
			_tableLayoutPanel.Controls.Add(_routedSourceTextBox, 1, 7);
			_tableLayoutPanel.Controls.Add(_buttonPanel, 0, 9);
			_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
			_tableLayoutPanel.RowCount = 10;
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			_tableLayoutPanel.Size = new System.Drawing.Size(420, 292);
			_tableLayoutPanel.TabIndex = 0;
			// 
			// _addressTypeLabel
			// 
			_addressTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_addressTypeLabel.AutoSize = true;
			_addressTypeLabel.Location = new System.Drawing.Point(13, 16);
			_addressTypeLabel.Name = "_addressTypeLabel";
			_addressTypeLabel.Size = new System.Drawing.Size(69, 15);
			_addressTypeLabel.TabIndex = 0;
			_addressTypeLabel.Text = "Connection";
			// 
			// _addressTypeComboBox
			// 
			_addressTypeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_addressTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			_addressTypeComboBox.FormattingEnabled = true;
			_addressTypeComboBox.Location = new System.Drawing.Point(148, 13);
			_addressTypeComboBox.Name = "_addressTypeComboBox";
			_addressTypeComboBox.Size = new System.Drawing.Size(259, 23);
			_addressTypeComboBox.TabIndex = 1;
			_addressTypeComboBox.SelectedIndexChanged += _addressTypeComboBox_SelectedIndexChanged;
			// 
			// _networkNumberLabel
			// 
			_networkNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_networkNumberLabel.AutoSize = true;
			_networkNumberLabel.Location = new System.Drawing.Point(13, 44);
			_networkNumberLabel.Name = "_networkNumberLabel";
			_networkNumberLabel.Size = new System.Drawing.Size(96, 15);
			_networkNumberLabel.TabIndex = 2;
			_networkNumberLabel.Text = "Network number";
			// 
			// _networkNumberInput
			// 
			_networkNumberInput.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_networkNumberInput.Location = new System.Drawing.Point(148, 41);
			_networkNumberInput.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			_networkNumberInput.Name = "_networkNumberInput";
			_networkNumberInput.Size = new System.Drawing.Size(110, 23);
			_networkNumberInput.TabIndex = 3;
			// 
			// _ipAddressLabel
			// 
			_ipAddressLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_ipAddressLabel.AutoSize = true;
			_ipAddressLabel.Location = new System.Drawing.Point(13, 72);
			_ipAddressLabel.Name = "_ipAddressLabel";
			_ipAddressLabel.Size = new System.Drawing.Size(62, 15);
			_ipAddressLabel.TabIndex = 4;
			_ipAddressLabel.Text = "IP address";
			// 
			// _ipAddressTextBox
			// 
			_ipAddressTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_ipAddressTextBox.Location = new System.Drawing.Point(148, 69);
			_ipAddressTextBox.Name = "_ipAddressTextBox";
			_ipAddressTextBox.Size = new System.Drawing.Size(259, 23);
			_ipAddressTextBox.TabIndex = 5;
			// 
			// _portLabel
			// 
			_portLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_portLabel.AutoSize = true;
			_portLabel.Location = new System.Drawing.Point(13, 100);
			_portLabel.Name = "_portLabel";
			_portLabel.Size = new System.Drawing.Size(29, 15);
			_portLabel.TabIndex = 6;
			_portLabel.Text = "Port";
			// 
			// _portInput
			// 
			_portInput.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_portInput.Location = new System.Drawing.Point(148, 97);
			_portInput.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			_portInput.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			_portInput.Name = "_portInput";
			_portInput.Size = new System.Drawing.Size(110, 23);
			_portInput.TabIndex = 7;
			_portInput.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// _mstpMacLabel
			// 
			_mstpMacLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_mstpMacLabel.AutoSize = true;
			_mstpMacLabel.Location = new System.Drawing.Point(13, 128);
			_mstpMacLabel.Name = "_mstpMacLabel";
			_mstpMacLabel.Size = new System.Drawing.Size(68, 15);
			_mstpMacLabel.TabIndex = 8;
			_mstpMacLabel.Text = "MS/TP MAC";
			// 
			// _mstpMacInput
			// 
			_mstpMacInput.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_mstpMacInput.Location = new System.Drawing.Point(148, 125);
			_mstpMacInput.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			_mstpMacInput.Name = "_mstpMacInput";
			_mstpMacInput.Size = new System.Drawing.Size(110, 23);
			_mstpMacInput.TabIndex = 9;
			// 
			// _ethernetMacLabel
			// 
			_ethernetMacLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_ethernetMacLabel.AutoSize = true;
			_ethernetMacLabel.Location = new System.Drawing.Point(13, 156);
			_ethernetMacLabel.Name = "_ethernetMacLabel";
			_ethernetMacLabel.Size = new System.Drawing.Size(79, 15);
			_ethernetMacLabel.TabIndex = 10;
			_ethernetMacLabel.Text = "Ethernet MAC";
			// 
			// _ethernetMacTextBox
			// 
			_ethernetMacTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_ethernetMacTextBox.Location = new System.Drawing.Point(148, 153);
			_ethernetMacTextBox.Name = "_ethernetMacTextBox";
			_ethernetMacTextBox.Size = new System.Drawing.Size(259, 23);
			_ethernetMacTextBox.TabIndex = 11;
			// 
			// _ipv6AddressLabel
			// 
			_ipv6AddressLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_ipv6AddressLabel.AutoSize = true;
			_ipv6AddressLabel.Location = new System.Drawing.Point(13, 184);
			_ipv6AddressLabel.Name = "_ipv6AddressLabel";
			_ipv6AddressLabel.Size = new System.Drawing.Size(73, 15);
			_ipv6AddressLabel.TabIndex = 12;
			_ipv6AddressLabel.Text = "IPv6 address";
			// 
			// _ipv6AddressTextBox
			// 
			_ipv6AddressTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_ipv6AddressTextBox.Location = new System.Drawing.Point(148, 181);
			_ipv6AddressTextBox.Name = "_ipv6AddressTextBox";
			_ipv6AddressTextBox.Size = new System.Drawing.Size(259, 23);
			_ipv6AddressTextBox.TabIndex = 13;
			// 
			// _routedSourceLabel
			// 
			_routedSourceLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			_routedSourceLabel.AutoSize = true;
			_routedSourceLabel.Location = new System.Drawing.Point(13, 212);
			_routedSourceLabel.Name = "_routedSourceLabel";
			_routedSourceLabel.Size = new System.Drawing.Size(82, 15);
			_routedSourceLabel.TabIndex = 14;
			_routedSourceLabel.Text = "Routed source";
			// 
			// _routedSourceTextBox
			// 
			_routedSourceTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_routedSourceTextBox.Location = new System.Drawing.Point(148, 209);
			_routedSourceTextBox.Name = "_routedSourceTextBox";
			_routedSourceTextBox.ReadOnly = true;
			_routedSourceTextBox.Size = new System.Drawing.Size(259, 23);
			_routedSourceTextBox.TabIndex = 15;
			// 
			// _buttonPanel
			// 
			_buttonPanel.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
			_buttonPanel.AutoSize = true;
			_tableLayoutPanel.SetColumnSpan(_buttonPanel, 2);
			_buttonPanel.Controls.Add(_okButton);
			_buttonPanel.Controls.Add(_cancelButton);
			_buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			_buttonPanel.Location = new System.Drawing.Point(247, 251);
			_buttonPanel.Name = "_buttonPanel";
			_buttonPanel.Size = new System.Drawing.Size(160, 28);
			_buttonPanel.TabIndex = 16;
			// 
			// _okButton
			// 
			_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			_okButton.Location = new System.Drawing.Point(83, 3);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(74, 22);
			_okButton.TabIndex = 0;
			_okButton.Text = "OK";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += _okButton_Click;
			// 
			// _cancelButton
			// 
			_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_cancelButton.Location = new System.Drawing.Point(3, 3);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(74, 22);
			_cancelButton.TabIndex = 1;
			_cancelButton.Text = "Cancel";
			_cancelButton.UseVisualStyleBackColor = true;
			// 
			// BACnetAddressEditorForm
			// 
			AcceptButton = _okButton;
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = _cancelButton;
			ClientSize = new System.Drawing.Size(420, 292);
			Controls.Add(_tableLayoutPanel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BACnetAddressEditorForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "BACnet Address";
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)_networkNumberInput).EndInit();
			((System.ComponentModel.ISupportInitialize)_portInput).EndInit();
			((System.ComponentModel.ISupportInitialize)_mstpMacInput).EndInit();
			_buttonPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.Label _addressTypeLabel;
		private System.Windows.Forms.ComboBox _addressTypeComboBox;
		private System.Windows.Forms.Label _networkNumberLabel;
		private System.Windows.Forms.NumericUpDown _networkNumberInput;
		private System.Windows.Forms.Label _ipAddressLabel;
		private System.Windows.Forms.TextBox _ipAddressTextBox;
		private System.Windows.Forms.Label _portLabel;
		private System.Windows.Forms.NumericUpDown _portInput;
		private System.Windows.Forms.Label _mstpMacLabel;
		private System.Windows.Forms.NumericUpDown _mstpMacInput;
		private System.Windows.Forms.Label _ethernetMacLabel;
		private System.Windows.Forms.TextBox _ethernetMacTextBox;
		private System.Windows.Forms.Label _ipv6AddressLabel;
		private System.Windows.Forms.TextBox _ipv6AddressTextBox;
		private System.Windows.Forms.Label _routedSourceLabel;
		private System.Windows.Forms.TextBox _routedSourceTextBox;
		private System.Windows.Forms.FlowLayoutPanel _buttonPanel;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
	}
}
