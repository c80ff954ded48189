/*
 * A single test with its own server that builds a Boolean Lamp, a Schedule and a second schedule
 * Early, whose dawn event is put in place before the configurator connects. It makes a set-value
 * command in the schedule's command editor, then adds a 7:30 time in the time events panel. It
 * checks on the server that there is one command and one time, and that the time is tied to the
 * Lamp command. It runs the command through the panel and sees Lamp become true. Last, it switches
 * Early's dawn event to a plain Time and checks that the event's stored 7:37 is kept.
 */
using System;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors;
using RenriLia.Tasks.Common.Schedule;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>008's schedule editor (ScheduleBothEditors: its commands and time events) opened from the grid against a started server.</summary>
    public class ScheduleEditorTests
    {
        [Fact]
        public void Schedule_CommandAndTimeMadeInTheEditor_ReachTheServerAndRunThere()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost tasks = server.Root.GetNode("Tasks");
                NodeHost lamp = tasks.AddSubnode("Lamp", new RenriLia.Tasks.Variable.Boolean());
                NodeHost schedule = tasks.AddSubnode("Schedule", new RenriLia.Tasks.Schedule());
                // A dawn time 90 minutes late whose Time was worked out on an earlier day.
                NodeHost early = tasks.AddSubnode("Early", new RenriLia.Tasks.Schedule());
                ((ScheduleParameters)early.GetSetting("Settings")).ScheduleTimeEvents.Add(new ScheduleTimeEvent { ScheduleEventType = ScheduleEventType.Dawn, Time = new TimeOnly(7, 37), OffsetMinutes = 90 });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // A command: Lamp's Value = true.
                MakeInEditor<ScheduleCommandEditor, ScheduleSetFixedValueForm>(ui, panel, schedule.Path, "Settings", "setFixedValueToolStripMenuItemSvg_Click", form =>
                {
                    PickValue(form, lamp.Path, "Value");
                    Field<GenericValueEditor>(form, "gvEditor").Value = true;
                });

                // A time, 7:30, for the command.
                ShowPanels(ui, panel, schedule.Path);
                ui.WaitUntil(() => OpenPanel<ScheduleTimeEventsControl>() != null, "the schedule editor");
                // Click finds the time events panel at call time and runs its private
                // buttonAdd_Click.
                Click(ui, OpenPanel<ScheduleTimeEventsControl>, "buttonAdd_Click");
                ui.WaitUntil(() => OpenPanel<ScheduleTimeControl>() != null, "the new time");
                ui.Invoke(() =>
                {
                    // Only the boxes are set, and nothing is pressed to save; the wait below polls
                    // the server for the 7:30 entry.
                    Field<NumericUpDown>(OpenPanel<ScheduleTimeControl>(), "numericUpDownHour").Value = 7;
                    Field<NumericUpDown>(OpenPanel<ScheduleTimeControl>(), "numericUpDownMinute").Value = 30;
                });

                ui.WaitUntil(() => ((ScheduleParameters)schedule.GetSetting("Settings")).ScheduleTimeEvents.Exists(t => t.Time == new TimeOnly(7, 30)), "the time on the server");
                ScheduleParameters settings = (ScheduleParameters)schedule.GetSetting("Settings");
                // Single also fails if the editor made more than one command or time.
                Assert.Equal("Lamp", Assert.Single(settings.ScheduleCommands).DisplayName);
                Assert.Equal("Lamp", Assert.Single(settings.ScheduleTimeEvents).TaskName);

                // The schedule runs the time's command on the server.
                ui.Invoke(() => panel.CallFunction(schedule.Path, "ExecuteLastCommand"));
                Assert.Equal(true, lamp.GetValue("Value"));

                // The dawn time made a Time keeps its own 7:37, not the minute of the dawn shown in its boxes.
                ShowPanels(ui, panel, early.Path);
                // OpenPanel returns the first ScheduleTimeControl found, which may still be the
                // other schedule's row, so the wait checks the row's private event for Dawn.
                ui.WaitUntil(() => OpenPanel<ScheduleTimeControl>() is { } row && Field<ScheduleTimeEvent>(row, "_scheduleTimeEvent").ScheduleEventType == ScheduleEventType.Dawn, "the dawn time");
                ui.Invoke(() => Field<ComboBox>(OpenPanel<ScheduleTimeControl>(), "comboBoxScheduleEventType").SelectedItem = "Time");
                // The pattern needs the first event to be of type Time now and to keep 7:37, not
                // the dawn minute shown in the boxes.
                ui.WaitUntil(() => ((ScheduleParameters)early.GetSetting("Settings")).ScheduleTimeEvents[0] is { ScheduleEventType: ScheduleEventType.Time } t && t.Time == new TimeOnly(7, 37), "7:37 on the server");
            }
        }
    }
}
