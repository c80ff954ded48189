/*
 * Provides a toolbar with one Learn button, which opens a modal LearnForm for the node handed to
 * LoadPanel. This class only stores the node, and the dialog does the work. LoadPanel must
 * therefore run before the button is clicked, or the form is given null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Config;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Devices.GC100.Forms;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.GC100
{
    /// <summary>
    /// Toolbar for the GC-100 commands
    /// </summary>
    public class CommandStrip : UserControl, IConfigStrip
    {
        //---------------------------------------------------------------------
        #region Private Members
        //---------------------------------------------------------------------

        private NodeHost mHost;

        #endregion

        //---------------------------------------------------------------------
        #region Constructors
        //---------------------------------------------------------------------

        public CommandStrip()
        {
            // Builds the toolbar and wires the Learn button. The strip has no node until LoadPanel
            // is called.
            this.InitializeComponent();
        }

        #endregion
        //---------------------------------------------------------------------
        #region Public Members
        //---------------------------------------------------------------------

        /// <summary>
        /// Called when panel first loaded - gets the selected object
        /// </summary>
        /// <param name="selectedObject">A NodeHost representing this device</param>
        public void LoadPanel(NodeHost selectedObject)
        {
            // Kept so the dialogs opened from the toolbar work on this node. It stays null until
            // LoadPanel is called.
            this.mHost = selectedObject;
        }

        #endregion

        /// <summary>
        /// No button on this strip is wired to this handler; only Learn is added to the toolbar.
        /// </summary>
        private void toolStripButtonImport_Click(object sender, EventArgs e)
        {
            var importForm = new ImportForm(mHost);
            // Modal; the toolbar waits until the import dialog closes.
            importForm.ShowDialog();
        }

        /// <summary>
        /// Runs on the Learn button's Click, which is wired in InitializeComponent.
        /// </summary>
        private void toolStripButtonLearn_Click(object sender, EventArgs e)
        {
            var learnForm = new LearnForm(mHost);
            // Modal; the learn dialog receives the node set in LoadPanel.
            learnForm.ShowDialog();
        }

        //---------------------------------------------------------------------
        #region Component Designer generated code
        //---------------------------------------------------------------------

        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonLearn;

        /// <summary>
        /// Frees the components container when disposing. The toolbar itself is released through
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
        /// Builds the strip with only the Learn button and attaches its Click handler. AutoSize
        /// with GrowAndShrink lets the control fit the strip's height, while MinimumSize keeps it
        /// at least 300 pixels wide.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonLearn = new ToolStripButtonSvg();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = Color.White;
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonLearn});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(300, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonLearn
            // 
            this.toolStripButtonLearn.ImageSvg = "Add";
            this.toolStripButtonLearn.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonLearn.Name = "toolStripButtonLearn";
            this.toolStripButtonLearn.Size = new Size(56, 22);
            this.toolStripButtonLearn.Text = "Learn";
            this.toolStripButtonLearn.Click += new EventHandler(this.toolStripButtonLearn_Click);
            // 
            // CommandStrip
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new Size(300, 0);
            this.Name = "CommandStrip";
            this.Size = new Size(300, 25);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
