/*
 * Edits one AC device node held in a NodeHost: LoadPanel copies its settings into the controls,
 * and each control's change handler writes its value straight back with SetSetting, so those
 * settings have no separate save step. The IR commands are a List<ACIRCommand> read from the
 * "RemoteData" setting. The add, delete and save buttons change mData, write the list back, then
 * call RefreshList, which reloads the list and rebuilds the sorted list box. Selecting an entry
 * copies it into the mode, temperature and code fields, which the add and save buttons then read.
 * LoadPanel must run before any handler, since each handler uses mACDevice.
 */
using BOSCommon.Config;
using BOSCommon.Node.Common;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using RenriLia.GC100.Common;

namespace BOSConfig.Editors.Devices.GC100
{
    /// <summary>
    /// Used to configure an AC device controlled over the GC-100
    /// </summary>
    public class ACDevicePanel : UserControl, IConfigPanel
    {
        //---------------------------------------------------------------------
        #region Private Members
        //---------------------------------------------------------------------

        private NodeHost mACDevice;
        /// <summary>
        /// Reloaded from the "RemoteData" setting on every RefreshList, so each change must be
        /// written back with SetSetting before the list is refreshed.
        /// </summary>
        private List<ACIRCommand> mData;

        #endregion

        //---------------------------------------------------------------------
        #region Constructors
        //---------------------------------------------------------------------

        public ACDevicePanel()
        {
            // Builds the controls and attaches their handlers; no node is bound yet, so the panel
            // cannot be used until LoadPanel runs.
            this.InitializeComponent();
        }

        #endregion

        //---------------------------------------------------------------------
        #region Public Members
        //---------------------------------------------------------------------

        /// <summary>
        /// Called when panel first loaded - gets the selected object
        /// and shows its settings and the list of IR device commands
        /// </summary>
        /// <param name="selectedObject">A NodeHost representing this device</param>
        public void LoadPanel(NodeHost selectedObject)
        {
            // Set first because the assignments below raise change handlers that call SetSetting
            // on this node, so the field must already hold it.
            this.mACDevice = selectedObject;

            // The items are ACMode values, so the add and save handlers can cast SelectedItem
            // straight to ACMode.
            comboMode.DataSource = Enum.GetValues(typeof(ACMode));

            // Show Module and Relay values
            numericUpDownModule.Value = (int)mACDevice.GetSetting("Module");
            // Each cast unboxes, so the stored object must be an int. NumericUpDown throws if a
            // value falls outside the control's Minimum and Maximum, here 1 to 5 for Module and 1
            // to 3 for Relay.
            numericUpDownOutput.Value = (int)mACDevice.GetSetting("Relay");

            // Show Max/Min Temperatures
            numericUpDownMaxTemp.Value = (int)mACDevice.GetSetting("MaxTemperature");
            // These two controls keep NumericUpDown's default range of 0 to 100, so a stored
            // temperature outside it throws when assigned.
            numericUpDownMinTemp.Value = (int)mACDevice.GetSetting("MinTemperature");

            // TextChanged fires here and writes the same text back to the setting.
            textBoxToggleIRCode.Text = (string)mACDevice.GetSetting("ToggleIRCode");
            textBoxOffIRCode.Text = (string)mACDevice.GetSetting("OffIRCode");

            // Show the behaviour of the Turn On / Turn Off Buttons
            radioButtonPowerIsToggle.Checked = (bool)mACDevice.GetSetting("PowerButtonIsToggle");
            // Both radio buttons sit in panel2, so checking one unchecks the other. This line is
            // what checks radioButton1 when the stored flag is false, because the assignment above
            // then only unchecks the toggle button.
            radioButton1.Checked = !(bool)mACDevice.GetSetting("PowerButtonIsToggle");

            // Null leaves the list with no selection.
            RefreshList(null);
        }

        /// <summary>
        /// Returns the node given to LoadPanel, or null before LoadPanel has run.
        /// </summary>
        public object EditedObject
        {
            get { return this.mACDevice; }
        }


        #endregion

        //---------------------------------------------------------------------
        #region Event Handlers
        //---------------------------------------------------------------------

        /// <summary>
        /// Repopulates the list of device Commands - triggered when 
        /// the user adds/removes a Command from the  configuration list
        /// </summary>
        /// <param name="selectedItem">The selected Command in the configuration ListBox</param>
        private void RefreshList(object selectedItem)
        {
            // Cleared first so the rebuild does not add to the old entries. Any selection change
            // this causes is ignored by the handler, which skips a null selection.
            listBoxCommands.Items.Clear();
            // The setting holds the ACDevice's List<ACIRCommand> (older ArrayLists are converted by the node).
            mData = (List<ACIRCommand>)mACDevice.GetSetting("RemoteData");

            // Items are added in list order but shown in text order, because the list box sorts
            // them.
            foreach (ACIRCommand command in mData)
            {
                listBoxCommands.Items.Add(command);
            }

            // The list box is sorted, so the command is found by reference rather than by
            // position. Selecting it raises SelectedIndexChanged, which copies it into the edit
            // fields.
            listBoxCommands.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Reads the three edit fields. The cast from decimal to int drops any fractional part, and
        /// the SelectedItem cast needs a mode to be selected.
        /// </summary>
        private void addTaskButton_Click(object sender, EventArgs e)
        {
            // Nothing checks for an existing command with the same mode and temperature, so
            // duplicates are added as new entries.
            var newCommand = new ACIRCommand((int)numericTemp.Value, (ACMode)comboMode.SelectedItem, this.textIRCode.Text);
            // mData is the list loaded by the last RefreshList, so LoadPanel must have run first.
            this.mData.Add(newCommand);
            this.mACDevice.SetSetting("RemoteData", mData);
            // Passing the new instance selects it, which also fills the edit fields from it.
            RefreshList(newCommand);
        }

        private void deleteTaskButton_Click(object sender, EventArgs e)
        {
            if (this.listBoxCommands.SelectedItems != null)
            {
                // Only mData is changed inside the loop, so the SelectedItems collection being
                // enumerated stays intact. List.Remove drops only the first matching element.
                foreach (var item in this.listBoxCommands.SelectedItems)
                {
                    // Each selected item is an entry taken from mData, and it is cast back so it
                    // can be removed from the stored list.
                    this.mData.Remove((ACIRCommand)item);
                }

                this.mACDevice.SetSetting("RemoteData", mData);
                // With no selection the loop does nothing, but the list is still written back and
                // the selection cleared.
                RefreshList(null);
            }
        }

        /// <summary>
        /// Shows the details of the selected command in the command edit fields.
        /// </summary>
        private void listBoxCommands_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after RefreshList(null), leaves the edit fields holding their
            // last values.
            if (listBoxCommands.SelectedItem != null)
            {
                var selectedCommand = (ACIRCommand)listBoxCommands.SelectedItem;
                // This match works because the combo box items are the ACMode values bound in
                // LoadPanel.
                comboMode.SelectedItem = selectedCommand.Mode;
                // Throws if the stored temperature is outside numericTemp's default range of 0 to
                // 100.
                numericTemp.Value = selectedCommand.Temperature;
                textIRCode.Text = selectedCommand.Code;
            }
        }

        /// <summary>
        /// Applies current information from the command edit fields.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing, so Save only changes an existing
            // command and never adds one.
            if (this.listBoxCommands.SelectedItem != null)
            {
                // This is the same instance held in mData, so the edit below changes the stored
                // list in place.
                var command = (ACIRCommand)listBoxCommands.SelectedItem;

                command.Mode = (ACMode)comboMode.SelectedItem;
                command.Temperature = (int)this.numericTemp.Value;
                command.Code = this.textIRCode.Text;

                // Written back so the node's setting reflects the edited command, even if the
                // setting already holds this same list.
                this.mACDevice.SetSetting("RemoteData", mData);
                // The list box does not re-read an item's text when it changes, so it is rebuilt
                // to show the new values in sorted order.
                RefreshList(command);
            }
        }

        /// <summary>
        /// Invoked when user changes the module. The module must be between 1 and 5.
        /// </summary>
        private void numericUpDownModule_ValueChanged(object sender, EventArgs e)
        {
            // The 1 to 5 range is enforced by the designer Minimum and Maximum.
            this.mACDevice.SetSetting("Module", (int)numericUpDownModule.Value);
        }

        /// <summary>
        /// Invoked when user changes the relay. The relay must be between 1 and 3.
        /// </summary>
        private void numericUpDownOutput_ValueChanged(object sender, EventArgs e)
        {
            // The 1 to 3 range is enforced by the designer Minimum and Maximum.
            this.mACDevice.SetSetting("Relay", (int)numericUpDownOutput.Value);
        }

        /// <summary>
        /// Max and min are stored independently; nothing here keeps min at or below max.
        /// </summary>
        private void numericUpDownMaxTemp_ValueChanged(object sender, EventArgs e)
        {
            this.mACDevice.SetSetting("MaxTemperature", (int)numericUpDownMaxTemp.Value);
        }

        /// <summary>
        /// Like the other value handlers, this also runs when LoadPanel's assignment changes the
        /// value, writing back the value that was just read.
        /// </summary>
        private void numericUpDownMinTemp_ValueChanged(object sender, EventArgs e)
        {
            this.mACDevice.SetSetting("MinTemperature", (int)numericUpDownMinTemp.Value);
        }

        /// <summary>
        /// CheckedChanged fires on this button both when it is checked and when it is unchecked, so
        /// radioButton1 needs no handler of its own.
        /// </summary>
        private void radioButtonPowerIsToggle_CheckedChanged(object sender, EventArgs e)
        {
            // Stores false when radioButton1 is chosen, because that choice unchecks this button.
            this.mACDevice.SetSetting("PowerButtonIsToggle", radioButtonPowerIsToggle.Checked);
        }

        private void textBoxToggleIRCode_TextChanged(object sender, EventArgs e)
        {
            // Writes the setting on every keystroke.
            this.mACDevice.SetSetting("ToggleIRCode", textBoxToggleIRCode.Text);
        }

        /// <summary>
        /// Like the toggle code, this is written on every keystroke, and an empty box stores an
        /// empty string.
        /// </summary>
        private void textBoxOffIRCode_TextChanged(object sender, EventArgs e)
        {
            this.mACDevice.SetSetting("OffIRCode", textBoxOffIRCode.Text);
        }



        #endregion

        //---------------------------------------------------------------------
        #region Component Designer generated code
        //---------------------------------------------------------------------

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Button deleteTaskButton;
        private Button addTaskButton;
        /// <summary>
        /// Sorted, so items appear in the order of each command's display text, not in their order
        /// in mData.
        /// </summary>
        private ListBox listBoxCommands;
        private Label labelCommandName;
        private ComboBox comboMode;
        private Label label6;
        private Label label10;
        private NumericUpDown numericTemp;
        private Button buttonEdit;
        private Panel panel1;
        private Panel panel2;
        private NumericUpDown numericUpDownOutput;
        private NumericUpDown numericUpDownModule;
        private Label label3;
        private Label label2;
        private NumericUpDown numericUpDownMinTemp;
        private Label label5;
        private NumericUpDown numericUpDownMaxTemp;
        private Label label4;
        private TextBox textBoxToggleIRCode;
        private TextBox textBoxOffIRCode;
        /// <summary>
        /// No event handler is attached. Its state matters only through radioButtonPowerIsToggle,
        /// its partner in panel2.
        /// </summary>
        private RadioButton radioButton1;
        private RadioButton radioButtonPowerIsToggle;
        private Label label7;
        private TextBox textIRCode;

        /// <summary>
        /// Frees the components container when disposing. The child controls are released through
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each ValueChanged handler is attached after its initial Value is assigned, so no handler
        /// runs before LoadPanel sets mACDevice.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.deleteTaskButton = new Button();
            this.addTaskButton = new Button();
            this.listBoxCommands = new ListBox();
            this.labelCommandName = new Label();
            this.comboMode = new ComboBox();
            this.label6 = new Label();
            this.label10 = new Label();
            this.numericTemp = new NumericUpDown();
            this.buttonEdit = new Button();
            this.panel1 = new Panel();
            this.textIRCode = new TextBox();
            this.panel2 = new Panel();
            this.label7 = new Label();
            this.textBoxOffIRCode = new TextBox();
            this.radioButton1 = new RadioButton();
            this.textBoxToggleIRCode = new TextBox();
            this.numericUpDownMinTemp = new NumericUpDown();
            this.label5 = new Label();
            this.numericUpDownMaxTemp = new NumericUpDown();
            this.label4 = new Label();
            this.numericUpDownOutput = new NumericUpDown();
            this.numericUpDownModule = new NumericUpDown();
            this.label3 = new Label();
            this.label2 = new Label();
            this.radioButtonPowerIsToggle = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericTemp)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownModule)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(75, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "IR commands:";
            // 
            // deleteTaskButton
            // 
            this.deleteTaskButton.Location = new Point(458, 66);
            this.deleteTaskButton.Name = "deleteTaskButton";
            this.deleteTaskButton.Size = new Size(76, 30);
            this.deleteTaskButton.TabIndex = 2;
            this.deleteTaskButton.Text = "Delete";
            this.deleteTaskButton.UseVisualStyleBackColor = true;
            this.deleteTaskButton.Click += new EventHandler(this.deleteTaskButton_Click);
            // 
            // addTaskButton
            // 
            this.addTaskButton.Location = new Point(458, 29);
            this.addTaskButton.Name = "addTaskButton";
            this.addTaskButton.Size = new Size(76, 31);
            this.addTaskButton.TabIndex = 1;
            this.addTaskButton.Text = "Add";
            this.addTaskButton.UseVisualStyleBackColor = true;
            this.addTaskButton.Click += new EventHandler(this.addTaskButton_Click);
            // 
            // listBoxCommands
            // 
            this.listBoxCommands.FormattingEnabled = true;
            this.listBoxCommands.HorizontalScrollbar = true;
            this.listBoxCommands.Location = new Point(19, 29);
            this.listBoxCommands.Name = "listBoxCommands";
            this.listBoxCommands.Size = new Size(433, 225);
            this.listBoxCommands.Sorted = true;
            this.listBoxCommands.TabIndex = 0;
            this.listBoxCommands.SelectedIndexChanged += new EventHandler(this.listBoxCommands_SelectedIndexChanged);
            // 
            // labelCommandName
            // 
            this.labelCommandName.AutoSize = true;
            this.labelCommandName.Location = new Point(20, 293);
            this.labelCommandName.Name = "labelCommandName";
            this.labelCommandName.Size = new Size(70, 13);
            this.labelCommandName.TabIndex = 41;
            this.labelCommandName.Text = "Temperature:";
            // 
            // comboMode
            // 
            this.comboMode.FormattingEnabled = true;
            this.comboMode.Items.AddRange(new object[] {
                "IR Code",
                "Loop State",
                "Menu State"});
            this.comboMode.Location = new Point(100, 264);
            this.comboMode.Name = "comboMode";
            this.comboMode.Size = new Size(77, 21);
            this.comboMode.TabIndex = 55;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 267);
            this.label6.Name = "label6";
            this.label6.Size = new Size(37, 13);
            this.label6.TabIndex = 56;
            this.label6.Text = "Mode:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(20, 320);
            this.label10.Name = "label10";
            this.label10.Size = new Size(49, 13);
            this.label10.TabIndex = 57;
            this.label10.Text = "IR Code:";
            // 
            // numericTemp
            // 
            this.numericTemp.Location = new Point(100, 291);
            this.numericTemp.Name = "numericTemp";
            this.numericTemp.Size = new Size(77, 20);
            this.numericTemp.TabIndex = 59;
            // 
            // buttonEdit
            // 
            this.buttonEdit.Location = new Point(100, 343);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new Size(76, 31);
            this.buttonEdit.TabIndex = 62;
            this.buttonEdit.Text = "Save";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textIRCode);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.addTaskButton);
            this.panel1.Controls.Add(this.buttonEdit);
            this.panel1.Controls.Add(this.deleteTaskButton);
            this.panel1.Controls.Add(this.listBoxCommands);
            this.panel1.Controls.Add(this.numericTemp);
            this.panel1.Controls.Add(this.labelCommandName);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.comboMode);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 152);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(567, 386);
            this.panel1.TabIndex = 63;
            // 
            // textIRCode
            // 
            this.textIRCode.Location = new Point(100, 317);
            this.textIRCode.Name = "textIRCode";
            this.textIRCode.Size = new Size(352, 20);
            this.textIRCode.TabIndex = 87;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.textBoxOffIRCode);
            this.panel2.Controls.Add(this.radioButton1);
            this.panel2.Controls.Add(this.textBoxToggleIRCode);
            this.panel2.Controls.Add(this.numericUpDownMinTemp);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.numericUpDownMaxTemp);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.numericUpDownOutput);
            this.panel2.Controls.Add(this.numericUpDownModule);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.radioButtonPowerIsToggle);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(567, 152);
            this.panel2.TabIndex = 64;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(3, 2);
            this.label7.Name = "label7";
            this.label7.Size = new Size(48, 13);
            this.label7.TabIndex = 63;
            this.label7.Text = "Settings:";
            // 
            // textBoxOffIRCode
            // 
            this.textBoxOffIRCode.Location = new Point(240, 96);
            this.textBoxOffIRCode.Name = "textBoxOffIRCode";
            this.textBoxOffIRCode.Size = new Size(304, 20);
            this.textBoxOffIRCode.TabIndex = 86;
            this.textBoxOffIRCode.TextChanged += new EventHandler(this.textBoxOffIRCode_TextChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new Point(222, 73);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new Size(149, 17);
            this.radioButton1.TabIndex = 84;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Using POWER OFF code:";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // textBoxToggleIRCode
            // 
            this.textBoxToggleIRCode.Location = new Point(240, 47);
            this.textBoxToggleIRCode.Name = "textBoxToggleIRCode";
            this.textBoxToggleIRCode.Size = new Size(304, 20);
            this.textBoxToggleIRCode.TabIndex = 82;
            this.textBoxToggleIRCode.TextChanged += new EventHandler(this.textBoxToggleIRCode_TextChanged);
            // 
            // numericUpDownMinTemp
            // 
            this.numericUpDownMinTemp.Location = new Point(112, 112);
            this.numericUpDownMinTemp.Name = "numericUpDownMinTemp";
            this.numericUpDownMinTemp.Size = new Size(69, 20);
            this.numericUpDownMinTemp.TabIndex = 79;
            this.numericUpDownMinTemp.ValueChanged += new EventHandler(this.numericUpDownMinTemp_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(16, 114);
            this.label5.Name = "label5";
            this.label5.Size = new Size(90, 13);
            this.label5.TabIndex = 78;
            this.label5.Text = "Min Temperature:";
            // 
            // numericUpDownMaxTemp
            // 
            this.numericUpDownMaxTemp.Location = new Point(112, 91);
            this.numericUpDownMaxTemp.Name = "numericUpDownMaxTemp";
            this.numericUpDownMaxTemp.Size = new Size(69, 20);
            this.numericUpDownMaxTemp.TabIndex = 77;
            this.numericUpDownMaxTemp.ValueChanged += new EventHandler(this.numericUpDownMaxTemp_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(16, 93);
            this.label4.Name = "label4";
            this.label4.Size = new Size(93, 13);
            this.label4.TabIndex = 76;
            this.label4.Text = "Max Temperature:";
            // 
            // numericUpDownOutput
            // 
            this.numericUpDownOutput.Location = new Point(112, 47);
            this.numericUpDownOutput.Maximum = 3;
            this.numericUpDownOutput.Minimum = 1;
            this.numericUpDownOutput.Name = "numericUpDownOutput";
            this.numericUpDownOutput.Size = new Size(69, 20);
            this.numericUpDownOutput.TabIndex = 75;
            this.numericUpDownOutput.Value = 1;
            this.numericUpDownOutput.ValueChanged += new EventHandler(this.numericUpDownOutput_ValueChanged);
            // 
            // numericUpDownModule
            // 
            this.numericUpDownModule.Location = new Point(112, 24);
            this.numericUpDownModule.Maximum = 5;
            this.numericUpDownModule.Minimum = 1;
            this.numericUpDownModule.Name = "numericUpDownModule";
            this.numericUpDownModule.Size = new Size(69, 20);
            this.numericUpDownModule.TabIndex = 74;
            this.numericUpDownModule.Value = 4;
            this.numericUpDownModule.ValueChanged += new EventHandler(this.numericUpDownModule_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(16, 49);
            this.label3.Name = "label3";
            this.label3.Size = new Size(42, 13);
            this.label3.TabIndex = 73;
            this.label3.Text = "Output:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(16, 26);
            this.label2.Name = "label2";
            this.label2.Size = new Size(45, 13);
            this.label2.TabIndex = 72;
            this.label2.Text = "Module:";
            // 
            // radioButtonPowerIsToggle
            // 
            this.radioButtonPowerIsToggle.AutoSize = true;
            this.radioButtonPowerIsToggle.Location = new Point(222, 24);
            this.radioButtonPowerIsToggle.Name = "radioButtonPowerIsToggle";
            this.radioButtonPowerIsToggle.Size = new Size(217, 17);
            this.radioButtonPowerIsToggle.TabIndex = 83;
            this.radioButtonPowerIsToggle.TabStop = true;
            this.radioButtonPowerIsToggle.Text = "Using toggle code for POWER ON/OFF:";
            this.radioButtonPowerIsToggle.UseVisualStyleBackColor = true;
            this.radioButtonPowerIsToggle.CheckedChanged += new EventHandler(this.radioButtonPowerIsToggle_CheckedChanged);
            // 
            // ACDevicePanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(567, 516);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "ACDevicePanel";
            this.Size = new Size(567, 538);
            ((System.ComponentModel.ISupportInitialize)(this.numericTemp)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownModule)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
