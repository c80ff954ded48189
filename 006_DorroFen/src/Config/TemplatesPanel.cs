/*
 * Offers two toolbar actions on a templates node, each confirmed by a Yes/No prompt. LoadPanel
 * stores the node and its config and must run before either button is used. Both actions call the
 * node's LoadDefaultTemplates function, with true to load the defaults and false to merge them,
 * and then refresh the node in the config tree so the change shows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Config;
using UICommon.Editors;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace DorroFen.Config
{
    public class TemplatesPanel : UserControl,  IConfigPanel
    {
        private IContainer components = null;
        private ToolStrip toolStrip2;
        private ToolStripButtonSvg toolStripButtonDefault;
        private ToolStripButtonSvg toolStripButtonMerge;
        private IConfig mConfig;
        private NodeHost mTemplates;

        public TemplatesPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip2 = new ToolStrip();
            this.toolStripButtonDefault = new ToolStripButtonSvg();
            this.toolStripButtonMerge = new ToolStripButtonSvg();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = Color.White;
            this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonMerge,
                this.toolStripButtonDefault});
            this.toolStrip2.Location = new Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = ToolStripRenderMode.System;
            this.toolStrip2.Size = new Size(718, 25);
            this.toolStrip2.TabIndex = 126;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButtonDefault
            // 
            this.toolStripButtonDefault.ImageSvg = "Undo";
            this.toolStripButtonDefault.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonDefault.Name = "toolStripButtonDefault";
            this.toolStripButtonDefault.Size = new Size(93, 22);
            this.toolStripButtonDefault.Text = "Load default";
            this.toolStripButtonDefault.Click += new EventHandler(this.toolStripButtonDefault_Click_1);
            // 
            // toolStripButtonMerge
            // 
            this.toolStripButtonMerge.ImageSvg = "Import";
            this.toolStripButtonMerge.ImageTransparentColor = Color.Magenta;
            this.toolStripButtonMerge.Name = "toolStripButtonMerge";
            this.toolStripButtonMerge.Size = new Size(101, 22);
            this.toolStripButtonMerge.Text = "Merge default";
            this.toolStripButtonMerge.Click += new EventHandler(this.toolStripButtonMerge_Click);
            // 
            // TemplatesPanel
            // 
            this.Controls.Add(this.toolStrip2);
            this.Name = "TemplatesPanel";
            this.Size = new Size(718, 449);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mConfig = selectedObject.Config;
            mTemplates = selectedObject;
        }

        private void toolStripButtonDefault_Click_1(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you want to load default templates? Existing templates will be deleted.", "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // The true argument is the only difference from the merge action below.
                mTemplates.CallFunction("LoadDefaultTemplates", true);
                mConfig.RefreshTreeNode(mTemplates);
            }
        }

        private void toolStripButtonMerge_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are you sure you want to merge default templates? Default templates will be overwritten.", "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                mTemplates.CallFunction("LoadDefaultTemplates", false);
                mConfig.RefreshTreeNode(mTemplates);
            }
        }
    }
}
