namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    partial class CommandTreeEditor
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.toolStripUp = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAdd = new BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg();
            this.setValueToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.runToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.ifToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.elseToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.delayToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.exitToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.restartToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.logMessageToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.CommentToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.httpRequestToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.runProgramToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.wakeUpOnLANToolStripMenuItemSvg = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCopy = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonPaste = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonCut = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
            this.contextMenuStripRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemSvgAdd = new UICommon.Controls.ToolStripMenuItemSvg();
            this.setValueToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.runToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.ifToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.elseToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.delayToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.exitToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.restartToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.logMessageToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.CommentToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.httpRequestToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.runProgramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wakeUpOnLANToolStripMenuItemSvg1 = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgEdit = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvg1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSvgCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgCut = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvg2 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSvgUp = new UICommon.Controls.ToolStripMenuItemSvg();
            this.ToolStripMenuItemSvgDown = new UICommon.Controls.ToolStripMenuItemSvg();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolStripUp.SuspendLayout();
            this.contextMenuStripRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripUp
            // 
            this.toolStripUp.BackColor = System.Drawing.Color.White;
            this.toolStripUp.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAdd,
            this.toolStripButtonEdit,
            this.toolStripButtonDelete,
            this.toolStripSeparator4,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonCut,
            this.toolStripSeparator5,
            this.toolStripButtonUp,
            this.toolStripButtonDown});
            this.toolStripUp.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripUp.Location = new System.Drawing.Point(0, 0);
            this.toolStripUp.Name = "toolStripUp";
            this.toolStripUp.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripUp.Size = new System.Drawing.Size(626, 25);
            this.toolStripUp.TabIndex = 50;
            this.toolStripUp.Text = "toolStrip1";
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.ImageSvg = "Add";
            this.toolStripButtonAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setValueToolStripMenuItemSvg,
            this.runToolStripMenuItemSvg,
            this.toolStripSeparator8,
            this.ifToolStripMenuItemSvg,
            this.elseToolStripMenuItemSvg,
            this.toolStripSeparator10,
            this.delayToolStripMenuItemSvg,
            this.exitToolStripMenuItemSvg,
            this.restartToolStripMenuItemSvg,
            this.toolStripSeparator1,
            this.logMessageToolStripMenuItemSvg,
            this.CommentToolStripMenuItemSvg,
            this.toolStripSeparator3,
            this.httpRequestToolStripMenuItemSvg,
            this.wakeUpOnLANToolStripMenuItemSvg});
            this.toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Size = new System.Drawing.Size(58, 22);
            this.toolStripButtonAdd.Text = "Add";
            // 
            // setValueToolStripMenuItemSvg
            // 
            this.setValueToolStripMenuItemSvg.Name = "setValueToolStripMenuItemSvg";
            this.setValueToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.setValueToolStripMenuItemSvg.Text = "Set Value";
            this.setValueToolStripMenuItemSvg.Click += new System.EventHandler(this.setValueToolStripMenuItemSvg_Click);
            // 
            // runToolStripMenuItemSvg
            // 
            this.runToolStripMenuItemSvg.Name = "runToolStripMenuItemSvg";
            this.runToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.runToolStripMenuItemSvg.Text = "Run";
            this.runToolStripMenuItemSvg.Click += new System.EventHandler(this.runToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(163, 6);
            // 
            // ifToolStripMenuItemSvg
            // 
            this.ifToolStripMenuItemSvg.Name = "ifToolStripMenuItemSvg";
            this.ifToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.ifToolStripMenuItemSvg.Text = "If";
            this.ifToolStripMenuItemSvg.Click += new System.EventHandler(this.ifToolStripMenuItemSvg_Click);
            // 
            // elseToolStripMenuItemSvg
            // 
            this.elseToolStripMenuItemSvg.Name = "elseToolStripMenuItemSvg";
            this.elseToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.elseToolStripMenuItemSvg.Text = "Else";
            this.elseToolStripMenuItemSvg.Click += new System.EventHandler(this.elseToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(163, 6);
            // 
            // delayToolStripMenuItemSvg
            // 
            this.delayToolStripMenuItemSvg.Name = "delayToolStripMenuItemSvg";
            this.delayToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.delayToolStripMenuItemSvg.Text = "Delay";
            this.delayToolStripMenuItemSvg.Click += new System.EventHandler(this.delayToolStripMenuItemSvg_Click);
            // 
            // exitToolStripMenuItemSvg
            // 
            this.exitToolStripMenuItemSvg.Name = "exitToolStripMenuItemSvg";
            this.exitToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.exitToolStripMenuItemSvg.Text = "Exit";
            this.exitToolStripMenuItemSvg.Click += new System.EventHandler(this.exitToolStripMenuItemSvg_Click);
            // 
            // restartToolStripMenuItemSvg
            // 
            this.restartToolStripMenuItemSvg.Name = "restartToolStripMenuItemSvg";
            this.restartToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.restartToolStripMenuItemSvg.Text = "Restart";
            this.restartToolStripMenuItemSvg.Click += new System.EventHandler(this.restartToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(163, 6);
            // 
            // logMessageToolStripMenuItemSvg
            // 
            this.logMessageToolStripMenuItemSvg.Name = "logMessageToolStripMenuItemSvg";
            this.logMessageToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.logMessageToolStripMenuItemSvg.Text = "Log Message";
            this.logMessageToolStripMenuItemSvg.Click += new System.EventHandler(this.logMessageToolStripMenuItemSvg_Click);
            // 
            // CommentToolStripMenuItemSvg
            // 
            this.CommentToolStripMenuItemSvg.Name = "CommentToolStripMenuItemSvg";
            this.CommentToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.CommentToolStripMenuItemSvg.Text = "Comment";
            this.CommentToolStripMenuItemSvg.Click += new System.EventHandler(this.CommentToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(163, 6);
            // 
            // httpRequestToolStripMenuItemSvg
            // 
            this.httpRequestToolStripMenuItemSvg.Name = "httpRequestToolStripMenuItemSvg";
            this.httpRequestToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.httpRequestToolStripMenuItemSvg.Text = "Http Request";
            this.httpRequestToolStripMenuItemSvg.Click += new System.EventHandler(this.httpRequestToolStripMenuItemSvg_Click);
            // 
            // runProgramToolStripMenuItem1
            // 
            this.runProgramToolStripMenuItem1.Name = "runProgramToolStripMenuItem1";
            this.runProgramToolStripMenuItem1.Size = new System.Drawing.Size(166, 22);
            this.runProgramToolStripMenuItem1.Text = "Run Program";
            this.runProgramToolStripMenuItem1.Click += new System.EventHandler(this.runProgramToolStripMenuItemSvg_Click);
            // 
            // wakeUpOnLANToolStripMenuItemSvg
            // 
            this.wakeUpOnLANToolStripMenuItemSvg.Name = "wakeUpOnLANToolStripMenuItemSvg";
            this.wakeUpOnLANToolStripMenuItemSvg.Size = new System.Drawing.Size(166, 22);
            this.wakeUpOnLANToolStripMenuItemSvg.Text = "Wake Up On LAN";
            this.wakeUpOnLANToolStripMenuItemSvg.Click += new System.EventHandler(this.wakeUpOnLANToolStripMenuItemSvg_Click);
            // 
            // toolStripButtonEdit
            // 
            this.toolStripButtonEdit.ImageSvg = "Edit";
            this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEdit.Name = "toolStripButtonEdit";
            this.toolStripButtonEdit.Size = new System.Drawing.Size(47, 22);
            this.toolStripButtonEdit.Text = "Edit";
            this.toolStripButtonEdit.Click += new System.EventHandler(this.EditComm_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 22);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.DeleteComm_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.ImageSvg = "Copy";
            this.toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Size = new System.Drawing.Size(55, 22);
            this.toolStripButtonCopy.Text = "Copy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.OnNodeCopy);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.ImageSvg = "Paste";
            this.toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Size = new System.Drawing.Size(55, 22);
            this.toolStripButtonPaste.Text = "Paste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.OnNodePaste);
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.ImageSvg = "Cut";
            this.toolStripButtonCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Size = new System.Drawing.Size(46, 22);
            this.toolStripButtonCut.Text = "Cut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.OnNodeCut);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonUp
            // 
            this.toolStripButtonUp.ImageSvg = "Up";
            this.toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUp.Name = "toolStripButtonUp";
            this.toolStripButtonUp.Size = new System.Drawing.Size(42, 22);
            this.toolStripButtonUp.Text = "Up";
            this.toolStripButtonUp.Click += new System.EventHandler(this.UpComm_Click);
            // 
            // toolStripButtonDown
            // 
            this.toolStripButtonDown.ImageSvg = "Down";
            this.toolStripButtonDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDown.Name = "toolStripButtonDown";
            this.toolStripButtonDown.Size = new System.Drawing.Size(58, 22);
            this.toolStripButtonDown.Text = "Down";
            this.toolStripButtonDown.Click += new System.EventHandler(this.DownComm_Click);
            // 
            // contextMenuStripRightClick
            // 
            this.contextMenuStripRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemSvgAdd,
            this.ToolStripMenuItemSvgEdit,
            this.ToolStripMenuItemSvgDelete,
            this.ToolStripMenuItemSvg1,
            this.ToolStripMenuItemSvgCopy,
            this.ToolStripMenuItemSvgPaste,
            this.ToolStripMenuItemSvgCut,
            this.ToolStripMenuItemSvg2,
            this.ToolStripMenuItemSvgUp,
            this.ToolStripMenuItemSvgDown});
            this.contextMenuStripRightClick.Name = "contextMenuStrip1";
            this.contextMenuStripRightClick.Size = new System.Drawing.Size(171, 192);
            // 
            // ToolStripMenuItemSvgAdd
            // 
            this.ToolStripMenuItemSvgAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setValueToolStripMenuItemSvg1,
            this.runToolStripMenuItemSvg1,
            this.toolStripSeparator9,
            this.ifToolStripMenuItemSvg1,
            this.elseToolStripMenuItemSvg1,
            this.toolStripSeparator11,
            this.delayToolStripMenuItemSvg1,
            this.exitToolStripMenuItemSvg1,
            this.restartToolStripMenuItemSvg1,
            this.toolStripSeparator7,
            this.logMessageToolStripMenuItemSvg1,
            this.CommentToolStripMenuItemSvg1,
            this.toolStripSeparator2,
            this.httpRequestToolStripMenuItemSvg1,
            this.runProgramToolStripMenuItem,
            this.wakeUpOnLANToolStripMenuItemSvg1});
            this.ToolStripMenuItemSvgAdd.Name = "ToolStripMenuItemSvgAdd";
            this.ToolStripMenuItemSvgAdd.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.ToolStripMenuItemSvgAdd.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgAdd.Text = "Add";
            // 
            // setValueToolStripMenuItemSvg1
            // 
            this.setValueToolStripMenuItemSvg1.Name = "setValueToolStripMenuItemSvg1";
            this.setValueToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.setValueToolStripMenuItemSvg1.Text = "Set Value";
            this.setValueToolStripMenuItemSvg1.Click += new System.EventHandler(this.setValueToolStripMenuItemSvg_Click);
            // 
            // runToolStripMenuItemSvg1
            // 
            this.runToolStripMenuItemSvg1.Name = "runToolStripMenuItemSvg1";
            this.runToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.runToolStripMenuItemSvg1.Text = "Run";
            this.runToolStripMenuItemSvg1.Click += new System.EventHandler(this.runToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(163, 6);
            // 
            // ifToolStripMenuItemSvg1
            // 
            this.ifToolStripMenuItemSvg1.Name = "ifToolStripMenuItemSvg1";
            this.ifToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.ifToolStripMenuItemSvg1.Text = "If";
            this.ifToolStripMenuItemSvg1.Click += new System.EventHandler(this.ifToolStripMenuItemSvg_Click);
            // 
            // elseToolStripMenuItemSvg1
            // 
            this.elseToolStripMenuItemSvg1.Name = "elseToolStripMenuItemSvg1";
            this.elseToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.elseToolStripMenuItemSvg1.Text = "Else";
            this.elseToolStripMenuItemSvg1.Click += new System.EventHandler(this.elseToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(163, 6);
            // 
            // delayToolStripMenuItemSvg1
            // 
            this.delayToolStripMenuItemSvg1.Name = "delayToolStripMenuItemSvg1";
            this.delayToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.delayToolStripMenuItemSvg1.Text = "Delay";
            this.delayToolStripMenuItemSvg1.Click += new System.EventHandler(this.delayToolStripMenuItemSvg_Click);
            // 
            // exitToolStripMenuItemSvg1
            // 
            this.exitToolStripMenuItemSvg1.Name = "exitToolStripMenuItemSvg1";
            this.exitToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.exitToolStripMenuItemSvg1.Text = "Exit";
            this.exitToolStripMenuItemSvg1.Click += new System.EventHandler(this.exitToolStripMenuItemSvg_Click);
            // 
            // restartToolStripMenuItemSvg1
            // 
            this.restartToolStripMenuItemSvg1.Name = "restartToolStripMenuItemSvg1";
            this.restartToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.restartToolStripMenuItemSvg1.Text = "Restart";
            this.restartToolStripMenuItemSvg1.Click += new System.EventHandler(this.restartToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(163, 6);
            // 
            // logMessageToolStripMenuItemSvg1
            // 
            this.logMessageToolStripMenuItemSvg1.Name = "logMessageToolStripMenuItemSvg1";
            this.logMessageToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.logMessageToolStripMenuItemSvg1.Text = "Log Message";
            this.logMessageToolStripMenuItemSvg1.Click += new System.EventHandler(this.logMessageToolStripMenuItemSvg_Click);
            // 
            // CommentToolStripMenuItemSvg1
            // 
            this.CommentToolStripMenuItemSvg1.Name = "CommentToolStripMenuItemSvg1";
            this.CommentToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.CommentToolStripMenuItemSvg1.Text = "Comment";
            this.CommentToolStripMenuItemSvg1.Click += new System.EventHandler(this.CommentToolStripMenuItemSvg_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(163, 6);
            // 
            // httpRequestToolStripMenuItemSvg1
            // 
            this.httpRequestToolStripMenuItemSvg1.Name = "httpRequestToolStripMenuItemSvg1";
            this.httpRequestToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.httpRequestToolStripMenuItemSvg1.Text = "Http Request";
            this.httpRequestToolStripMenuItemSvg1.Click += new System.EventHandler(this.httpRequestToolStripMenuItemSvg_Click);
            // 
            // runProgramToolStripMenuItem
            // 
            this.runProgramToolStripMenuItem.Name = "runProgramToolStripMenuItem";
            this.runProgramToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.runProgramToolStripMenuItem.Text = "Run Program";
            this.runProgramToolStripMenuItem.Click += new System.EventHandler(this.runProgramToolStripMenuItemSvg_Click);
            // 
            // wakeUpOnLANToolStripMenuItemSvg1
            // 
            this.wakeUpOnLANToolStripMenuItemSvg1.Name = "wakeUpOnLANToolStripMenuItemSvg1";
            this.wakeUpOnLANToolStripMenuItemSvg1.Size = new System.Drawing.Size(166, 22);
            this.wakeUpOnLANToolStripMenuItemSvg1.Text = "Wake Up On LAN";
            this.wakeUpOnLANToolStripMenuItemSvg1.Click += new System.EventHandler(this.wakeUpOnLANToolStripMenuItemSvg_Click);
            // 
            // ToolStripMenuItemSvgEdit
            // 
            this.ToolStripMenuItemSvgEdit.Name = "ToolStripMenuItemSvgEdit";
            this.ToolStripMenuItemSvgEdit.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.ToolStripMenuItemSvgEdit.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgEdit.Text = "Edit";
            this.ToolStripMenuItemSvgEdit.Click += new System.EventHandler(this.EditComm_Click);
            // 
            // ToolStripMenuItemSvgDelete
            // 
            this.ToolStripMenuItemSvgDelete.Name = "ToolStripMenuItemSvgDelete";
            this.ToolStripMenuItemSvgDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ToolStripMenuItemSvgDelete.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgDelete.Text = "Delete";
            this.ToolStripMenuItemSvgDelete.Click += new System.EventHandler(this.DeleteComm_Click);
            // 
            // ToolStripMenuItemSvg1
            // 
            this.ToolStripMenuItemSvg1.Name = "ToolStripMenuItemSvg1";
            this.ToolStripMenuItemSvg1.Size = new System.Drawing.Size(167, 6);
            // 
            // ToolStripMenuItemSvgCopy
            // 
            this.ToolStripMenuItemSvgCopy.Name = "ToolStripMenuItemSvgCopy";
            this.ToolStripMenuItemSvgCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.ToolStripMenuItemSvgCopy.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgCopy.Text = "Copy";
            this.ToolStripMenuItemSvgCopy.Click += new System.EventHandler(this.OnNodeCopy);
            // 
            // ToolStripMenuItemSvgPaste
            // 
            this.ToolStripMenuItemSvgPaste.Name = "ToolStripMenuItemSvgPaste";
            this.ToolStripMenuItemSvgPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.ToolStripMenuItemSvgPaste.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgPaste.Text = "Paste";
            this.ToolStripMenuItemSvgPaste.Click += new System.EventHandler(this.OnNodePaste);
            // 
            // ToolStripMenuItemSvgCut
            // 
            this.ToolStripMenuItemSvgCut.Name = "ToolStripMenuItemSvgCut";
            this.ToolStripMenuItemSvgCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.ToolStripMenuItemSvgCut.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgCut.Text = "Cut";
            this.ToolStripMenuItemSvgCut.Click += new System.EventHandler(this.OnNodeCut);
            // 
            // ToolStripMenuItemSvg2
            // 
            this.ToolStripMenuItemSvg2.Name = "ToolStripMenuItemSvg2";
            this.ToolStripMenuItemSvg2.Size = new System.Drawing.Size(167, 6);
            // 
            // ToolStripMenuItemSvgUp
            // 
            this.ToolStripMenuItemSvgUp.Name = "ToolStripMenuItemSvgUp";
            this.ToolStripMenuItemSvgUp.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Up)));
            this.ToolStripMenuItemSvgUp.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgUp.Text = "Up";
            this.ToolStripMenuItemSvgUp.Click += new System.EventHandler(this.UpComm_Click);
            // 
            // ToolStripMenuItemSvgDown
            // 
            this.ToolStripMenuItemSvgDown.Name = "ToolStripMenuItemSvgDown";
            this.ToolStripMenuItemSvgDown.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Down)));
            this.ToolStripMenuItemSvgDown.Size = new System.Drawing.Size(170, 22);
            this.ToolStripMenuItemSvgDown.Text = "Down";
            this.ToolStripMenuItemSvgDown.Click += new System.EventHandler(this.DownComm_Click);
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.contextMenuStripRightClick;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Location = new System.Drawing.Point(0, 25);
            this.treeView1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.ShowPlusMinus = false;
            this.treeView1.ShowRootLines = false;
            this.treeView1.Size = new System.Drawing.Size(626, 375);
            this.treeView1.TabIndex = 51;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.Enter += new System.EventHandler(this.treeView1_Enter);
            // 
            // CommandTreeEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.toolStripUp);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Size = new System.Drawing.Size(626, 400);
            this.toolStripUp.ResumeLayout(false);
            this.toolStripUp.PerformLayout();
            this.contextMenuStripRightClick.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ToolStrip toolStripUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightClick;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgAdd;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgEdit;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDelete;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgUp;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCopy;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCut;
        private System.Windows.Forms.ToolStripSeparator ToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCopy;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgPaste;
        private UICommon.Controls.ToolStripMenuItemSvg ToolStripMenuItemSvgCut;
        private System.Windows.Forms.ToolStripSeparator ToolStripMenuItemSvg2;
        private System.Windows.Forms.TreeView treeView1;
        private BOSConfig.Editors.Common.Config.Controls.ToolStripDropDownButtonSvg toolStripButtonAdd;
        private UICommon.Controls.ToolStripMenuItemSvg setValueToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg runToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg ifToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg delayToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg setValueToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg runToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg ifToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg delayToolStripMenuItemSvg1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private UICommon.Controls.ToolStripMenuItemSvg httpRequestToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg wakeUpOnLANToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg httpRequestToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg wakeUpOnLANToolStripMenuItemSvg1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private UICommon.Controls.ToolStripMenuItemSvg elseToolStripMenuItemSvg;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private UICommon.Controls.ToolStripMenuItemSvg elseToolStripMenuItemSvg1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private UICommon.Controls.ToolStripMenuItemSvg exitToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg restartToolStripMenuItemSvg;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private UICommon.Controls.ToolStripMenuItemSvg exitToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg restartToolStripMenuItemSvg1;
        private UICommon.Controls.ToolStripMenuItemSvg CommentToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg logMessageToolStripMenuItemSvg1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem runProgramToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem runProgramToolStripMenuItem;
        private UICommon.Controls.ToolStripMenuItemSvg logMessageToolStripMenuItemSvg;
        private UICommon.Controls.ToolStripMenuItemSvg CommentToolStripMenuItemSvg1;
    }
}
