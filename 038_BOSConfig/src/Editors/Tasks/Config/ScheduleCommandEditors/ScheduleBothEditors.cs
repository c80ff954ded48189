/*
 * Puts a command editor and a time-event list in one docked, scrollable panel for a single
 * schedule setting. LoadControl casts the setting value to ScheduleParameters and hands the same
 * value to both child editors. It then subscribes to the command editor's DataChanged, so each
 * command edit refreshes the time-event list from the shared settings.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Tasks.Common.Schedule;
using BOSConfig.Editors.Common.Config.Interfaces;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors {

    /// <summary>
    /// Shows commands above time events. Both children share the same ScheduleParameters value.
    /// </summary>
    public class ScheduleBothEditors : ConfigControlBase {
        private ScheduleParameters mSettings;
        private System.ComponentModel.IContainer components;
        private Label labelScheduleCommands;
        private ScheduleTimeEventsControl scheduleTimeEventsControl;
        private ToolTip toolTip1;
        private Panel panelClientSettings;
        private Label labelShceduleTimeEvents;
        private ScheduleCommandEditor scheduleCommandEditor1;

        public ScheduleBothEditors() {
            InitializeComponent();
        }

        /// <summary>
        /// Reports true regardless of state.
        /// </summary>
        public override bool Docked {
            get {
                return true;
            }
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value) {
            base.LoadControl(configuration, selectedObject, value);
            // A value whose Value is not a ScheduleParameters throws InvalidCastException here.
            mSettings = (ScheduleParameters)value.Value;
            scheduleCommandEditor1.LoadControl(configuration, selectedObject, value);
            scheduleTimeEventsControl.LoadControl(configuration, selectedObject, value);
            // Subscribes only after both children are loaded. Each further LoadControl call adds
            // one more subscription, so the refresh then runs once per call.
            scheduleCommandEditor1.DataChanged += scheduleCommandEditor1_DataChanged;
        }

        private void scheduleCommandEditor1_DataChanged() {
            // Reads both lists from the shared settings, so the time events are redrawn against
            // the commands as they stand after the edit.
            scheduleTimeEventsControl.ShowList(mSettings.ScheduleTimeEvents,mSettings.ScheduleCommands);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            labelScheduleCommands = new Label();
            toolTip1 = new ToolTip(components);
            scheduleTimeEventsControl = new ScheduleTimeEventsControl();
            panelClientSettings = new Panel();
            labelShceduleTimeEvents = new Label();
            scheduleCommandEditor1 = new ScheduleCommandEditor();
            panelClientSettings.SuspendLayout();
            SuspendLayout();
            // 
            // labelScheduleCommands
            // 
            labelScheduleCommands.AutoSize = true;
            labelScheduleCommands.Dock = DockStyle.Top;
            labelScheduleCommands.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            labelScheduleCommands.Location = new Point(0, 0);
            labelScheduleCommands.Margin = new Padding(6, 0, 6, 0);
            labelScheduleCommands.Name = "labelScheduleCommands";
            labelScheduleCommands.Padding = new Padding(0, 10, 0, 5);
            labelScheduleCommands.Size = new Size(71, 28);
            labelScheduleCommands.TabIndex = 99;
            labelScheduleCommands.Text = "Commands:";
            // 
            // scheduleTimeEventsControl
            // 
            scheduleTimeEventsControl.AutoSize = true;
            scheduleTimeEventsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            scheduleTimeEventsControl.BackColor = Color.White;
            scheduleTimeEventsControl.Dock = DockStyle.Top;
            scheduleTimeEventsControl.Location = new Point(0, 206);
            scheduleTimeEventsControl.Margin = new Padding(7, 5, 7, 5);
            scheduleTimeEventsControl.MinimumSize = new Size(140, 400);
            scheduleTimeEventsControl.Name = "scheduleTimeEventsControl";
            scheduleTimeEventsControl.Size = new Size(400, 400);
            scheduleTimeEventsControl.TabIndex = 101;
            toolTip1.SetToolTip(scheduleTimeEventsControl, "This setting is set on client.");
            // 
            // panelClientSettings
            // 
            panelClientSettings.BackColor = Color.White;
            panelClientSettings.Controls.Add(scheduleTimeEventsControl);
            panelClientSettings.Controls.Add(labelShceduleTimeEvents);
            panelClientSettings.Controls.Add(scheduleCommandEditor1);
            panelClientSettings.Controls.Add(labelScheduleCommands);
            panelClientSettings.Dock = DockStyle.Fill;
            panelClientSettings.Location = new Point(0, 0);
            panelClientSettings.Margin = new Padding(6, 5, 6, 5);
            panelClientSettings.Name = "panelClientSettings";
            panelClientSettings.Size = new Size(400, 614);
            panelClientSettings.TabIndex = 107;
            // 
            // labelShceduleTimeEvents
            // 
            labelShceduleTimeEvents.AutoSize = true;
            labelShceduleTimeEvents.Dock = DockStyle.Top;
            labelShceduleTimeEvents.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            labelShceduleTimeEvents.Location = new Point(0, 178);
            labelShceduleTimeEvents.Margin = new Padding(6, 0, 6, 0);
            labelShceduleTimeEvents.Name = "labelShceduleTimeEvents";
            labelShceduleTimeEvents.Padding = new Padding(0, 10, 0, 5);
            labelShceduleTimeEvents.Size = new Size(81, 28);
            labelShceduleTimeEvents.TabIndex = 107;
            labelShceduleTimeEvents.Text = "Time Events:";
            // 
            // scheduleCommandEditor1
            // 
            scheduleCommandEditor1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            scheduleCommandEditor1.BackColor = Color.White;
            scheduleCommandEditor1.Dock = DockStyle.Top;
            scheduleCommandEditor1.ClipboardIdentifier = "CMScheduleCommands";
            scheduleCommandEditor1.Location = new Point(0, 28);
            scheduleCommandEditor1.Margin = new Padding(7, 5, 7, 5);
            scheduleCommandEditor1.Name = "scheduleCommandEditor1";
            scheduleCommandEditor1.Size = new Size(400, 150);
            scheduleCommandEditor1.TabIndex = 108;
            // 
            // ScheduleBothEditors
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(panelClientSettings);
            Margin = new Padding(6, 5, 6, 5);
            MinimumSize = new Size(400, 606);
            Size = new Size(400, 614);
            panelClientSettings.ResumeLayout(false);
            panelClientSettings.PerformLayout();
            ResumeLayout(false);
        }
    }
}
