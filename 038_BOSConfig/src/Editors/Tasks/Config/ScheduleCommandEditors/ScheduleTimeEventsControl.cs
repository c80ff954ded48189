/*
 * Lists a schedule's time events in a scrolling panel, one ScheduleTimeControl row per event, with
 * Add, Sort and Delete on the toolbar. LoadControl hands the ScheduleParameters lists to ShowList,
 * which keeps them and calls RecreateList. Every add, delete and sort also rebuilds all rows
 * through RecreateList, which re-sorts the events and writes the sorted list back into
 * NewObjectState. The selection holds event objects rather than rows, so it survives each rebuild,
 * and ShowSelection recolors the rows from it. Adds and deletes are wrapped in OnBeforeNodeEdited
 * and OnAfterNodeEdited.
 */
using System.ComponentModel;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Tasks.Common.Schedule;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors;

public class ScheduleTimeEventsControl : ConfigControlBase
{
    private List<ScheduleTimeEvent> _timeEventList;
    private List<ScheduleCommandBase> _scheduleEvents;
    private SunTimeCache _sunTimes;
    public delegate void DataChangedDelegate();

    public event DataChangedDelegate? DataChanged;

    public override bool Docked => true;
    /// <summary>
    /// Holds the selected events by instance; timeControl_Selected decides how clicks change it.
    /// </summary>
    private readonly HashSet<ScheduleTimeEvent> _selectedTimeEvents = new (); 
    private bool _allowListScroll;
    public ScheduleTimeEventsControl()
    {
        InitializeComponent();
        // Replaces the designer's placeholder header texts.
        labelTime.Text = "Time";
        labelTask.Text = "Task";
        labelRepeat.Text = "Occurrence";
        labelParameters.Text = "Parameters";
        labelEventType.Text = "Event Type";
    }

    public override void LoadControl(IConfig configuration, NodeHost? selectedObject, NodeSettingData value)
    {
        base.LoadControl(configuration, selectedObject, value);
        var parameters = (ScheduleParameters)value.Value!;
        ShowList(parameters.ScheduleTimeEvents, parameters.ScheduleCommands);
    }

    public void ShowList(List<ScheduleTimeEvent> inputCommandList, List<ScheduleCommandBase> scheduleEvents)
    {
        _scheduleEvents = scheduleEvents;
        Enabled = true;
        _timeEventList = inputCommandList;
        RecreateList();
    }

    public void RecreateList()
    {
        // Iterates a snapshot because disposing a child changes panel1.Controls; handlers are
        // unhooked so discarded rows no longer call back.
        foreach (var control in panel1.Controls.Cast<Control>().ToArray())
        {
            if (control is ScheduleTimeControl timeControl)
            {
                timeControl.Selected -= timeControl_Selected;
                timeControl.DataChanged -= timeControl_DataChanged;
            }
            control.Dispose();
        }
        // The sorted list replaces the working list and is stored in NewObjectState, so the saved
        // order matches the rows.
        _timeEventList = ScheduleSorter.SortByNextExecution(_timeEventList);
        ((ScheduleParameters)NewObjectState.Value!).ScheduleTimeEvents = _timeEventList;
        // A fresh cache per rebuild, so sun times are fetched again from the host instead of
        // reused from an earlier build.
        _sunTimes = new SunTimeCache(Host!);
        var controls = new ScheduleTimeControl[_timeEventList.Count];
        for (var i = 0; i < _timeEventList.Count; i++)
        {
            var newControl =
                new ScheduleTimeControl(
                        _timeEventList[i],
                        _scheduleEvents, _sunTimes)
                    { Width = panel1.Width, Dock = DockStyle.Top };
            newControl.Selected += timeControl_Selected;
            newControl.DataChanged += timeControl_DataChanged;
            controls[i] = newControl;
        }
        // From here on, panel1.Controls[i] pairs with _timeEventList[i], and HighlightLastEntered
        // depends on that pairing.
        panel1.Controls.Clear();
        panel1.Controls.AddRange(controls);
        ShowSelection();
    }

    /// <summary>
    /// Ctrl-click toggles the event. A plain click on the only selected event clears the selection,
    /// and any other plain click makes that event the sole selection. Example: with {A, B}
    /// selected, clicking A gives {A}, and clicking A again gives {}.
    /// </summary>
    private void timeControl_Selected(ScheduleTimeEvent timeEvent)
    {
        if (ModifierKeys.HasFlag(Keys.Control))
        {
            if (_selectedTimeEvents.Contains(timeEvent))
            {
                _selectedTimeEvents.Remove(timeEvent);
            }
            else
            {
                _selectedTimeEvents.Add(timeEvent);
            }
        }
        else
        {
            if(_selectedTimeEvents.Count == 1 && _selectedTimeEvents.Contains(timeEvent))
            {
                _selectedTimeEvents.Clear();
            }
            else
            {
                _selectedTimeEvents.Clear();
                _selectedTimeEvents.Add(timeEvent);
            }
        }
        ShowSelection();
    }

    private void timeControl_DataChanged(ScheduleTimeEvent timeEvent)
    {
        // For a Time event this leaves Time as it is; for a sun event it stores the cached sun
        // time plus OffsetMinutes.
        timeEvent.Time = _sunTimes.GetHoursMinutes(timeEvent);
        OnAfterNodeEdited();
    }
    
    private void HighlightLastEntered(int i)
    {
        if (_selectedTimeEvents.Contains(_timeEventList[i]))
        {
            panel1.Controls[i].BackColor = SystemColors.Highlight;
            panel1.Controls[i].ForeColor = Color.White;
        }
        else
        {
            panel1.Controls[i].BackColor = Color.White;
            panel1.Controls[i].ForeColor = Color.Black;
        }
    }
    
    private void ShowSelection()
    {
        for (var i = 0; i < _timeEventList.Count; i++)
        {
            // Skips indexes that have no row, so the loop never indexes past panel1's controls.
            if (panel1.Controls.Count > i)
            {
                HighlightLastEntered(i);
            }
        }
    }
    
    private void buttonAdd_Click(object? sender, EventArgs e)
    {
        OnBeforeNodeEdited(); 
        // The new event becomes the sole selection, so after the rebuild it is highlighted
        // wherever sorting places it.
        _selectedTimeEvents.Clear();
        var timeEvent = new ScheduleTimeEvent();
        _timeEventList.Add(timeEvent);
        _selectedTimeEvents.Add(timeEvent);
        RecreateList();
        OnAfterNodeEdited();
    }

    private void buttonDelete_Click(object? sender, EventArgs e)
    {
        // Does nothing, and raises no edit events, when nothing is selected.
        if (_selectedTimeEvents.Count == 0) return;
        OnBeforeNodeEdited();
        foreach (var timeEvent in _selectedTimeEvents.ToList())
        {
            _timeEventList.Remove(timeEvent);
        }
        _selectedTimeEvents.Clear();
        RecreateList();
        OnAfterNodeEdited();
    }
    
    private void toolStripButtonSort_Click(object sender, EventArgs e)
    {
        // Rebuilding re-sorts by next execution, and the selection is kept because it holds
        // events, not rows.
        RecreateList();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            panel1 = new Panel();
            labelRepeat = new Label();
            labelTask = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            labelEventType = new Label();
            labelTime = new Label();
            labelParameters = new Label();
            toolStrip1 = new ToolStrip();
            toolStripButtonAdd = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonEdit = new UICommon.Editors.ToolStripButtonSvg();
            toolStripButtonDelete = new UICommon.Editors.ToolStripButtonSvg();
            tableLayoutPanel1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.AutoScroll = true;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 54);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(864, 346);
            panel1.TabIndex = 7;
            // 
            // labelRepeat
            // 
            labelRepeat.Dock = DockStyle.Fill;
            labelRepeat.ForeColor = Color.Black;
            labelRepeat.Location = new Point(450, 1);
            labelRepeat.Margin = new Padding(4, 0, 4, 0);
            labelRepeat.Name = "labelRepeat";
            labelRepeat.Size = new Size(132, 27);
            labelRepeat.TabIndex = 12;
            labelRepeat.Text = "label3";
            labelRepeat.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelTask
            // 
            labelTask.Dock = DockStyle.Fill;
            labelTask.ForeColor = Color.Black;
            labelTask.Location = new Point(309, 1);
            labelTask.Margin = new Padding(4, 0, 4, 0);
            labelTask.Name = "labelTask";
            labelTask.Size = new Size(132, 27);
            labelTask.TabIndex = 11;
            labelTask.Text = "label2";
            labelTask.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            tableLayoutPanel1.ColumnCount = 6;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 31F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(labelEventType, 1, 0);
            tableLayoutPanel1.Controls.Add(labelTime, 2, 0);
            tableLayoutPanel1.Controls.Add(labelTask, 3, 0);
            tableLayoutPanel1.Controls.Add(labelParameters, 5, 0);
            tableLayoutPanel1.Controls.Add(labelRepeat, 4, 0);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 25);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(864, 29);
            tableLayoutPanel1.TabIndex = 14;
            // 
            // labelEventType
            // 
            labelEventType.Dock = DockStyle.Fill;
            labelEventType.ForeColor = Color.Black;
            labelEventType.Location = new Point(37, 1);
            labelEventType.Margin = new Padding(4, 0, 4, 0);
            labelEventType.Name = "labelEventType";
            labelEventType.Size = new Size(132, 27);
            labelEventType.TabIndex = 14;
            labelEventType.Text = "label5";
            labelEventType.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelTime
            // 
            labelTime.Dock = DockStyle.Fill;
            labelTime.ForeColor = Color.Black;
            labelTime.Location = new Point(178, 1);
            labelTime.Margin = new Padding(4, 0, 4, 0);
            labelTime.Name = "labelTime";
            labelTime.Size = new Size(122, 27);
            labelTime.TabIndex = 10;
            labelTime.Text = "label1";
            labelTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelParameters
            // 
            labelParameters.Dock = DockStyle.Fill;
            labelParameters.ForeColor = Color.Black;
            labelParameters.Location = new Point(591, 1);
            labelParameters.Margin = new Padding(4, 0, 4, 0);
            labelParameters.Name = "labelParameters";
            labelParameters.Size = new Size(268, 27);
            labelParameters.TabIndex = 13;
            labelParameters.Text = "label4";
            labelParameters.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] {toolStripButtonAdd, toolStripButtonEdit, toolStripButtonDelete});
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(864, 25);
            toolStrip1.TabIndex = 15;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.ImageSvg = "Add";
            toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
            toolStripButtonAdd.Name = "toolStripButtonAdd";
            toolStripButtonAdd.Size = new Size(49, 22);
            toolStripButtonAdd.Text = "Add";
            toolStripButtonAdd.Click += buttonAdd_Click;
            // 
            // toolStripButtonEdit
            // 
            toolStripButtonEdit.ImageSvg = "Sort";
            toolStripButtonEdit.ImageTransparentColor = Color.Magenta;
            toolStripButtonEdit.Name = "toolStripButtonEdit";
            toolStripButtonEdit.Size = new Size(48, 22);
            toolStripButtonEdit.Text = "Sort";
            toolStripButtonEdit.Click += toolStripButtonSort_Click;
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.ImageSvg = "Delete";
            toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
            toolStripButtonDelete.Name = "toolStripButtonDelete";
            toolStripButtonDelete.Size = new Size(60, 22);
            toolStripButtonDelete.Text = "Delete";
            toolStripButtonDelete.Click += buttonDelete_Click;
            // 
            // ScheduleTimeEventsControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(panel1);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(toolStrip1);
            Margin = new Padding(4, 3, 4, 3);
            Size = new Size(864, 400);
            tableLayoutPanel1.ResumeLayout(false);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private IContainer? components;
        private Panel panel1;
        private Label labelRepeat;
        private Label labelTask;
        private TableLayoutPanel tableLayoutPanel1;
        private ToolStrip toolStrip1;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonAdd;
        /// <summary>
        /// Shown as Sort and wired to toolStripButtonSort_Click.
        /// </summary>
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonEdit;
        private UICommon.Editors.ToolStripButtonSvg toolStripButtonDelete;
        private Label labelEventType;
        private Label labelTime;
        private Label labelParameters;
    }
