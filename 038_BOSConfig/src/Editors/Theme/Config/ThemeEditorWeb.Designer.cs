namespace BOSConfig.Editors.Theme.Config
{
    partial class ThemeEditorWeb
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel panelMain;        
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAddFrame;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAddOtherCtrl;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCopy;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAddObjectCtrl;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonCut;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDown;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonAddFrame;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonAddObjectCtrl;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonAddOtherCtrl;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonDelete;
        private System.Windows.Forms.ToolStripSeparator crta1ToolStripMenuItem;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonCopy;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonPaste;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonCut;
        private System.Windows.Forms.ToolStripSeparator crta2ToolStripMenuItem;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonUp;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonDown;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRightButton;
        public System.Windows.Forms.PropertyGrid propertyGridControl;
        private UICommon.Controls.ToolStripMenuItemSvg selectHolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
        private System.Windows.Forms.ToolStrip toolStripBottom;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonLeft;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonRight;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonScrollFrameUp;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonScrollFrameDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonScrollFrameLeft;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonScrollFrameRight;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel toolStripLabelPanelPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelFramePage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.ToolStrip toolStripClone;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonClearReference;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEditMaster;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonTop;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonBottom;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonTop;
        private UICommon.Controls.ToolStripMenuItemSvg contextStripButtonBottom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignTop;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignBottom;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignMiddle;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignCenter;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignLeft;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgAlignRight;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgVerticalEquidistance;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonSvgHorizontalEquidistance;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panelMain = new System.Windows.Forms.Panel();
            this.toolStripClone = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonClearReference = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonEditMaster = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripBottom = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonLeft = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripLabelPanelPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonRight = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonScrollFrameUp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonScrollFrameDown = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonScrollFrameLeft = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonScrollFrameRight = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripLabelFramePage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAddFrame = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonAddObjectCtrl = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonAddOtherCtrl = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCopy = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonPaste = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonCut = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonTop = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonUp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonDown = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonBottom = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSvgAlignTop = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgAlignBottom = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgAlignMiddle = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgAlignCenter = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgAlignLeft = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgAlignRight = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgVerticalEquidistance = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonSvgHorizontalEquidistance = new UICommon.Editors.ToolStripButtonSvg();
            this.propertyGridControl = new System.Windows.Forms.PropertyGrid();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelType = new System.Windows.Forms.Label();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.crta1ToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.crta2ToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStripRightButton = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectHolderToolStripMenuItem = new UICommon.Controls.ToolStripMenuItemSvg();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.contextStripButtonAddFrame = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonAddObjectCtrl = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonAddOtherCtrl = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonDelete = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonCopy = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonPaste = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonCut = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonTop = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonUp = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonDown = new UICommon.Controls.ToolStripMenuItemSvg();
            this.contextStripButtonBottom = new UICommon.Controls.ToolStripMenuItemSvg();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.toolStripClone.SuspendLayout();
            this.toolStripBottom.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.panel2.SuspendLayout();
            this.contextMenuStripRightButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(0, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(30, 23);
            this.button2.TabIndex = 0;
            this.button2.Text = "X";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(30, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "X";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.Color.White;
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.panelMain);
            this.splitContainer2.Panel1.Controls.Add(this.toolStripClone);
            this.splitContainer2.Panel1.Controls.Add(this.toolStripBottom);
            this.splitContainer2.Panel1.Controls.Add(this.toolStripMain);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.AutoScroll = true;
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer2.Panel2.Controls.Add(this.propertyGridControl);
            this.splitContainer2.Panel2.Controls.Add(this.panel2);
            this.splitContainer2.Size = new System.Drawing.Size(1212, 612);
            this.splitContainer2.SplitterDistance = 853;
            this.splitContainer2.TabIndex = 0;
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 65);
            this.panelMain.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(849, 520);
            this.panelMain.TabIndex = 1;
            // 
            // toolStripClone
            // 
            this.toolStripClone.BackColor = System.Drawing.Color.White;
            this.toolStripClone.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonClearReference,
            this.toolStripButtonEditMaster});
            this.toolStripClone.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripClone.Location = new System.Drawing.Point(0, 42);
            this.toolStripClone.Name = "toolStripClone";
            this.toolStripClone.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripClone.Size = new System.Drawing.Size(849, 23);
            this.toolStripClone.TabIndex = 2;
            this.toolStripClone.Text = "toolStripClone";
            // 
            // toolStripButtonClearReference
            // 
            this.toolStripButtonClearReference.ImageSvg = "Delete";
            this.toolStripButtonClearReference.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearReference.Name = "toolStripButtonClearReference";
            this.toolStripButtonClearReference.Size = new System.Drawing.Size(88, 20);
            this.toolStripButtonClearReference.Text = "Clear Clone";
            this.toolStripButtonClearReference.Click += new System.EventHandler(this.toolStripButtonClearReference_Click);
            // 
            // toolStripButtonEditMaster
            // 
            this.toolStripButtonEditMaster.ImageSvg = "Right";
            this.toolStripButtonEditMaster.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEditMaster.Name = "toolStripButtonEditMaster";
            this.toolStripButtonEditMaster.Size = new System.Drawing.Size(86, 20);
            this.toolStripButtonEditMaster.Text = "Edit Master";
            this.toolStripButtonEditMaster.Click += new System.EventHandler(this.toolStripButtonEditMaster_Click);
            // 
            // toolStripBottom
            // 
            this.toolStripBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripButtonLeft,
            this.toolStripLabelPanelPage,
            this.toolStripButtonRight,
            this.toolStripSeparator5,
            this.toolStripLabel2,
            this.toolStripButtonScrollFrameUp,
            this.toolStripButtonScrollFrameDown,
            this.toolStripButtonScrollFrameLeft,
            this.toolStripButtonScrollFrameRight,
            this.toolStripLabelFramePage});
            this.toolStripBottom.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripBottom.Location = new System.Drawing.Point(0, 585);
            this.toolStripBottom.Name = "toolStripBottom";
            this.toolStripBottom.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripBottom.Size = new System.Drawing.Size(849, 25);
            this.toolStripBottom.TabIndex = 1;
            this.toolStripBottom.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoSize = true;
            this.toolStripLabel1.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Text = "Panel scroll:";
            this.toolStripLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripButtonLeft
            // 
            this.toolStripButtonLeft.ImageSvg = "Left";
            this.toolStripButtonLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLeft.Name = "toolStripButtonLeft";
            this.toolStripButtonLeft.Size = new System.Drawing.Size(47, 22);
            this.toolStripButtonLeft.Text = "Left";
            this.toolStripButtonLeft.Click += new System.EventHandler(this.toolStripButtonLeft_ClickAsync);
            // 
            // toolStripLabelPanelPage
            // 
            this.toolStripLabelPanelPage.AutoSize = true;
            this.toolStripLabelPanelPage.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelPanelPage.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.toolStripLabelPanelPage.Name = "toolStripLabelPanelPage";
            this.toolStripLabelPanelPage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolStripLabelPanelPage.Text = "1 / 1";
            // 
            // toolStripButtonRight
            // 
            this.toolStripButtonRight.ImageSvg = "Right";
            this.toolStripButtonRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRight.Name = "toolStripButtonRight";
            this.toolStripButtonRight.Size = new System.Drawing.Size(55, 22);
            this.toolStripButtonRight.Text = "Right";
            this.toolStripButtonRight.Click += new System.EventHandler(this.toolStripButtonRight_ClickAsync);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.AutoSize = true;
            this.toolStripLabel2.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabel2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Text = "Frame scroll:";
            this.toolStripLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripButtonScrollFrameUp
            // 
            this.toolStripButtonScrollFrameUp.ImageSvg = "Up";
            this.toolStripButtonScrollFrameUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonScrollFrameUp.Name = "toolStripButtonScrollFrameUp";
            this.toolStripButtonScrollFrameUp.Size = new System.Drawing.Size(42, 22);
            this.toolStripButtonScrollFrameUp.Text = "Up";
            this.toolStripButtonScrollFrameUp.Click += new System.EventHandler(this.toolStripButtonScrollUp_ClickAsync);
            // 
            // toolStripButtonScrollFrameDown
            // 
            this.toolStripButtonScrollFrameDown.ImageSvg = "Down";
            this.toolStripButtonScrollFrameDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonScrollFrameDown.Name = "toolStripButtonScrollFrameDown";
            this.toolStripButtonScrollFrameDown.Size = new System.Drawing.Size(61, 22);
            this.toolStripButtonScrollFrameDown.Text = "Down";
            this.toolStripButtonScrollFrameDown.Click += new System.EventHandler(this.toolStripButtonScrollDown_ClickAsync);
            // 
            // toolStripButtonScrollFrameLeft
            // 
            this.toolStripButtonScrollFrameLeft.ImageSvg = "Left";
            this.toolStripButtonScrollFrameLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonScrollFrameLeft.Name = "toolStripButtonScrollFrameLeft";
            this.toolStripButtonScrollFrameLeft.Size = new System.Drawing.Size(47, 22);
            this.toolStripButtonScrollFrameLeft.Text = "Left";
            this.toolStripButtonScrollFrameLeft.Click += new System.EventHandler(this.toolStripButtonScrollLeft_ClickAsync);
            // 
            // toolStripButtonScrollFrameRight
            // 
            this.toolStripButtonScrollFrameRight.ImageSvg = "Right";
            this.toolStripButtonScrollFrameRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonScrollFrameRight.Name = "toolStripButtonScrollFrameRight";
            this.toolStripButtonScrollFrameRight.Size = new System.Drawing.Size(55, 22);
            this.toolStripButtonScrollFrameRight.Text = "Right";
            this.toolStripButtonScrollFrameRight.Click += new System.EventHandler(this.toolStripButtonScrollRight_ClickAsync);
            // 
            // toolStripLabelFramePage
            // 
            this.toolStripLabelFramePage.AutoSize = true;
            this.toolStripLabelFramePage.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelFramePage.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.toolStripLabelFramePage.Name = "toolStripLabelFramePage";
            this.toolStripLabelFramePage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolStripLabelFramePage.Text = "1 / 1";
            this.toolStripLabelFramePage.Visible = false;
            // 
            // toolStripMain
            // 
            this.toolStripMain.BackColor = System.Drawing.Color.White;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddFrame,
            this.toolStripButtonAddObjectCtrl,
            this.toolStripButtonAddOtherCtrl,
            this.toolStripSeparator3,
            this.toolStripButtonDelete,
            this.toolStripSeparator2,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonCut,
            this.toolStripSeparator1,
            this.toolStripButtonTop,
            this.toolStripButtonUp,
            this.toolStripButtonDown,
            this.toolStripButtonBottom,
            this.toolStripSeparator7,
            this.toolStripButtonSvgAlignTop,
            this.toolStripButtonSvgAlignBottom,
            this.toolStripButtonSvgAlignMiddle,
            this.toolStripButtonSvgAlignCenter,
            this.toolStripButtonSvgAlignLeft,
            this.toolStripButtonSvgAlignRight,
            this.toolStripButtonSvgVerticalEquidistance,
            this.toolStripButtonSvgHorizontalEquidistance});
            this.toolStripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripMain.Size = new System.Drawing.Size(849, 42);
            this.toolStripMain.TabIndex = 0;
            this.toolStripMain.Text = "toolStripMain";
            // 
            // toolStripButtonAddFrame
            // 
            this.toolStripButtonAddFrame.ImageSvg = "Add";
            this.toolStripButtonAddFrame.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddFrame.Name = "toolStripButtonAddFrame";
            this.toolStripButtonAddFrame.Size = new System.Drawing.Size(60, 20);
            this.toolStripButtonAddFrame.Text = "Frame";
            this.toolStripButtonAddFrame.Click += new System.EventHandler(this.OnAddFrameAsync);
            // 
            // toolStripButtonAddObjectCtrl
            // 
            this.toolStripButtonAddObjectCtrl.ImageSvg = "Add";
            this.toolStripButtonAddObjectCtrl.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddObjectCtrl.Name = "toolStripButtonAddObjectCtrl";
            this.toolStripButtonAddObjectCtrl.Size = new System.Drawing.Size(62, 20);
            this.toolStripButtonAddObjectCtrl.Text = "Object";
            this.toolStripButtonAddObjectCtrl.ToolTipText = "Add Object Control";
            this.toolStripButtonAddObjectCtrl.Click += new System.EventHandler(this.OnAddObjectControl);
            // 
            // toolStripButtonAddOtherCtrl
            // 
            this.toolStripButtonAddOtherCtrl.ImageSvg = "Add";
            this.toolStripButtonAddOtherCtrl.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddOtherCtrl.Name = "toolStripButtonAddOtherCtrl";
            this.toolStripButtonAddOtherCtrl.Size = new System.Drawing.Size(67, 20);
            this.toolStripButtonAddOtherCtrl.Text = "General";
            this.toolStripButtonAddOtherCtrl.Click += new System.EventHandler(this.OnAddOtherControl);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.ImageSvg = "Delete";
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(60, 20);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.OnDeleteControlAsync);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.ImageSvg = "Copy";
            this.toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Size = new System.Drawing.Size(55, 20);
            this.toolStripButtonCopy.Text = "Copy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.OnCopy);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.ImageSvg = "Paste";
            this.toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Size = new System.Drawing.Size(55, 20);
            this.toolStripButtonPaste.Text = "Paste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.OnPasteAsync);
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.ImageSvg = "Cut";
            this.toolStripButtonCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Size = new System.Drawing.Size(46, 20);
            this.toolStripButtonCut.Text = "Cut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.OnCut);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonTop
            // 
            this.toolStripButtonTop.ImageSvg = "MoveTop";
            this.toolStripButtonTop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTop.Name = "toolStripButtonTop";
            this.toolStripButtonTop.Size = new System.Drawing.Size(46, 20);
            this.toolStripButtonTop.Text = "Top";
            this.toolStripButtonTop.Click += new System.EventHandler(this.OnTopAsync);
            // 
            // toolStripButtonUp
            // 
            this.toolStripButtonUp.ImageSvg = "MoveUp";
            this.toolStripButtonUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUp.Name = "toolStripButtonUp";
            this.toolStripButtonUp.Size = new System.Drawing.Size(42, 20);
            this.toolStripButtonUp.Text = "Up";
            this.toolStripButtonUp.Click += new System.EventHandler(this.OnUpAsync);
            // 
            // toolStripButtonDown
            // 
            this.toolStripButtonDown.ImageSvg = "MoveDown";
            this.toolStripButtonDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDown.Name = "toolStripButtonDown";
            this.toolStripButtonDown.Size = new System.Drawing.Size(58, 20);
            this.toolStripButtonDown.Text = "Down";
            this.toolStripButtonDown.Click += new System.EventHandler(this.OnDownAsync);
            // 
            // toolStripButtonBottom
            // 
            this.toolStripButtonBottom.ImageSvg = "MoveBottom";
            this.toolStripButtonBottom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBottom.Name = "toolStripButtonBottom";
            this.toolStripButtonBottom.Size = new System.Drawing.Size(67, 20);
            this.toolStripButtonBottom.Text = "Bottom";
            this.toolStripButtonBottom.Click += new System.EventHandler(this.OnBottomAsync);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonSvgAlignTop
            // 
            this.toolStripButtonSvgAlignTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignTop.ImageSvg = "AlignTop";
            this.toolStripButtonSvgAlignTop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignTop.Name = "toolStripButtonSvgAlignTop";
            this.toolStripButtonSvgAlignTop.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignTop.Text = "Align Top";
            this.toolStripButtonSvgAlignTop.Click += new System.EventHandler(this.toolStripButtonSvgAlignTop_ClickAsync);
            // 
            // toolStripButtonSvgAlignBottom
            // 
            this.toolStripButtonSvgAlignBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignBottom.ImageSvg = "AlignBottom";
            this.toolStripButtonSvgAlignBottom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignBottom.Name = "toolStripButtonSvgAlignBottom";
            this.toolStripButtonSvgAlignBottom.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignBottom.Text = "Align Bottom";
            this.toolStripButtonSvgAlignBottom.Click += new System.EventHandler(this.toolStripButtonSvgAlignBottom_ClickAsync);
            // 
            // toolStripButtonSvgAlignMiddle
            // 
            this.toolStripButtonSvgAlignMiddle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignMiddle.ImageSvg = "AlignMiddle";
            this.toolStripButtonSvgAlignMiddle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignMiddle.Name = "toolStripButtonSvgAlignMiddle";
            this.toolStripButtonSvgAlignMiddle.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignMiddle.Text = "Align Middle";
            this.toolStripButtonSvgAlignMiddle.Click += new System.EventHandler(this.toolStripButtonSvgAlignMiddle_ClickAsync);
            // 
            // toolStripButtonSvgAlignCenter
            // 
            this.toolStripButtonSvgAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignCenter.ImageSvg = "AlignCenter";
            this.toolStripButtonSvgAlignCenter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignCenter.Name = "toolStripButtonSvgAlignCenter";
            this.toolStripButtonSvgAlignCenter.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignCenter.Text = "Align Center";
            this.toolStripButtonSvgAlignCenter.Click += new System.EventHandler(this.toolStripButtonSvgAlignCenter_ClickAsync);
            // 
            // toolStripButtonSvgAlignLeft
            // 
            this.toolStripButtonSvgAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignLeft.ImageSvg = "AlignLeft";
            this.toolStripButtonSvgAlignLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignLeft.Name = "toolStripButtonSvgAlignLeft";
            this.toolStripButtonSvgAlignLeft.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignLeft.Text = "Align Left";
            this.toolStripButtonSvgAlignLeft.Click += new System.EventHandler(this.toolStripButtonSvgAlignLeft_ClickAsync);
            // 
            // toolStripButtonSvgAlignRight
            // 
            this.toolStripButtonSvgAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgAlignRight.ImageSvg = "AlignRight";
            this.toolStripButtonSvgAlignRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgAlignRight.Name = "toolStripButtonSvgAlignRight";
            this.toolStripButtonSvgAlignRight.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgAlignRight.Text = "Align Right";
            this.toolStripButtonSvgAlignRight.Click += new System.EventHandler(this.toolStripButtonSvgAlignRight_ClickAsync);
            // 
            // toolStripButtonSvgVerticalEquidistance
            // 
            this.toolStripButtonSvgVerticalEquidistance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgVerticalEquidistance.ImageSvg = "EquidistanceVertical";
            this.toolStripButtonSvgVerticalEquidistance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgVerticalEquidistance.Name = "toolStripButtonSvgVerticalEquidistance";
            this.toolStripButtonSvgVerticalEquidistance.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgVerticalEquidistance.Text = "Same Distance Vertically";
            this.toolStripButtonSvgVerticalEquidistance.Click += new System.EventHandler(this.toolStripButtonSvgVerticalEquidistance_ClickAsync);
            // 
            // toolStripButtonSvgHorizontalEquidistance
            // 
            this.toolStripButtonSvgHorizontalEquidistance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSvgHorizontalEquidistance.ImageSvg = "EquidistanceHorizontal";
            this.toolStripButtonSvgHorizontalEquidistance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSvgHorizontalEquidistance.Name = "toolStripButtonSvgHorizontalEquidistance";
            this.toolStripButtonSvgHorizontalEquidistance.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonSvgHorizontalEquidistance.Text = "Same Distance Horizontally";
            this.toolStripButtonSvgHorizontalEquidistance.Click += new System.EventHandler(this.toolStripButtonSvgHorizontalEquidistance_ClickAsync);
            // 
            // propertyGridControl
            // 
            this.propertyGridControl.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.propertyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl.Location = new System.Drawing.Point(0, 27);
            this.propertyGridControl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.propertyGridControl.Name = "propertyGridControl";
            this.propertyGridControl.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridControl.Size = new System.Drawing.Size(351, 581);
            this.propertyGridControl.TabIndex = 54;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.labelType);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(351, 27);
            this.panel2.TabIndex = 0;
            // 
            // labelType
            // 
            this.labelType.BackColor = System.Drawing.SystemColors.Control;
            this.labelType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelType.Location = new System.Drawing.Point(0, 0);
            this.labelType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelType.Name = "labelType";
            this.labelType.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labelType.Size = new System.Drawing.Size(351, 27);
            this.labelType.TabIndex = 51;
            this.labelType.Text = "Panel properties";
            this.labelType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(208, 6);
            // 
            // crta1ToolStripMenuItem
            // 
            this.crta1ToolStripMenuItem.Name = "crta1ToolStripMenuItem";
            this.crta1ToolStripMenuItem.Size = new System.Drawing.Size(208, 6);
            // 
            // crta2ToolStripMenuItem
            // 
            this.crta2ToolStripMenuItem.Name = "crta2ToolStripMenuItem";
            this.crta2ToolStripMenuItem.Size = new System.Drawing.Size(208, 6);
            // 
            // contextMenuStripRightButton
            // 
            this.contextMenuStripRightButton.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectHolderToolStripMenuItem,
            this.toolStripSeparator6,
            this.contextStripButtonAddFrame,
            this.contextStripButtonAddObjectCtrl,
            this.contextStripButtonAddOtherCtrl,
            this.toolStripSeparator4,
            this.contextStripButtonDelete,
            this.crta1ToolStripMenuItem,
            this.contextStripButtonCopy,
            this.contextStripButtonPaste,
            this.contextStripButtonCut,
            this.crta2ToolStripMenuItem,
            this.contextStripButtonTop,
            this.contextStripButtonUp,
            this.contextStripButtonDown,
            this.contextStripButtonBottom});
            this.contextMenuStripRightButton.Name = "contextMenuStripRightButton";
            this.contextMenuStripRightButton.ShowItemToolTips = false;
            this.contextMenuStripRightButton.Size = new System.Drawing.Size(212, 292);
            // 
            // selectHolderToolStripMenuItem
            // 
            this.selectHolderToolStripMenuItem.ImageSvg = null;
            this.selectHolderToolStripMenuItem.Name = "selectHolderToolStripMenuItem";
            this.selectHolderToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.selectHolderToolStripMenuItem.Text = "Select Holder";
            this.selectHolderToolStripMenuItem.Click += new System.EventHandler(this.selectHolderToolStripMenuItem_ClickAsync);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(208, 6);
            // 
            // contextStripButtonAddFrame
            // 
            this.contextStripButtonAddFrame.ImageSvg = null;
            this.contextStripButtonAddFrame.Name = "contextStripButtonAddFrame";
            this.contextStripButtonAddFrame.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonAddFrame.Text = "Add Frame";
            this.contextStripButtonAddFrame.Click += new System.EventHandler(this.OnAddFrameAsync);
            // 
            // contextStripButtonAddObjectCtrl
            // 
            this.contextStripButtonAddObjectCtrl.ImageSvg = null;
            this.contextStripButtonAddObjectCtrl.Name = "contextStripButtonAddObjectCtrl";
            this.contextStripButtonAddObjectCtrl.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonAddObjectCtrl.Text = "Add Object Control";
            this.contextStripButtonAddObjectCtrl.Click += new System.EventHandler(this.OnAddObjectControl);
            // 
            // contextStripButtonAddOtherCtrl
            // 
            this.contextStripButtonAddOtherCtrl.ImageSvg = null;
            this.contextStripButtonAddOtherCtrl.Name = "contextStripButtonAddOtherCtrl";
            this.contextStripButtonAddOtherCtrl.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonAddOtherCtrl.Text = "Add Other Control";
            this.contextStripButtonAddOtherCtrl.Click += new System.EventHandler(this.OnAddOtherControl);
            // 
            // contextStripButtonDelete
            // 
            this.contextStripButtonDelete.ImageSvg = null;
            this.contextStripButtonDelete.Name = "contextStripButtonDelete";
            this.contextStripButtonDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.contextStripButtonDelete.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonDelete.Text = "Delete";
            this.contextStripButtonDelete.Click += new System.EventHandler(this.OnDeleteControlAsync);
            // 
            // contextStripButtonCopy
            // 
            this.contextStripButtonCopy.ImageSvg = null;
            this.contextStripButtonCopy.Name = "contextStripButtonCopy";
            this.contextStripButtonCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.contextStripButtonCopy.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonCopy.Text = "Copy";
            this.contextStripButtonCopy.Click += new System.EventHandler(this.OnCopy);
            // 
            // contextStripButtonPaste
            // 
            this.contextStripButtonPaste.ImageSvg = null;
            this.contextStripButtonPaste.Name = "contextStripButtonPaste";
            this.contextStripButtonPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.contextStripButtonPaste.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonPaste.Text = "Paste";
            this.contextStripButtonPaste.Click += new System.EventHandler(this.OnPasteAsync);
            // 
            // contextStripButtonCut
            // 
            this.contextStripButtonCut.ImageSvg = null;
            this.contextStripButtonCut.Name = "contextStripButtonCut";
            this.contextStripButtonCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.contextStripButtonCut.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonCut.Text = "Cut";
            this.contextStripButtonCut.Click += new System.EventHandler(this.OnCut);
            // 
            // contextStripButtonTop
            // 
            this.contextStripButtonTop.ImageSvg = null;
            this.contextStripButtonTop.Name = "contextStripButtonTop";
            this.contextStripButtonTop.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Up)));
            this.contextStripButtonTop.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonTop.Text = "Top";
            this.contextStripButtonTop.Click += new System.EventHandler(this.OnTopAsync);
            // 
            // contextStripButtonUp
            // 
            this.contextStripButtonUp.ImageSvg = null;
            this.contextStripButtonUp.Name = "contextStripButtonUp";
            this.contextStripButtonUp.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Up)));
            this.contextStripButtonUp.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonUp.Text = "Up";
            this.contextStripButtonUp.Click += new System.EventHandler(this.OnUpAsync);
            // 
            // contextStripButtonDown
            // 
            this.contextStripButtonDown.ImageSvg = null;
            this.contextStripButtonDown.Name = "contextStripButtonDown";
            this.contextStripButtonDown.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Down)));
            this.contextStripButtonDown.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonDown.Text = "Down";
            this.contextStripButtonDown.Click += new System.EventHandler(this.OnDownAsync);
            // 
            // contextStripButtonBottom
            // 
            this.contextStripButtonBottom.ImageSvg = null;
            this.contextStripButtonBottom.Name = "contextStripButtonBottom";
            this.contextStripButtonBottom.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Down)));
            this.contextStripButtonBottom.Size = new System.Drawing.Size(211, 22);
            this.contextStripButtonBottom.Text = "Bottom";
            this.contextStripButtonBottom.Click += new System.EventHandler(this.OnBottomAsync);
            // 
            // ThemeEditorWeb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.splitContainer2);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ThemeEditorWeb";
            this.Size = new System.Drawing.Size(1212, 612);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.toolStripClone.ResumeLayout(false);
            this.toolStripClone.PerformLayout();
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.contextMenuStripRightButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
