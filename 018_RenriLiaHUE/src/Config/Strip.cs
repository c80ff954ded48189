/*
 * Toolbar control that keeps the node host given to LoadPanel and opens a ConfigurationWizardGUI
 * for it from either of two buttons: Configure passes true, and Find Lights passes false and calls
 * ShowLights before showing the dialog.
 */
using BOSCommon.Config;
using BOSCommon.Config.Controls;
using BOSCommon.Node.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenriLia.HUE.Config
{
    public class Strip : UserControl, IConfigStrip
    {
        /// <summary>
        /// Assigned only in LoadPanel and read by both click handlers.
        /// </summary>
        private NodeHost mHost;

        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonImport;
        private ToolStripButtonSvg toolStripButtonFindLights;

        public Strip()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mHost = selectedObject;
        }

        private void toolStripButtonImport_Click(object sender, EventArgs e)
        {
            ConfigurationWizardGUI form = new ConfigurationWizardGUI(mHost, true);
            form.ShowDialog();
        }

        private void toolStripButtonFindLights_Click(object sender, EventArgs e)
        {
            ConfigurationWizardGUI form = new ConfigurationWizardGUI(mHost, false);
            // ShowLights runs before ShowDialog, while the wizard is not yet displayed.
            form.ShowLights();
            form.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            // Owned child components are released only on explicit disposal, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The control grows and shrinks with its toolbar but never gets narrower than 300 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip1 = new ToolStrip();
            toolStripButtonImport = new ToolStripButtonSvg();
            toolStripButtonFindLights = new ToolStripButtonSvg();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            //
            // toolStrip1
            //
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonImport, toolStripButtonFindLights });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(300, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            //
            // toolStripButtonImport
            //
            toolStripButtonImport.ImageSvg = "Settings";
            toolStripButtonImport.ImageTransparentColor = Color.Magenta;
            toolStripButtonImport.Name = "toolStripButtonImport";
            toolStripButtonImport.Size = new Size(80, 22);
            toolStripButtonImport.Text = "Configure";
            toolStripButtonImport.ToolTipText = "Configure";
            toolStripButtonImport.Click += new EventHandler(toolStripButtonImport_Click);
            //
            // toolStripButtonFindLights
            //
            toolStripButtonFindLights.ImageSvg = "Settings";
            toolStripButtonFindLights.ImageTransparentColor = Color.Magenta;
            toolStripButtonFindLights.Name = "toolStripButtonFindLights";
            toolStripButtonFindLights.Size = new Size(85, 22);
            toolStripButtonFindLights.Text = "Find Lights";
            toolStripButtonFindLights.ToolTipText = "Find lights";
            toolStripButtonFindLights.Click += new EventHandler(toolStripButtonFindLights_Click);
            //
            // Strip
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(toolStrip1);
            MinimumSize = new Size(300, 0);
            Name = "Strip";
            Size = new Size(300, 25);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
