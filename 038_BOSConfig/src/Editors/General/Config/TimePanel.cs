/*
 * Builds three rows, each a field with its own Set button, and fills them from the Time node's
 * functions in LoadPanel. LoadPanel must run before any button is clicked, because every action
 * calls through mTime. Each button sends only its own row's value, so editing a field changes
 * nothing until its Set button is pressed.
 */
using BOSCommon.Config;
using BOSCommon.Node.Common;
using TimeZone = DorroFen.Helpers.TimeZone;

namespace BOSConfig.Editors.General.Config
{
    /// <summary>
    /// The Time node's panel: the server machine's time zone, its synchronisation with a time server and its date
    /// and time, read and set through the node's functions (GetCurrentTimeZone/SetCurrentTimeZone, GetNTPSetting,
    /// GetTimeServer/SetTimeServer, SetNTP, GetCurrentDateTime/SetDateTime). Each Set changes the machine at once.
    /// </summary>
    public class TimePanel : UserControl, IConfigPanel
    {
        /// <summary>
        /// The items are the TimeZone objects returned by GetSupportedTimeZones, shown by
        /// DisplayString and matched by TimeZoneID.
        /// </summary>
        private readonly ComboBox mTimeZone = new ComboBox { Name = "comboTimeZone", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = nameof(TimeZone.DisplayString), Width = 320 };
        private readonly CheckBox mNtp = new CheckBox { Name = "checkNTP", Text = "Synchronize with time server", AutoSize = true };
        private readonly TextBox mTimeServer = new TextBox { Name = "textTimeServer", Width = 320 };
        private readonly DateTimePicker mDateTime = new DateTimePicker { Name = "dateTimePicker", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", Width = 320 };
        private NodeHost mTime;

        public TimePanel()
        {
            var fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 3, Padding = new Padding(8) };
            AddRow(fields, new Label { Text = "Time Zone", AutoSize = true, Anchor = AnchorStyles.Left }, mTimeZone, "buttonSetTimeZone", SetTimeZone);
            AddRow(fields, mNtp, mTimeServer, "buttonSetTimeServer", SetTimeServer);
            // The date row calls the node directly and ignores the result, unlike the other two
            // rows, which report a refusal.
            AddRow(fields, new Label { Text = "Date and Time", AutoSize = true, Anchor = AnchorStyles.Left }, mDateTime, "buttonSetDateTime", () => mTime.CallFunction("SetDateTime", mDateTime.Value));
            Controls.Add(fields);
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mTime = selectedObject;
            // The casts expect these exact result types; any other type throws
            // InvalidCastException.
            var zones = (TimeZone[])mTime.CallFunction("GetSupportedTimeZones");
            var current = (string)mTime.CallFunction("GetCurrentTimeZone");
            mTimeZone.DataSource = zones;
            // If the current zone is not in the list, nothing is selected, and SetTimeZone then
            // does nothing.
            mTimeZone.SelectedItem = zones.FirstOrDefault(z => z.TimeZoneID == current);
            mNtp.Checked = (bool)mTime.CallFunction("GetNTPSetting");
            mTimeServer.Text = (string)mTime.CallFunction("GetTimeServer");
            mDateTime.Value = (DateTime)mTime.CallFunction("GetCurrentDateTime");
        }

        private void SetTimeZone()
        {
            if (mTimeZone.SelectedItem is TimeZone zone && !(bool)mTime.CallFunction("SetCurrentTimeZone", zone.TimeZoneID))
            {
                MessageBox.Show(this, "The server refused the time zone " + zone.TimeZoneID + ".", "Time");
            }
        }

        private void SetTimeServer()
        {
            // The time server is set first; if it is refused, the NTP check box is not sent
            // either.
            if (!(bool)mTime.CallFunction("SetTimeServer", mTimeServer.Text))
            {
                MessageBox.Show(this, "The server refused the time server " + mTimeServer.Text + ".", "Time");
                return;
            }

            mTime.CallFunction("SetNTP", mNtp.Checked);
        }

        private static void AddRow(TableLayoutPanel fields, Control label, Control field, string name, Action set)
        {
            var button = new Button { Name = name, Text = "Set" };
            button.Click += (s, e) => set();
            // RowCount is the next free row and is incremented after the third control is added,
            // so rows go to 0, 1 and 2 in the order AddRow is called.
            fields.Controls.Add(label, 0, fields.RowCount);
            fields.Controls.Add(field, 1, fields.RowCount);
            fields.Controls.Add(button, 2, fields.RowCount++);
        }
    }
}
