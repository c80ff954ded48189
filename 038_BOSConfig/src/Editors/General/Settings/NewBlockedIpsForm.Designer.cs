using System.ComponentModel;

namespace BOSConfig.Editors.General.Settings;

public partial class NewBlockedIpsForm
{
    private IContainer components;
    private Panel panelHeader;
    private Label labelMessage;
    private PictureBox pictureBoxWarning;
    private ListView listViewAddresses;
    private ColumnHeader columnLastBlocked;
    private ColumnHeader columnIp;
    private Panel panelButtons;
    private Button buttonOpenBlocklist;
    private Button buttonOK;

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
        panelHeader = new Panel();
        labelMessage = new Label();
        pictureBoxWarning = new PictureBox();
        listViewAddresses = new ListView();
        columnLastBlocked = new ColumnHeader();
        columnIp = new ColumnHeader();
        panelButtons = new Panel();
        buttonOpenBlocklist = new Button();
        buttonOK = new Button();
        panelHeader.SuspendLayout();
        ((ISupportInitialize)pictureBoxWarning).BeginInit();
        panelButtons.SuspendLayout();
        SuspendLayout();
        panelHeader.Controls.Add(labelMessage);
        panelHeader.Controls.Add(pictureBoxWarning);
        panelHeader.Dock = DockStyle.Top;
        panelHeader.Location = new Point(0, 0);
        panelHeader.Name = "panelHeader";
        panelHeader.Size = new Size(420, 60);
        panelHeader.TabIndex = 0;
        labelMessage.Dock = DockStyle.Fill;
        labelMessage.Location = new Point(56, 0);
        labelMessage.Name = "labelMessage";
        labelMessage.Padding = new Padding(0, 0, 12, 0);
        labelMessage.Size = new Size(364, 60);
        labelMessage.TabIndex = 1;
        labelMessage.Text = "New IP addresses were added to the blocklist. The server rejects all connections from them.";
        labelMessage.TextAlign = ContentAlignment.MiddleLeft;
        pictureBoxWarning.Dock = DockStyle.Left;
        pictureBoxWarning.Location = new Point(0, 0);
        pictureBoxWarning.Name = "pictureBoxWarning";
        pictureBoxWarning.Size = new Size(56, 60);
        pictureBoxWarning.SizeMode = PictureBoxSizeMode.CenterImage;
        pictureBoxWarning.TabIndex = 0;
        pictureBoxWarning.TabStop = false;
        listViewAddresses.Columns.AddRange(new ColumnHeader[]
        {
			columnLastBlocked,
			columnIp
		});
        listViewAddresses.Dock = DockStyle.Fill;
        listViewAddresses.FullRowSelect = true;
        listViewAddresses.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        listViewAddresses.Location = new Point(0, 60);
        listViewAddresses.Name = "listViewAddresses";
        listViewAddresses.Size = new Size(420, 170);
        listViewAddresses.TabIndex = 1;
        listViewAddresses.UseCompatibleStateImageBehavior = false;
        listViewAddresses.View = View.Details;
        columnLastBlocked.Text = "Last blocked";
        columnLastBlocked.Width = 150;
        columnIp.Text = "IP";
        columnIp.Width = 245;
        panelButtons.Controls.Add(buttonOpenBlocklist);
        panelButtons.Controls.Add(buttonOK);
        panelButtons.Dock = DockStyle.Bottom;
        panelButtons.Location = new Point(0, 230);
        panelButtons.Name = "panelButtons";
        panelButtons.Size = new Size(420, 50);
        panelButtons.TabIndex = 2;
        buttonOpenBlocklist.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonOpenBlocklist.DialogResult = DialogResult.Yes;
        buttonOpenBlocklist.Location = new Point(202, 10);
        buttonOpenBlocklist.Name = "buttonOpenBlocklist";
        buttonOpenBlocklist.Size = new Size(114, 31);
        buttonOpenBlocklist.TabIndex = 0;
        buttonOpenBlocklist.Text = "Open Blocklist";
        buttonOpenBlocklist.UseVisualStyleBackColor = true;
        buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonOK.DialogResult = DialogResult.OK;
        buttonOK.Location = new Point(322, 10);
        buttonOK.Name = "buttonOK";
        buttonOK.Size = new Size(86, 31);
        buttonOK.TabIndex = 1;
        buttonOK.Text = "OK";
        buttonOK.UseVisualStyleBackColor = true;
        AcceptButton = buttonOK;
        AutoScaleDimensions = new SizeF(7f, 15f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonOK;
        ClientSize = new Size(420, 280);
        ControlBox = false;
        Controls.Add(listViewAddresses);
        Controls.Add(panelButtons);
        Controls.Add(panelHeader);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "NewBlockedIpsForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Warning!";
        TopMost = true;
        panelHeader.ResumeLayout(false);
        ((ISupportInitialize)pictureBoxWarning).EndInit();
        panelButtons.ResumeLayout(false);
        ResumeLayout(false);
    }
}
