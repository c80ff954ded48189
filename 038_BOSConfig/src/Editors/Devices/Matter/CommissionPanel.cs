/*
 * Shows the host's Matter commissioning jobs in a grid and lets the user start a new commissioning
 * or clear all jobs. Data moves only through Host.CallFunction: "GetCommissionJobInfos" fills the
 * grid, "CodeCommission" and "ClearAllCommissionJobs" change the jobs, and caught exceptions go to
 * "WriteDebug". LoadControl sets Host, loads once, registers the panel as a subnode manager and
 * starts a one-second timer that reloads the grid until Dispose stops it. Mouse handlers let the
 * grid take the wheel only after it is clicked, handing focus back to the scrollable parent when
 * the pointer leaves.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using BOSConfig.Editors.Common.Config.Controls;
using UICommon.Editors;

namespace BOSConfig.Editors.Devices.Matter
{
    public class CommissionPanel : ConfigControlBase, ISubnodeManager
    {
        private BindingSource _bindingSource;
        private List<CommissionJobInfo> _commissionJobs;
        /// <summary>
        /// Set by a click in the grid and cleared when the pointer leaves; passed to
        /// ScrollParentIfNeeded on each wheel event.
        /// </summary>
        private bool _allowGridScroll;
        private readonly Timer _refreshTimer;
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripButtonSvg toolStripButtonAdd;
        private ToolStripButtonSvg toolStripButtonClear;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnAttemptId;
        private DataGridViewTextBoxColumn ColumnCode;
        private DataGridViewTextBoxColumn ColumnStatus;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeHost Host { get; private set; }

        public CommissionPanel()
        {
            InitializeComponent();
            _commissionJobs = new List<CommissionJobInfo>();
            _bindingSource = new BindingSource();

            _refreshTimer = new Timer
            {
                Interval = 1000 // 1 second
            };
            // A Windows Forms timer raises Tick on the UI thread, so GetAllData can touch the grid
            // directly; Host is null until LoadControl, which is also where the timer is started.
            _refreshTimer.Tick += (_, _) =>
            {
                GetAllData();
            };
        }

        public override bool Docked => true;

        /// <summary>
        /// MultiSelect is off, so at most one row is selected; its bound job is returned, or null
        /// when no row is selected.
        /// </summary>
        private CommissionJobInfo? SelectedItem
        {
            get
            {
                if (dataGridView1.SelectedRows.Count > 0)
                {
                    return (CommissionJobInfo)dataGridView1.SelectedRows[0].DataBoundItem;
                }
                return null;
            }
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            Host = selectedObject;
            GetAllData();
            selectedObject.Config.RegisterSubnodeManager(this);

            dataGridView1.MouseWheel += dataGridView1_MouseWheel;
            dataGridView1.MouseDown += dataGridView1_MouseDown;
            dataGridView1.MouseLeave += dataGridView1_MouseLeave;

            var hover = new DataGridViewHover(dataGridView1);
            hover.Attach();
            _refreshTimer.Start();
        }

        private void GetAllData()
        {
            try
            {
                // With column generation off, only the three designer columns show, bound to
                // CommissionAttemptId, Code and Status.
                dataGridView1.AutoGenerateColumns = false;
                // Each call replaces the whole list and rebinds it, so the grid shows the host's
                // current jobs; a result of another type throws here and lands in the catch.
                _commissionJobs = (List<CommissionJobInfo>)Host.CallFunction("GetCommissionJobInfos", null);
                _bindingSource.DataSource = _commissionJobs;
                dataGridView1.DataSource = _bindingSource;

                // Resize columns and parent
                ControlResize.ResizeDataGridAndParent(dataGridView1, this);
            }
            catch (Exception ex)
            {
                // Failures are only logged with the full exception text, so a failed timer refresh
                // is simply tried again on the next tick.
                Host.CallFunction("WriteDebug", new object[]
                {
                BOSCommon.Log.Data.DebugLogSourceType.Exception,
                ex.ToString()
                });
            }
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            var dialog = new CommissionCodeDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Passes the entered code and the network-only flag in that order, then
                    // reloads so the new job appears without waiting for the timer.
                    Host.CallFunction("CodeCommission", new object[] { dialog.CommissionCode, dialog.NetworkOnly });
                    GetAllData();
                }
                catch (Exception ex)
                {
                    Host.CallFunction("WriteDebug", new object[]
                    {
                    BOSCommon.Log.Data.DebugLogSourceType.Exception,
                    ex.ToString()
                    });
                    // Errors here are both logged and shown to the user, unlike the timer refresh,
                    // which only logs.
                    MessageBox.Show($"Error commissioning device: {ex.Message}", "Commission Error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void toolStripButtonClear_Click(object sender, EventArgs e)
        {
            Host.CallFunction("ClearAllCommissionJobs");
            GetAllData();
        }

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            _allowGridScroll = true;
            dataGridView1.Focus();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            _allowGridScroll = false;
            ScrollParent.FindFirstScrollableParent(this)?.Focus();
        }

        private void dataGridView1_MouseWheel(object sender, MouseEventArgs e)
        {
            ScrollParent.ScrollParentIfNeeded(this, _allowGridScroll, e);
        }

        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is stopped before it is disposed so no further tick reloads into a
                // disposed grid.
                _refreshTimer?.Stop();
                _refreshTimer?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code

        private void InitializeComponent()
        {
            toolStrip1 = new ToolStrip();
            toolStripButtonAdd = new ToolStripButtonSvg();
            toolStripButtonClear = new ToolStripButtonSvg();
            dataGridView1 = new DataGridView();
            ColumnAttemptId = new DataGridViewTextBoxColumn();
            ColumnCode = new DataGridViewTextBoxColumn();
            ColumnStatus = new DataGridViewTextBoxColumn();
            toolStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new Size(20, 20);
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButtonAdd, toolStripButtonClear });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new Padding(0, 0, 2, 0);
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(400, 27);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.ImageSvg = "Add";
            toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Size = new Size(123, 24);
            toolStripButtonAdd.Text = "Add Commission";
            toolStripButtonAdd.Click += toolStripButtonAdd_Click;
            // 
            // toolStripButtonClear
            // 
            toolStripButtonClear.ImageSvg = "Delete";
            toolStripButtonClear.ImageTransparentColor = Color.Magenta;
            toolStripButtonClear.Name = "toolStripButtonClear";
            toolStripButtonClear.Size = new Size(120, 24);
            toolStripButtonClear.Text = "Clear All";
            toolStripButtonClear.Click += toolStripButtonClear_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.BorderStyle = BorderStyle.None;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColumnAttemptId, ColumnCode, ColumnStatus });
            dataGridView1.Dock = DockStyle.Top;
            dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridView1.Location = new Point(0, 27);
            dataGridView1.Margin = new Padding(4);
            dataGridView1.MinimumSize = new Size(400, 80);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 62;
            dataGridView1.ScrollBars = ScrollBars.Horizontal;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(400, 480);
            dataGridView1.TabIndex = 8;
            // 
            // ColumnAttemptId
            // 
            ColumnAttemptId.DataPropertyName = "CommissionAttemptId";
            ColumnAttemptId.HeaderText = "Attempt ID";
            ColumnAttemptId.MinimumWidth = 8;
            ColumnAttemptId.Name = "ColumnAttemptId";
            // 
            // ColumnCode
            // 
            ColumnCode.DataPropertyName = "Code";
            ColumnCode.HeaderText = "Code";
            ColumnCode.MinimumWidth = 8;
            ColumnCode.Name = "ColumnCode";
            // 
            // ColumnStatus
            // 
            ColumnStatus.DataPropertyName = "Status";
            ColumnStatus.HeaderText = "Status";
            ColumnStatus.MinimumWidth = 8;
            ColumnStatus.Name = "ColumnStatus";
            // 
            // CommissionPanel
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(dataGridView1);
            Controls.Add(toolStrip1);
            Margin = new Padding(4);
            MinimumSize = new Size(400, 107);
            Name = "CommissionPanel";
            Size = new Size(400, 507);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ((ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion






    }
}
