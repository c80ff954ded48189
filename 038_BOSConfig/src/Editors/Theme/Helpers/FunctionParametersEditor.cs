/*
 * Shows a fixed-size "Parameters" dialog whose body is a FunctionParametersControl filled from the
 * given type list and values, with one OK button below it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BOSConfig.Editors.Common.Config.Controls;
using UICommon.Controls;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Theme.Helpers
{
    /// <summary>
    /// Parameters dialog with a single OK button that is also the accept button, so Enter closes it
    /// with DialogResult.OK.
    /// </summary>
    public class FunctionParametersEditor : Form
    {
		public BOSCommon.Node.Common.NodeHost Host;

		private IContainer components = null;
		private Panel panel1;
		private Button buttonOK;
		private ContextMenuStrip contextMenuStripRightClick;
		private ToolStripMenuItemSvg addToolStripMenuItemSvg;
		private ToolStripMenuItemSvg deleteToolStripMenuItemSvg;
		private FunctionParametersControl functionParametersControl1;

		public FunctionParametersEditor(ParameterTypeInfo[] list, List<object> paramaters)
        {
            InitializeComponent();

			// The type list and the values are handed to the control once, after
			// InitializeComponent has created it.
			functionParametersControl1.ShowData(list, paramaters);
        }

		/// <summary>
		/// Disposing components also disposes the right-click menu, because that menu was created
		/// inside this container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Docking runs from the last-added control back to the first, so panel1 claims the bottom
		/// edge before the parameters control fills what is left.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.contextMenuStripRightClick = new ContextMenuStrip(this.components);
			this.addToolStripMenuItemSvg = new ToolStripMenuItemSvg();
			this.deleteToolStripMenuItemSvg = new ToolStripMenuItemSvg();
			this.panel1 = new Panel();
			this.buttonOK = new Button();
			this.functionParametersControl1 = new FunctionParametersControl();
			this.contextMenuStripRightClick.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStripRightClick
			// 
			this.contextMenuStripRightClick.Items.AddRange(new ToolStripItem[] {
				this.addToolStripMenuItemSvg,
				this.deleteToolStripMenuItemSvg});
			this.contextMenuStripRightClick.Name = "contextMenuStripRightClick";
			this.contextMenuStripRightClick.Size = new Size(139, 48);
			// 
			// addToolStripMenuItemSvg
			// 
			this.addToolStripMenuItemSvg.ImageSvg = null;
			this.addToolStripMenuItemSvg.Name = "addToolStripMenuItemSvg";
			this.addToolStripMenuItemSvg.ShortcutKeys = Keys.Control | Keys.A;
			this.addToolStripMenuItemSvg.Size = new Size(138, 22);
			this.addToolStripMenuItemSvg.Text = "Add";
			// 
			// deleteToolStripMenuItemSvg
			// 
			this.deleteToolStripMenuItemSvg.ImageSvg = null;
			this.deleteToolStripMenuItemSvg.Name = "deleteToolStripMenuItemSvg";
			this.deleteToolStripMenuItemSvg.ShortcutKeys = Keys.Delete;
			this.deleteToolStripMenuItemSvg.Size = new Size(138, 22);
			this.deleteToolStripMenuItemSvg.Text = "Delete";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonOK);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(10, 235);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(347, 44);
			this.panel1.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(266, 10);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(81, 34);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// functionParametersControl1
			// 
			this.functionParametersControl1.Dock = DockStyle.Fill;
			this.functionParametersControl1.Location = new Point(10, 10);
			this.functionParametersControl1.Name = "functionParametersControl1";
			this.functionParametersControl1.Size = new Size(347, 225);
			this.functionParametersControl1.TabIndex = 3;
			// 
			// FunctionParametersEditor
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(367, 289);
			this.Controls.Add(this.functionParametersControl1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "FunctionParametersEditor";
			this.Padding = new Padding(10);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Parameters";
			this.contextMenuStripRightClick.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
    }
}
