/*
 * A dialog that edits the name and discrete code of a StateWithDiscreteCode in place. OK copies
 * both text boxes back into the object given to the constructor and closes with DialogResult.OK.
 * Cancel, the form's CancelButton, closes without writing anything.
 */
using RenriLia.GC100.Commands;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.GC100.Forms
{
    public class ListStateForm : Form
    {
        private IContainer components;
        private Button button1;
        private Button button2;
        private Label label1;
        private TextBox textBoxName;
        private TextBox textBoxDescrete;
        private Label label2;
        private Panel panel1;

        /// <summary>
        /// The object being edited, kept out of designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StateWithDiscreteCode State { get; set; }

        /// <summary>
        /// useDescrete only enables or disables the code box. The current code is shown either way
        /// and is still written back on OK.
        /// </summary>
        public ListStateForm(StateWithDiscreteCode swc, bool useDescrete)
        {
            InitializeComponent();
            State = swc;

            textBoxName.Text = State.State;
            textBoxDescrete.Enabled = useDescrete;
            textBoxDescrete.Text = swc.DescereteCode;
        }

        /// <summary>
        /// Setting DialogResult closes a modal dialog, so this is the only path that commits the
        /// edits.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            State.DescereteCode = textBoxDescrete.Text;
            State.State = textBoxName.Text;
            DialogResult = DialogResult.OK;
        }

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
            button1 = new Button();
            button2 = new Button();
            label1 = new Label();
            textBoxName = new TextBox();
            textBoxDescrete = new TextBox();
            label2 = new Label();
            panel1 = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button1.Location = new Point(294, 8);
            button1.Name = "button1";
            button1.Size = new Size(80, 30);
            button1.TabIndex = 1;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // button2
            // 
            button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new Point(208, 8);
            button2.Name = "button2";
            button2.Size = new Size(80, 30);
            button2.TabIndex = 2;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Top;
            label1.Location = new Point(10, 10);
            label1.Name = "label1";
            label1.Size = new Size(64, 13);
            label1.TabIndex = 2;
            label1.Text = "State name:";
            // 
            // textBoxName
            // 
            textBoxName.Dock = DockStyle.Top;
            textBoxName.Location = new Point(10, 23);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(374, 20);
            textBoxName.TabIndex = 0;
            // 
            // textBoxDescrete
            // 
            textBoxDescrete.Dock = DockStyle.Fill;
            textBoxDescrete.Location = new Point(10, 56);
            textBoxDescrete.Multiline = true;
            textBoxDescrete.Name = "textBoxDescrete";
            textBoxDescrete.Size = new Size(374, 372);
            textBoxDescrete.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = DockStyle.Top;
            label2.Location = new Point(10, 43);
            label2.Name = "label2";
            label2.Size = new Size(80, 13);
            label2.TabIndex = 4;
            label2.Text = "Descrete code:";
            // 
            // panel1
            // 
            panel1.Controls.Add(button1);
            panel1.Controls.Add(button2);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(10, 428);
            panel1.Name = "panel1";
            panel1.Size = new Size(374, 38);
            panel1.TabIndex = 5;
            // 
            // ListStateForm
            // 
            AcceptButton = button1;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button2;
            ClientSize = new Size(394, 476);
            Controls.Add(textBoxDescrete);
            Controls.Add(label2);
            Controls.Add(textBoxName);
            Controls.Add(label1);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "ListStateForm";
            Padding = new Padding(10);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "State Name";
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
