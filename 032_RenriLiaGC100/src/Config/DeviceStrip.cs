/*
 * A toolbar control with two buttons that open modal import and learn dialogs for one device node.
 * LoadPanel stores the NodeHost, and each click handler later builds its form from that stored
 * host and shows it modally. LoadPanel has to run before either button is clicked, because the
 * handlers pass mHost as it stands and it stays null until then.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Config;
using BOSCommon.Config.Controls;
using BOSCommon.Node.Common;
using RenriLia.GC100.Config.Forms;

namespace RenriLia.GC100.Config
{
    /// <summary>
    /// Toolbar for the GC-100 devices
    /// </summary>
    public class DeviceStrip : UserControl, IConfigStrip
    {
        //---------------------------------------------------------------------
        #region Private Members
        //---------------------------------------------------------------------

        private NodeHost mHost;

        #endregion

        //---------------------------------------------------------------------
        #region Constructors
        //---------------------------------------------------------------------

        public DeviceStrip()
        {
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
            // The host is only kept here for the button handlers; a later call replaces it, and
            // later clicks use the newer host.
            this.mHost = selectedObject;
        }

        #endregion

        private void toolStripButtonImport_Click(object sender, EventArgs e)
        {
            // A new form is built on every click from the current host, and ShowDialog blocks the
            // toolbar until the user closes it.
            var importForm = new ImportForm(mHost);
            importForm.ShowDialog();
        }

        private void toolStripButtonLearn_Click(object sender, EventArgs e)
        {
            // This follows the same per-click, modal pattern as the import button, passing the
            // same stored host.
            var learnForm = new LearnForm(mHost);
            learnForm.ShowDialog();
        }

        //---------------------------------------------------------------------
        #region Component Designer generated code
        //---------------------------------------------------------------------

        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonImport;
        private ToolStripButtonSvg toolStripButtonLearn;

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose and only if it was
            // created; the base disposal runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.toolStripButtonImport = new ToolStripButtonSvg();
            this.toolStripButtonLearn = new ToolStripButtonSvg();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = Color.White;
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonImport,
                this.toolStripButtonLearn});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(300, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonImport
            // 
            this.toolStripButtonImport.ImageSvg = "Import";
            this.toolStripButtonImport.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonImport.Name = "toolStripButtonImport";
            this.toolStripButtonImport.Size = new Size(142, 22);
            this.toolStripButtonImport.Text = "Import from database";
            this.toolStripButtonImport.ToolTipText = "Import from database";
            this.toolStripButtonImport.Click += new EventHandler(this.toolStripButtonImport_Click);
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
            // DeviceStrip
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new Size(300, 0);
            this.Name = "DeviceStrip";
            this.Size = new Size(300, 25);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
