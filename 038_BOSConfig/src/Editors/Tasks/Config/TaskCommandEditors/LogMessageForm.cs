/*
 * Edits a task's LogMessage command: its message type, chosen from a drop-down of MessageType
 * names, and its text with node references, edited in a SetTextControl. Edit has to run first; it
 * casts the command, fills the drop-down and shows the current text. OK writes the type, text and
 * references back into that same command object and closes the form. The window's bounds are
 * restored when it opens and saved when it closes, through AppDataStorage.
 */
using System;
using System.Windows.Forms;
using BOSConfig.Editors.Common.Config.Helpers;
using System.ComponentModel;
using BOSConfig.Editors.Common.Config.Controls;
using BOSCommon.Interfaces;
using BOSCommon.Log;
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using BOSCommon.Log.Common;
using BOSConfig.Editors.Tasks.Config.Common;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors;

public class LogMessageForm : Form, ICommandEditor
{
	public TaskCommandBase command;

	public LogMessageForm()
	{
		InitializeComponent();

		// Runs after InitializeComponent, so the saved bounds override the designer layout.
		AppDataStorage.ApplyFormBounds(this);
	}
    private void InitializeComponent()
    {
	    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogMessageForm));
	    button1 = new System.Windows.Forms.Button();
	    panel1 = new System.Windows.Forms.Panel();
	    setTextControl1 = new SetTextControl();
	    comboBoxMessageType = new System.Windows.Forms.ComboBox();
	    label1 = new System.Windows.Forms.Label();
	    panel2 = new System.Windows.Forms.Panel();
	    buttonCancel = new System.Windows.Forms.Button();
	    panel1.SuspendLayout();
	    panel2.SuspendLayout();
	    this.SuspendLayout();
	    // 
	    // button1
	    // 
	    button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	    button1.DialogResult = System.Windows.Forms.DialogResult.OK;
	    button1.Location = new System.Drawing.Point(284, 10);
	    button1.Name = "button1";
	    button1.Size = new System.Drawing.Size(80, 35);
	    button1.TabIndex = 1;
	    button1.Text = "OK";
	    button1.Click += new System.EventHandler(this.button1_Click);
	    // 
	    // panel1
	    // 
	    panel1.Controls.Add(this.setTextControl1);
	    panel1.Controls.Add(this.comboBoxMessageType);
	    panel1.Controls.Add(this.label1);
	    panel1.Dock = System.Windows.Forms.DockStyle.Fill;
	    panel1.Location = new System.Drawing.Point(10, 10);
	    panel1.Name = "panel1";
	    panel1.Size = new System.Drawing.Size(364, 401);
	    panel1.TabIndex = 16;
	    // 
	    // setTextControl1
	    // 
	    this.setTextControl1.Dock = System.Windows.Forms.DockStyle.Fill;
	    this.setTextControl1.Location = new System.Drawing.Point(0, 38);
	    this.setTextControl1.Name = "setTextControl1";
	    this.setTextControl1.Size = new System.Drawing.Size(364, 363);
	    this.setTextControl1.TabIndex = 16;
	    // 
	    // comboBoxMessageType
	    // 
	    this.comboBoxMessageType.Dock = System.Windows.Forms.DockStyle.Top;
	    this.comboBoxMessageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	    this.comboBoxMessageType.FormattingEnabled = true;
		this.comboBoxMessageType.Location = new System.Drawing.Point(0, 17);
	    this.comboBoxMessageType.Name = "comboBoxMessageType";
	    this.comboBoxMessageType.Size = new System.Drawing.Size(364, 21);
	    this.comboBoxMessageType.TabIndex = 17;
	    // 
	    // label1
	    // 
	    this.label1.Dock = System.Windows.Forms.DockStyle.Top;
	    this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (238)));
	    this.label1.Location = new System.Drawing.Point(0, 0);
	    this.label1.Name = "label1";
	    this.label1.Size = new System.Drawing.Size(364, 17);
	    this.label1.TabIndex = 15;
	    this.label1.Text = "Message type:";
	    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
	    // 
	    // panel2
	    // 
	    panel2.Controls.Add(this.buttonCancel);
	    panel2.Controls.Add(this.button1);
	    panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
	    panel2.Location = new System.Drawing.Point(10, 411);
	    panel2.Name = "panel2";
	    panel2.Size = new System.Drawing.Size(364, 45);
	    panel2.TabIndex = 17;
	    // 
	    // buttonCancel
	    // 
	    buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	    buttonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
	    buttonCancel.Location = new System.Drawing.Point(198, 10);
	    buttonCancel.Name = "buttonCancel";
	    buttonCancel.Size = new System.Drawing.Size(80, 35);
	    buttonCancel.TabIndex = 0;
	    buttonCancel.Text = "Cancel";
	    buttonCancel.UseVisualStyleBackColor = true;
	    buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
	    // 
	    // LogMessageForm
	    // 
	    AcceptButton = this.button1;
	    AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	    CancelButton = this.buttonCancel;
	    ClientSize = new System.Drawing.Size(384, 466);
	    this.Controls.Add(panel1);
	    this.Controls.Add(panel2);
	    FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
	    Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
	    MaximizeBox = false;
	    MinimizeBox = false;
	    this.Name = "LogMessageForm";
	    this.Padding = new System.Windows.Forms.Padding(10);
	    ShowIcon = false;
	    ShowInTaskbar = false;
	    StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
	    this.Text = "Log Message";
	    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogMessageForm_FormClosing);
	    panel1.ResumeLayout(false);
	    panel2.ResumeLayout(false);
	    this.ResumeLayout(false);
    }

    public Button button1;
	private Panel panel1;
	private Panel panel2;
	private Button buttonCancel;
	private SetTextControl setTextControl1;
	private Label label1;
	private ComboBox comboBoxMessageType;

	public static NodeHost serverDeviceList;

	private void button1_Click(object sender, EventArgs e)
	{
		// The items are enum names, so the selected string parses back; ignoreCase is true. With
		// nothing selected the string is null and Enum.Parse throws.
		mLogMessage.MessageType = (MessageType) Enum.Parse(typeof (MessageType), (string) comboBoxMessageType.SelectedItem, true);
		// Text and References are read together from setTextControl1, just as Edit gave them to it
		// together.
		mLogMessage.Message = setTextControl1.Text;
        mLogMessage.References = setTextControl1.References;

		// Setting DialogResult ends a modal form; the explicit Close also ends a modeless one.
		DialogResult = DialogResult.OK;

		Close();
	}

	private LogMessage mLogMessage;

	public void Edit(TaskCommandBase editedCommand, IConfig config, NodeHost parentTask)
	{
		// The cast throws InvalidCastException for any command that is not a LogMessage.
		mLogMessage = (LogMessage) editedCommand;
		comboBoxMessageType.DataSource = Enum.GetNames(typeof (MessageType));
		// Matched by name string, because the list holds names rather than enum values.
		comboBoxMessageType.SelectedItem = mLogMessage.MessageType.ToString();

		setTextControl1.Show(config, parentTask, mLogMessage.Message, mLogMessage.References);
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Bounds are saved on every close, Cancel included.
	/// </summary>
	private void LogMessageForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		AppDataStorage.SaveFormBounds(this);
	}
}
