namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors;

partial class SyncForm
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        panelTypeButtons = new System.Windows.Forms.Panel();
        radioButtonAddType = new System.Windows.Forms.RadioButton();
        radioButtonSyncType = new System.Windows.Forms.RadioButton();
        label = new System.Windows.Forms.Label();
        panelType = new System.Windows.Forms.Panel();
        buttonCancel1 = new System.Windows.Forms.Button();
        buttonOK = new System.Windows.Forms.Button();
        toolTip1 = new System.Windows.Forms.ToolTip(components);
        panelTypeButtons.SuspendLayout();
        panelType.SuspendLayout();
        SuspendLayout();
        // 
        // panelTypeButtons
        // 
        panelTypeButtons.Controls.Add(radioButtonAddType);
        panelTypeButtons.Controls.Add(radioButtonSyncType);
        panelTypeButtons.Controls.Add(label);
        panelTypeButtons.Dock = System.Windows.Forms.DockStyle.Top;
        panelTypeButtons.Location = new System.Drawing.Point(0, 0);
        panelTypeButtons.Name = "panelTypeButtons";
        panelTypeButtons.Size = new System.Drawing.Size(301, 111);
        panelTypeButtons.TabIndex = 10;
        // 
        // radioButtonAddType
        // 
        radioButtonAddType.AutoSize = true;
        radioButtonAddType.Location = new System.Drawing.Point(42, 70);
        radioButtonAddType.Name = "radioButtonAddType";
        radioButtonAddType.Size = new System.Drawing.Size(47, 19);
        radioButtonAddType.TabIndex = 1;
        radioButtonAddType.Text = "Add";
        radioButtonAddType.UseVisualStyleBackColor = true;
        // 
        // radioButtonSyncType
        // 
        radioButtonSyncType.AutoSize = true;
        radioButtonSyncType.Checked = true;
        radioButtonSyncType.Location = new System.Drawing.Point(42, 48);
        radioButtonSyncType.Name = "radioButtonSyncType";
        radioButtonSyncType.Size = new System.Drawing.Size(50, 19);
        radioButtonSyncType.TabIndex = 0;
        radioButtonSyncType.TabStop = true;
        radioButtonSyncType.Text = "Sync";
        radioButtonSyncType.UseVisualStyleBackColor = true;
        // 
        // label
        // 
        label.AutoSize = true;
        label.Location = new System.Drawing.Point(36, 20);
        label.Name = "label";
        label.Size = new System.Drawing.Size(129, 15);
        label.TabIndex = 6;
        label.Text = "Choose a syncing type:";
        // 
        // panelType
        // 
        panelType.Controls.Add(buttonCancel1);
        panelType.Controls.Add(buttonOK);
        panelType.Controls.Add(panelTypeButtons);
        panelType.Dock = System.Windows.Forms.DockStyle.Fill;
        panelType.Location = new System.Drawing.Point(0, 0);
        panelType.Name = "panelType";
        panelType.Size = new System.Drawing.Size(301, 177);
        panelType.TabIndex = 14;
        // 
        // buttonCancel1
        // 
        buttonCancel1.Location = new System.Drawing.Point(50, 126);
        buttonCancel1.Name = "buttonCancel1";
        buttonCancel1.Size = new System.Drawing.Size(106, 34);
        buttonCancel1.TabIndex = 4;
        buttonCancel1.Text = "Cancel";
        buttonCancel1.UseVisualStyleBackColor = true;
        buttonCancel1.Click += buttonCancel_Click;
        // 
        // buttonOK
        // 
        buttonOK.Location = new System.Drawing.Point(164, 126);
        buttonOK.Name = "buttonOK";
        buttonOK.Size = new System.Drawing.Size(106, 34);
        buttonOK.TabIndex = 3;
        buttonOK.Text = "OK";
        buttonOK.UseVisualStyleBackColor = true;
        buttonOK.Click += buttonOK_Click;
        // 
        // SyncForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(301, 177);
        ControlBox = false;
        Controls.Add(panelType);
        Name = "SyncForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Sync";
        panelTypeButtons.ResumeLayout(false);
        panelTypeButtons.PerformLayout();
        panelType.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panelTypeButtons;
    private System.Windows.Forms.RadioButton radioButtonAddType;
    private System.Windows.Forms.RadioButton radioButtonSyncType;
    private System.Windows.Forms.Label label;
    private System.Windows.Forms.Panel panelType;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel1;
    private System.Windows.Forms.ToolTip toolTip1;
}
