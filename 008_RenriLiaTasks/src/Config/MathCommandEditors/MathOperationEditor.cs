/*
 * Shows a MathOperation as text in a label with an Edit button beside it. ShowData stores the
 * config and task and shows the operation, and it must run before Edit is clicked, because the
 * click handler uses all three. Edit works on a clone with its input property initialized for the
 * stored task. Only when the dialog returns OK is SelectedOperation replaced by the form's result,
 * CalcualtionChanged raised and the label refreshed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Node.Common;
using BOSCommon.Objects;
using BOSCommon.References;
using RenriLia.Tasks.MathCommands;
using BOSCommon.Config.Node.Common;
using BOSCommon.Controls.Button;
using BOSCommon.Interfaces;

namespace RenriLia.Tasks.Config.MathCommandEditors
{
    public class MathOperationEditor : UserControl
    {
        public MathOperation SelectedOperation { get; set; }
        public ShowFilter Filter { get; set; }

        private IConfig mConfig;
        private NodeHost mTask;
        public List<string> DataTypes { get; set; }
        public bool CanClear { get; set; }
        public delegate void CalculationChangedDelegate(MathOperation newCMObjectReference);

        /// <summary>
        /// Raised with the operation taken from the dialog, after SelectedOperation has been
        /// updated and before the label text is refreshed.
        /// </summary>
        public event CalculationChangedDelegate CalcualtionChanged;

        public MathOperationEditor()
        {
            this.InitializeComponent();
            this.CanClear = true;
        }

        public void ShowData(IConfig config, MathOperation cMObjectReference, NodeHost task)
        {
            this.mConfig = config;
            this.mTask = task;

            this.SelectedOperation = cMObjectReference;
            this.labelProperty.Text = this.SelectedOperation.ToString();
        }

        private void buttonSelectMovement_Click(object sender, EventArgs e)
        {
            var form = new MathOperationForm();
           
            // Editing a clone leaves SelectedOperation unchanged when the dialog is cancelled.
            var cloned = (MathOperation)this.SelectedOperation.Clone();

            cloned.InputProperty.Init(this.mTask, null);
            
            form.Edit(cloned, this.mConfig, this.mTask);
            if (form.ShowDialog(this.ParentForm) == DialogResult.OK)
            {
                // Takes the form's Operation rather than the clone, so the stored object is
                // whatever the form returns.
                this.SelectedOperation = form.Operation;
                if (this.CalcualtionChanged != null) this.CalcualtionChanged(this.SelectedOperation);
                this.labelProperty.Text = this.SelectedOperation.ToString();
            }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelProperty;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonAdd;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelProperty = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelProperty
            // 
            this.labelProperty.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelProperty.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelProperty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelProperty.Location = new System.Drawing.Point(0, 0);
            this.labelProperty.Name = "labelProperty";
            this.labelProperty.Size = new System.Drawing.Size(341, 30);
            this.labelProperty.TabIndex = 125;
            this.labelProperty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonAdd);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(341, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(79, 30);
            this.panel1.TabIndex = 126;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonAdd.Location = new System.Drawing.Point(4, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 30);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Edit";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonSelectMovement_Click);
            // 
            // MathOperationEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelProperty);
            this.Controls.Add(this.panel1);
            this.Name = "MathOperationEditor";
            this.Size = new System.Drawing.Size(420, 30);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
