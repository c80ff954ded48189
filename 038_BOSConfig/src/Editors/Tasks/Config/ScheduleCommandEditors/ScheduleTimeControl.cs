/*
 * Edits one ScheduleTimeEvent in a single row of controls: the event type (a fixed time or a named
 * type with a minute offset), the repeat mode (daily, weekly with day toggles, or custom with a
 * date, repeat unit and count), the target command chosen by display name, and an optional value
 * for CustomValue commands. The constructor loads the event into the controls and then attaches
 * most change handlers. Every handler writes straight into the shared event object and raises
 * DataChanged with it. A mouse-down on a non-input area raises Selected instead. CompareTo defers
 * ordering to the event itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.References;
using UICommon.Controls;
using RenriLia.Tasks.Common.Schedule;
using BOSConfig.Editors.Common.Config.Controls;

namespace BOSConfig.Editors.Tasks.Config.ScheduleCommandEditors
{
	public class ScheduleTimeControl : UserControl, IComparable<ScheduleTimeControl>
	{
		/// <summary>
		/// The single event object edited in place; every handler mutates it and then passes this
		/// same instance to DataChanged.
		/// </summary>
		private ScheduleTimeEvent _scheduleTimeEvent;
		/// <summary>
		/// Source of the task-name list; ShowGVEditor and gvEditor_ValueChanged find the selected
		/// command by comparing DisplayName with the event's TaskName.
		/// </summary>
		private List<ScheduleCommandBase> _scheduleCommands;

		/// <summary>
		/// Set only when the constructor loads a Custom event; the Load handler then runs
		/// SetupComboBoxEveryN once and clears it.
		/// </summary>
		private bool _needsSetupComboBoxEveryN;

		private IContainer components;
		private CheckBox checkBoxEnabled;
		private Panel panel2;
		private GenericValueEditor gvEditor;
		private ComboBox comboBoxTaskName;
		private Panel panel1;
		private Panel panelDate;
		private DateTimePicker dateTimePickerDate;
		private Label labelDate;
		private ComboBox comboBoxRepeatType;
		private ComboBox comboBoxScheduleEventType;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panelTime;
		private NumericUpDown numericUpDownMinute;
		private NumericUpDown numericUpDownHour;
		private Label labelOffset;
		private NumericUpDown numericUpDownOffsetMinute;
		private Label labelMinute;
		private Label labelHour;
		private Label labelOffsetMinute;
		private Label labelRepeatEvery;
		private ComboBox comboBoxEveryN;
		private Panel panelWeek;
		private CheckBox checkBoxSun;
		private CheckBox checkBoxSat;
		private CheckBox checkBoxFri;
		private CheckBox checkBoxThu;
		private CheckBox checkBoxWed;
		private CheckBox checkBoxTue;
		private CheckBox checkBoxMon;
		private NumericUpDown numericUpDownN;

		/// <summary>
		/// sunTimes is used only once, to compute the hour and minute shown when the control opens.
		/// </summary>
		public ScheduleTimeControl(ScheduleTimeEvent sc, List<ScheduleCommandBase> scheduleCommands, SunTimeCache sunTimes)
		{
			DoubleBuffered = true;

			SuspendLayout();
			_scheduleTimeEvent = sc;
			_scheduleCommands = scheduleCommands;

			// RegisterSelectionHandlers must follow InitializeComponent, because it only hooks
			// child controls that already exist when it runs.
			InitializeComponent();
			RegisterSelectionHandlers(this);

			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);

			numericUpDownMinute.Visible = true;
			numericUpDownHour.Visible = true;

			//comboBoxRepeatType
			comboBoxRepeatType.Items.AddRange(["Daily", "Weekly", "Custom"]);
			// The event-type items are the enum member names, so the string comparisons in
			// comboBoxScheduleEventType_SelectedIndexChanged depend on those names staying "Time",
			// "Dawn", "Day", "Dusk" and "Night".
			string[] names = Enum.GetNames(typeof(ScheduleEventType));
			comboBoxScheduleEventType.Items.AddRange(names.ToArray());

			// comboBoxEveryN is filled here only for Custom events; for other repeat types it
			// stays empty until the user first picks Custom.
			switch (sc.RepeatType)
			{
				case RepeatType.Custom:
					panelDate.Visible = true;
					panelWeek.Visible = false;
					comboBoxRepeatType.SelectedItem = "Custom";

					string[] everyN = Enum.GetNames(typeof(DateRepeatType));
					comboBoxEveryN.Items.AddRange(everyN);
					comboBoxEveryN.SelectedItem = sc.DateRepeatType.ToString();
					// For "Never" the count keeps its designer value of 1. Otherwise EveryN must
					// lie within the designer range of 1 to 1000, or the Value assignment throws.
					if (sc.DateRepeatType.ToString() != "Never")
					{
						numericUpDownN.Value = _scheduleTimeEvent.EveryN;
					}

					_needsSetupComboBoxEveryN = true;
					break;
				case RepeatType.Daily:
					panelDate.Visible = false;
					panelWeek.Visible = false;
					comboBoxRepeatType.SelectedItem = "Daily";

					break;
				case RepeatType.Weekly:
					panelDate.Visible = false;
					panelWeek.Visible = true;
					comboBoxRepeatType.SelectedItem = "Weekly";

					break;
			}

			// A Time event has its offset forced to 0 in both the control and the event. Any other
			// type loads its stored offset, which must lie within -1440 to 1440. Setting the
			// offset fires numericUpDownOffsetMinute_ValueChanged, which is hooked in
			// InitializeComponent and refreshes hour and minute from the event.
			switch (sc.ScheduleEventType)
			{
				case ScheduleEventType.Time:
					comboBoxScheduleEventType.SelectedItem = "Time";
					numericUpDownOffsetMinute.Value = 0;
					_scheduleTimeEvent.OffsetMinutes = 0;

					ToggleOffsetGroup(false);
					break;
				case ScheduleEventType.Dawn:
					comboBoxScheduleEventType.SelectedItem = "Dawn";
					numericUpDownOffsetMinute.Value = (decimal)_scheduleTimeEvent.OffsetMinutes;
					ToggleOffsetGroup(true);
					break;
				case ScheduleEventType.Day:
					comboBoxScheduleEventType.SelectedItem = "Day";
					numericUpDownOffsetMinute.Value = (decimal)_scheduleTimeEvent.OffsetMinutes;
					ToggleOffsetGroup(true);
					break;
				case ScheduleEventType.Dusk:
					comboBoxScheduleEventType.SelectedItem = "Dusk";
					numericUpDownOffsetMinute.Value = (decimal)_scheduleTimeEvent.OffsetMinutes;
					ToggleOffsetGroup(true);
					break;
				case ScheduleEventType.Night:
					comboBoxScheduleEventType.SelectedItem = "Night";
					numericUpDownOffsetMinute.Value = (decimal)_scheduleTimeEvent.OffsetMinutes;
					ToggleOffsetGroup(true);
					break;
			}

			// comboBoxTaskName has Sorted set, so index 0 is the alphabetically first display
			// name, not the first command in the list.
			string[] taskNames = scheduleCommands.Select(x => x.DisplayName).ToArray();
			comboBoxTaskName.Items.AddRange(taskNames.ToArray());
			// If the stored name matches no command and the list is not empty, it is replaced with
			// the first sorted name. If the list is empty, the stored name is kept unchanged.
			if (_scheduleTimeEvent.TaskName != null)
			{
				if (!scheduleCommands.Any(x => x.DisplayName == _scheduleTimeEvent.TaskName) && comboBoxTaskName.Items.Count > 0)
				{
					comboBoxTaskName.SelectedIndex = 0;
					_scheduleTimeEvent.TaskName = comboBoxTaskName.Text;
				}
				comboBoxTaskName.Text = _scheduleTimeEvent.TaskName;
			}
			else if (comboBoxTaskName.Items.Count > 0)
			{
				comboBoxTaskName.SelectedIndex = 0;
				_scheduleTimeEvent.TaskName = comboBoxTaskName.Text;
			}
			// Must run after TaskName is final, since it looks up the command by that name.
			ShowGVEditor();

			checkBoxMon.Checked = _scheduleTimeEvent.Monday;
			checkBoxTue.Checked = _scheduleTimeEvent.Tuesday;
			checkBoxWed.Checked = _scheduleTimeEvent.Wednesday;
			checkBoxThu.Checked = _scheduleTimeEvent.Thursday;
			checkBoxFri.Checked = _scheduleTimeEvent.Friday;
			checkBoxSat.Checked = _scheduleTimeEvent.Saturday;
			checkBoxSun.Checked = _scheduleTimeEvent.Sunday;

			// The hour and minute shown come from sunTimes for this event, not directly from its
			// Time property, so types other than Time display a computed clock time.
			TimeOnly timeOnlySunrise = sunTimes.GetHoursMinutes(_scheduleTimeEvent);
			numericUpDownHour.Value = timeOnlySunrise.Hour;
			numericUpDownMinute.Value = timeOnlySunrise.Minute;

			dateTimePickerDate.Value = new DateTime(_scheduleTimeEvent.Date.Year, _scheduleTimeEvent.Date.Month, _scheduleTimeEvent.Date.Day);

			// These handlers are attached only after every value is loaded, so loading does not
			// run them. The day checkboxes, offset, count and repeat-unit handlers are hooked in
			// InitializeComponent and do run during loading, before any DataChanged subscriber can
			// exist.
			comboBoxRepeatType.SelectedIndexChanged += new System.EventHandler(this.comboBoxRepeatType_SelectedIndexChanged);
			comboBoxScheduleEventType.SelectedIndexChanged += new System.EventHandler(this.comboBoxScheduleEventType_SelectedIndexChanged);
			dateTimePickerDate.ValueChanged += new System.EventHandler(this.dateTimePickerDate_ValueChanged);
			numericUpDownHour.ValueChanged += new System.EventHandler(this.numericUpDownHourMinute_ValueChanged);
			numericUpDownMinute.ValueChanged += new System.EventHandler(this.numericUpDownHourMinute_ValueChanged);
			numericUpDownOffsetMinute.ValueChanged += new System.EventHandler(this.numericUpDownOffsetMinute_ValueChanged);
			comboBoxTaskName.SelectedIndexChanged += new System.EventHandler(this.comboBoxTaskName_SelectedIndexChanged);
			gvEditor.ValueChanged += new System.EventHandler(this.gvEditor_ValueChanged);
			checkBoxEnabled.Checked = _scheduleTimeEvent.Enabled;
			checkBoxEnabled.CheckedChanged += new System.EventHandler(this.checkBoxEnabled_CheckedChanged);

			comboBoxTaskName.MouseWheel += SuppressMouseWheel;
			comboBoxRepeatType.MouseWheel += SuppressMouseWheel;
			comboBoxScheduleEventType.MouseWheel += SuppressMouseWheel;
			comboBoxEveryN.MouseWheel += SuppressMouseWheel;
			numericUpDownHour.MouseWheel += SuppressMouseWheel;
			numericUpDownMinute.MouseWheel += SuppressMouseWheel;
			numericUpDownOffsetMinute.MouseWheel += SuppressMouseWheel;
			numericUpDownN.MouseWheel += SuppressMouseWheel;

			// Runs SetupComboBoxEveryN once per control, and only when the constructor loaded a
			// Custom event.
			Load += (s, e) => {
				if (!_needsSetupComboBoxEveryN)
					return;

				SetupComboBoxEveryN();
				_needsSetupComboBoxEveryN = false;
			};

			ResumeLayout();
		}

		public delegate void DataChangedDelegate(ScheduleTimeEvent scheduleTimeEvent);
		/// <summary>
		/// Raised after each edit with the same edited instance, never a copy.
		/// </summary>
		public event DataChangedDelegate DataChanged;

		/// <summary>
		/// Raised when the user presses the mouse on this control or a non-input child; see
		/// IsInputControl.
		/// </summary>
		public event Action<ScheduleTimeEvent> Selected;

		private void checkBoxEnabled_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Enabled = checkBoxEnabled.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// Writes the editor's value only for a matching CustomValue command with a known
		/// PropertyType. EditedType is reassigned before Value is read. If several commands share
		/// the name, the write and the DataChanged call repeat once for each of them.
		/// </summary>
		private void gvEditor_ValueChanged(object sender, EventArgs e)
		{
			foreach (ScheduleCommandBase scheduleCommandBase in _scheduleCommands)
			{
				if (scheduleCommandBase.DisplayName == _scheduleTimeEvent.TaskName && scheduleCommandBase is CustomValue)
				{
					gvEditor.Visible = true;
					ValueReference valueReference = ((CustomValue)scheduleCommandBase).Reference;
					if (valueReference.PropertyType != null)
					{
						gvEditor.EditedType = valueReference.PropertyType;
						_scheduleTimeEvent.Value = gvEditor.Value;
						DataChanged?.Invoke(_scheduleTimeEvent);
					}
				}
			}
		}

		/// <summary>
		/// Only a Time event stores hour and minute; for other types these fields are disabled by
		/// ToggleOffsetGroup and only display a value.
		/// </summary>
		private void numericUpDownHourMinute_ValueChanged(object sender, EventArgs e)
		{
			if (_scheduleTimeEvent.ScheduleEventType == ScheduleEventType.Time)
			{
				_scheduleTimeEvent.Time = new TimeOnly((int)numericUpDownHour.Value, (int)numericUpDownMinute.Value);
				DataChanged?.Invoke(_scheduleTimeEvent);
			}
		}

		/// <summary>
		/// After storing the offset, Time is read back from the event so the display follows
		/// whatever it now yields. The two Value assignments fire
		/// numericUpDownHourMinute_ValueChanged, which writes Time back only for Time events.
		/// </summary>
		private void numericUpDownOffsetMinute_ValueChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.OffsetMinutes = (int)numericUpDownOffsetMinute.Value;
			TimeOnly time = _scheduleTimeEvent.Time;
			numericUpDownHour.Value = time.Hour;
			numericUpDownMinute.Value = time.Minute;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		private void comboBoxTaskName_SelectedIndexChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.TaskName = comboBoxTaskName.Text;
			ShowGVEditor();
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// true shows the offset group and locks manual hour and minute entry; false does the
		/// reverse.
		/// </summary>
		private void ToggleOffsetGroup(bool visible)
		{
			labelOffset.Visible = visible;
			numericUpDownOffsetMinute.Visible = visible;
			labelOffsetMinute.Visible = visible;

			numericUpDownMinute.Enabled = !visible;
			numericUpDownHour.Enabled = !visible;
		}

		/// <summary>
		/// Hides the value editor, then shows it only for a CustomValue command whose name matches.
		/// A stored value survives only if its type equals the property type, with Nullable
		/// unwrapped. For example, with PropertyType int? a stored boxed int 5 is kept, while a
		/// stored string "5" is replaced by the reference's Value. With a null PropertyType the
		/// stored value is still pushed to the editor, but EditedType is not set.
		/// </summary>
		private void ShowGVEditor()
		{
			gvEditor.Visible = false;
			foreach (ScheduleCommandBase scheduleCommandBase in _scheduleCommands)
			{
				if (scheduleCommandBase.DisplayName == _scheduleTimeEvent.TaskName && scheduleCommandBase is CustomValue)
				{
					gvEditor.Visible = true;
					ValueReference valueReference = ((CustomValue)scheduleCommandBase).Reference;
					if (valueReference.PropertyType != null)
					{
						gvEditor.EditedType = valueReference.PropertyType;

						Type underlyingType = Nullable.GetUnderlyingType(valueReference.PropertyType) ?? valueReference.PropertyType;
						if (_scheduleTimeEvent.Value == null || underlyingType != _scheduleTimeEvent.Value.GetType())
						{
							_scheduleTimeEvent.Value = valueReference.Value;
						}
					}
					gvEditor.Value = _scheduleTimeEvent.Value;
				}
			}
		}

		/// <summary>
		/// Keeps only year, month and day; any time part of the picker is dropped.
		/// </summary>
		private void dateTimePickerDate_ValueChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Date = new DateOnly(dateTimePickerDate.Value.Year, dateTimePickerDate.Value.Month, dateTimePickerDate.Value.Day);
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// Any exception, such as one from a null SelectedItem, only shows a warning. Changes made
		/// before the failure stay in place.
		/// </summary>
		private void comboBoxRepeatType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (comboBoxRepeatType.SelectedItem.ToString() == "Daily")
				{
					_scheduleTimeEvent.RepeatType = RepeatType.Daily;
					panelDate.Visible = false;
					panelWeek.Visible = false;
				}
				else if (comboBoxRepeatType.SelectedItem.ToString() == "Weekly")
				{
					_scheduleTimeEvent.RepeatType = RepeatType.Weekly;
					panelDate.Visible = false;
					panelWeek.Visible = true;
				}
				else if (comboBoxRepeatType.SelectedItem.ToString() == "Custom")
				{
					_scheduleTimeEvent.RepeatType = RepeatType.Custom;
					panelDate.Visible = true;
					panelWeek.Visible = false;

					// Fills the unit list on the first switch to Custom. Assigning SelectedItem
					// does not raise SelectionChangeCommitted, so DateRepeatType and the label
					// layout are not updated here.
					if (comboBoxEveryN.Items.Count == 0)
					{
						string[] everyN = Enum.GetNames(typeof(DateRepeatType));
						comboBoxEveryN.Items.AddRange(everyN);
						if (comboBoxEveryN.SelectedItem == null)
						{
							comboBoxEveryN.SelectedItem = "Never";
						}
					}
				}

				DataChanged?.Invoke(_scheduleTimeEvent);
			}
			catch (System.Exception)
			{
				MessageBox.Show(this, "Error setting date.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// DataChanged is raised before hour and minute are refreshed from Time, so listeners see
		/// the new type first. For Time, the offset group is hidden before the offset is zeroed,
		/// and zeroing fires the offset handler.
		/// </summary>
		private void comboBoxScheduleEventType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (comboBoxScheduleEventType.SelectedItem.ToString() == "Time")
				{
					_scheduleTimeEvent.ScheduleEventType = ScheduleEventType.Time;
					ToggleOffsetGroup(false);
					numericUpDownOffsetMinute.Value = 0;
					_scheduleTimeEvent.OffsetMinutes = 0;
				}
				else if (comboBoxScheduleEventType.SelectedItem.ToString() == "Dawn")
				{
					_scheduleTimeEvent.ScheduleEventType = ScheduleEventType.Dawn;
					ToggleOffsetGroup(true);
				}
				else if (comboBoxScheduleEventType.SelectedItem.ToString() == "Day")
				{
					_scheduleTimeEvent.ScheduleEventType = ScheduleEventType.Day;
					ToggleOffsetGroup(true);
				}
				else if (comboBoxScheduleEventType.SelectedItem.ToString() == "Dusk")
				{
					_scheduleTimeEvent.ScheduleEventType = ScheduleEventType.Dusk;
					ToggleOffsetGroup(true);
				}
				else if (comboBoxScheduleEventType.SelectedItem.ToString() == "Night")
				{
					_scheduleTimeEvent.ScheduleEventType = ScheduleEventType.Night;
					ToggleOffsetGroup(true);
				}

				DataChanged?.Invoke(_scheduleTimeEvent);
				TimeOnly time = _scheduleTimeEvent.Time;
				numericUpDownHour.Value = time.Hour;
				numericUpDownMinute.Value = time.Minute;
			}
			catch (System.Exception)
			{
				MessageBox.Show(this, "Error setting date.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void checkBoxMon_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Monday = checkBoxMon.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		private void checkBoxTue_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Tuesday = checkBoxTue.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);

		}

		private void checkBoxWed_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Wednesday = checkBoxWed.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		private void checkBoxThu_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Thursday = checkBoxThu.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);

		}

		private void checkBoxFri_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Friday = checkBoxFri.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		private void checkBoxSat_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Saturday = checkBoxSat.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		private void checkBoxSun_CheckedChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.Sunday = checkBoxSun.Checked;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// A null other sorts before this control; otherwise the order is the event's own
		/// CompareTo.
		/// </summary>
		public int CompareTo(ScheduleTimeControl other)
		{
			if (other == null)
			{
				return 1;
			}

			return _scheduleTimeEvent.CompareTo(other._scheduleTimeEvent);
		}

		/// <summary>
		/// The layout is updated before parsing. If the name does not parse, DateRepeatType is left
		/// unchanged but DataChanged is still raised.
		/// </summary>
		private void comboBoxEveryN_SelectionChangeCommitted(object sender, EventArgs e)
		{
			SetupComboBoxEveryN();

			if (Enum.TryParse(comboBoxEveryN.SelectedItem.ToString(), out DateRepeatType dateRepeatType))
			{
				_scheduleTimeEvent.DateRepeatType = dateRepeatType;
			}
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// "Never" hides the count and moves the unit box to (137, 17). Any other unit shows the
		/// count and moves it to (178, 17). Both positions override the designer location of (196,
		/// 28).
		/// </summary>
		private void SetupComboBoxEveryN()
		{
			if (comboBoxEveryN.SelectedItem.ToString() == "Never")
			{
				numericUpDownN.Visible = false;
				labelRepeatEvery.Text = "Repeat:";
				comboBoxEveryN.Location = new Point(137, 17);
			}
			else
			{
				numericUpDownN.Visible = true;
				labelRepeatEvery.Text = "Repeat every:";
				comboBoxEveryN.Location = new Point(178, 17);
			}
		}

		private void numericUpDownN_ValueChanged(object sender, EventArgs e)
		{
			_scheduleTimeEvent.EveryN = (int)numericUpDownN.Value;
			DataChanged?.Invoke(_scheduleTimeEvent);
		}

		/// <summary>
		/// Only HandledMouseEventArgs carries a Handled flag; any other argument type passes
		/// through untouched.
		/// </summary>
		private void SuppressMouseWheel(object sender, MouseEventArgs e)
		{
			// This will prevent the control from handling the mouse wheel and changing
			// the value.
			if (e is HandledMouseEventArgs handleMouseWheelArgs)
			{
				handleMouseWheelArgs.Handled = true;
			}
		}

		/// <summary>
		/// Recursively hooks this control and every descendant that exists at call time. Controls
		/// added later are not hooked.
		/// </summary>
		private void RegisterSelectionHandlers(Control parent)
		{
			parent.MouseDown += ChildControl_MouseDown;

			foreach (Control child in parent.Controls)
			{
				RegisterSelectionHandlers(child);
			}
		}

		/// <summary>
		/// A press inside an input control is left to that control. Anywhere else the control
		/// raises Selected and takes focus.
		/// </summary>
		private void ChildControl_MouseDown(object sender, MouseEventArgs e)
		{
			Control control = sender as Control;
			if (control == null)
			{
				return;
			}

			if (IsInputControl(control))
			{
				return;
			}

			Selected?.Invoke(_scheduleTimeEvent);
			this.Focus();
		}

		/// <summary>
		/// Walks up the parent chain, so a press on any nested part of an input control or gvEditor
		/// counts as input. checkBoxEnabled is a CheckBox, so clicking it never selects the row.
		/// </summary>
		private bool IsInputControl(Control control)
		{
			while (control != null)
			{
				if (control is ComboBox || control is NumericUpDown || control is DateTimePicker || control is TextBox || control is CheckBox)
				{
					return true;
				}

				if (control == gvEditor)
				{
					return true;
				}

				control = control.Parent;
			}

			return false;
		}

		/// <summary>
		/// components is disposed only on an explicit dispose, not during finalization.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a one-row, seven-column table. Column 0 holds the enabled box, column 1 the event
		/// type, columns 2 and 3 the time panel (spanned), column 4 the task and value, column 5
		/// the repeat type, and column 6 the date and week panels, which fill the rest. It also
		/// hooks the day, offset, count and unit handlers and sets the ranges: hour 0–23, minute
		/// 0–59, offset -1440 to 1440 and count 1–1000.
		/// </summary>
		private void InitializeComponent()
		{
			checkBoxEnabled = new CheckBox();
			panel2 = new Panel();
			gvEditor = new GenericValueEditor();
			comboBoxTaskName = new ComboBox();
			panel1 = new Panel();
			panelDate = new Panel();
			numericUpDownN = new NumericUpDown();
			comboBoxEveryN = new ComboBox();
			labelRepeatEvery = new Label();
			dateTimePickerDate = new DateTimePicker();
			labelDate = new Label();
			panelWeek = new Panel();
			checkBoxSun = new CheckBox();
			checkBoxSat = new CheckBox();
			checkBoxFri = new CheckBox();
			checkBoxThu = new CheckBox();
			checkBoxWed = new CheckBox();
			checkBoxTue = new CheckBox();
			checkBoxMon = new CheckBox();
			comboBoxRepeatType = new ComboBox();
			comboBoxScheduleEventType = new ComboBox();
			tableLayoutPanel1 = new TableLayoutPanel();
			panelTime = new Panel();
			labelOffsetMinute = new Label();
			labelMinute = new Label();
			labelHour = new Label();
			numericUpDownHour = new NumericUpDown();
			numericUpDownMinute = new NumericUpDown();
			labelOffset = new Label();
			numericUpDownOffsetMinute = new NumericUpDown();
			StringConverter stringConverter1 = new StringConverter();
			panel2.SuspendLayout();
			panel1.SuspendLayout();
			panelDate.SuspendLayout();
			((ISupportInitialize)numericUpDownN).BeginInit();
			panelWeek.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			panelTime.SuspendLayout();
			((ISupportInitialize)numericUpDownHour).BeginInit();
			((ISupportInitialize)numericUpDownMinute).BeginInit();
			((ISupportInitialize)numericUpDownOffsetMinute).BeginInit();
			SuspendLayout();
			// 
			// checkBoxEnabled
			// 
			checkBoxEnabled.CheckAlign = ContentAlignment.TopLeft;
			checkBoxEnabled.Dock = DockStyle.Fill;
			checkBoxEnabled.Font = new Font("Microsoft Sans Serif", 18F);
			checkBoxEnabled.Location = new Point(6, 5);
			checkBoxEnabled.Margin = new Padding(6, 5, 6, 5);
			checkBoxEnabled.Name = "checkBoxEnabled";
			checkBoxEnabled.Size = new Size(32, 87);
			checkBoxEnabled.TabIndex = 6;
			checkBoxEnabled.TextAlign = ContentAlignment.TopLeft;
			checkBoxEnabled.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			panel2.Controls.Add(gvEditor);
			panel2.Controls.Add(comboBoxTaskName);
			panel2.Location = new Point(437, 5);
			panel2.Margin = new Padding(6, 5, 6, 5);
			panel2.Name = "panel2";
			panel2.Size = new Size(188, 73);
			panel2.TabIndex = 5;
			// 
			// gvEditor
			// 
			gvEditor.Converter = stringConverter1;
			gvEditor.Dock = DockStyle.Top;
			gvEditor.Location = new Point(0, 28);
			gvEditor.Margin = new Padding(6, 5, 6, 5);
			gvEditor.Name = "gvEditor";
			gvEditor.Size = new Size(188, 31);
			gvEditor.TabIndex = 11;
			// 
			// comboBoxTaskName
			// 
			comboBoxTaskName.Dock = DockStyle.Top;
			comboBoxTaskName.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxTaskName.Font = new Font("Microsoft Sans Serif", 8.25F);
			comboBoxTaskName.FormattingEnabled = true;
			comboBoxTaskName.Location = new Point(0, 0);
			comboBoxTaskName.Margin = new Padding(6, 5, 6, 5);
			comboBoxTaskName.Name = "comboBoxTaskName";
			comboBoxTaskName.Size = new Size(188, 28);
			comboBoxTaskName.Sorted = true;
			comboBoxTaskName.TabIndex = 3;
			// 
			// panel1
			// 
			panel1.Controls.Add(panelDate);
			panel1.Controls.Add(panelWeek);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(837, 5);
			panel1.Margin = new Padding(6, 5, 6, 5);
			panel1.Name = "panel1";
			panel1.Size = new Size(391, 87);
			panel1.TabIndex = 0;
			// 
			// panelDate
			// 
			panelDate.Controls.Add(numericUpDownN);
			panelDate.Controls.Add(comboBoxEveryN);
			panelDate.Controls.Add(labelRepeatEvery);
			panelDate.Controls.Add(dateTimePickerDate);
			panelDate.Controls.Add(labelDate);
			panelDate.Dock = DockStyle.Fill;
			panelDate.Location = new Point(0, 0);
			panelDate.Margin = new Padding(6, 5, 6, 5);
			panelDate.Name = "panelDate";
			panelDate.Size = new Size(391, 87);
			panelDate.TabIndex = 8;
			// 
			// numericUpDownN
			// 
			numericUpDownN.Location = new Point(196, 28);
			numericUpDownN.Margin = new Padding(4, 5, 4, 5);
			numericUpDownN.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			numericUpDownN.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			numericUpDownN.Name = "numericUpDownN";
			numericUpDownN.Size = new Size(50, 31);
			numericUpDownN.TabIndex = 7;
			numericUpDownN.Value = new decimal(new int[] { 1, 0, 0, 0 });
			numericUpDownN.Visible = false;
			numericUpDownN.ValueChanged += numericUpDownN_ValueChanged;
			// 
			// comboBoxEveryN
			// 
			comboBoxEveryN.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxEveryN.FormattingEnabled = true;
			comboBoxEveryN.Location = new Point(196, 28);
			comboBoxEveryN.Margin = new Padding(4, 5, 4, 5);
			comboBoxEveryN.Name = "comboBoxEveryN";
			comboBoxEveryN.Size = new Size(97, 33);
			comboBoxEveryN.TabIndex = 5;
			comboBoxEveryN.SelectionChangeCommitted += comboBoxEveryN_SelectionChangeCommitted;
			// 
			// labelRepeatEvery
			// 
			labelRepeatEvery.AutoSize = true;
			labelRepeatEvery.Location = new Point(193, 0);
			labelRepeatEvery.Margin = new Padding(6, 0, 6, 0);
			labelRepeatEvery.Name = "labelRepeatEvery";
			labelRepeatEvery.Size = new Size(70, 25);
			labelRepeatEvery.TabIndex = 4;
			labelRepeatEvery.Text = "Repeat:";
			labelRepeatEvery.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			// 
			// dateTimePickerDate
			// 
			dateTimePickerDate.CustomFormat = "hh:mm";
			dateTimePickerDate.Font = new Font("Microsoft Sans Serif", 8.25F);
			dateTimePickerDate.Format = DateTimePickerFormat.Short;
			dateTimePickerDate.Location = new Point(0, 32);
			dateTimePickerDate.Margin = new Padding(6, 5, 6, 5);
			dateTimePickerDate.Name = "dateTimePickerDate";
			dateTimePickerDate.Size = new Size(175, 26);
			dateTimePickerDate.TabIndex = 0;
			// 
			// labelDate
			// 
			labelDate.AutoSize = true;
			labelDate.Location = new Point(0, 0);
			labelDate.Margin = new Padding(6, 0, 6, 0);
			labelDate.Name = "labelDate";
			labelDate.Size = new Size(80, 25);
			labelDate.TabIndex = 2;
			labelDate.Text = "On date:";
			// 
			// panelWeek
			// 
			panelWeek.Controls.Add(checkBoxSun);
			panelWeek.Controls.Add(checkBoxSat);
			panelWeek.Controls.Add(checkBoxFri);
			panelWeek.Controls.Add(checkBoxThu);
			panelWeek.Controls.Add(checkBoxWed);
			panelWeek.Controls.Add(checkBoxTue);
			panelWeek.Controls.Add(checkBoxMon);
			panelWeek.Dock = DockStyle.Fill;
			panelWeek.Location = new Point(0, 0);
			panelWeek.Margin = new Padding(6, 5, 6, 5);
			panelWeek.Name = "panelWeek";
			panelWeek.Size = new Size(391, 87);
			panelWeek.TabIndex = 4;
			panelWeek.Visible = false;
			// 
			// checkBoxSun
			// 
			checkBoxSun.Appearance = Appearance.Button;
			checkBoxSun.BackColor = Color.OrangeRed;
			checkBoxSun.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxSun.FlatStyle = FlatStyle.Flat;
			checkBoxSun.Font = new Font("Arial", 6.75F);
			checkBoxSun.ForeColor = Color.Black;
			checkBoxSun.Location = new Point(320, 0);
			checkBoxSun.Margin = new Padding(0);
			checkBoxSun.Name = "checkBoxSun";
			checkBoxSun.Size = new Size(59, 38);
			checkBoxSun.TabIndex = 6;
			checkBoxSun.Text = "Sun";
			checkBoxSun.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxSun.UseVisualStyleBackColor = false;
			checkBoxSun.CheckedChanged += checkBoxSun_CheckedChanged;
			// 
			// checkBoxSat
			// 
			checkBoxSat.Appearance = Appearance.Button;
			checkBoxSat.BackColor = Color.OrangeRed;
			checkBoxSat.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxSat.FlatStyle = FlatStyle.Flat;
			checkBoxSat.Font = new Font("Arial", 6.75F);
			checkBoxSat.ForeColor = Color.Black;
			checkBoxSat.Location = new Point(267, 0);
			checkBoxSat.Margin = new Padding(0);
			checkBoxSat.Name = "checkBoxSat";
			checkBoxSat.Size = new Size(59, 38);
			checkBoxSat.TabIndex = 5;
			checkBoxSat.Text = "Sat";
			checkBoxSat.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxSat.UseVisualStyleBackColor = false;
			checkBoxSat.CheckedChanged += checkBoxSat_CheckedChanged;
			// 
			// checkBoxFri
			// 
			checkBoxFri.Appearance = Appearance.Button;
			checkBoxFri.BackColor = Color.OrangeRed;
			checkBoxFri.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxFri.FlatStyle = FlatStyle.Flat;
			checkBoxFri.Font = new Font("Arial", 6.75F);
			checkBoxFri.ForeColor = Color.Black;
			checkBoxFri.Location = new Point(213, 0);
			checkBoxFri.Margin = new Padding(0);
			checkBoxFri.Name = "checkBoxFri";
			checkBoxFri.Size = new Size(59, 38);
			checkBoxFri.TabIndex = 4;
			checkBoxFri.Text = "Fri";
			checkBoxFri.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxFri.UseVisualStyleBackColor = false;
			checkBoxFri.CheckedChanged += checkBoxFri_CheckedChanged;
			// 
			// checkBoxThu
			// 
			checkBoxThu.Appearance = Appearance.Button;
			checkBoxThu.BackColor = Color.OrangeRed;
			checkBoxThu.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxThu.FlatStyle = FlatStyle.Flat;
			checkBoxThu.Font = new Font("Arial", 6.75F);
			checkBoxThu.ForeColor = Color.Black;
			checkBoxThu.Location = new Point(160, 0);
			checkBoxThu.Margin = new Padding(0);
			checkBoxThu.Name = "checkBoxThu";
			checkBoxThu.Size = new Size(59, 38);
			checkBoxThu.TabIndex = 3;
			checkBoxThu.Text = "Thu";
			checkBoxThu.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxThu.UseVisualStyleBackColor = false;
			checkBoxThu.CheckedChanged += checkBoxThu_CheckedChanged;
			// 
			// checkBoxWed
			// 
			checkBoxWed.Appearance = Appearance.Button;
			checkBoxWed.BackColor = Color.OrangeRed;
			checkBoxWed.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxWed.FlatStyle = FlatStyle.Flat;
			checkBoxWed.Font = new Font("Arial", 6.75F);
			checkBoxWed.ForeColor = Color.Black;
			checkBoxWed.Location = new Point(107, 0);
			checkBoxWed.Margin = new Padding(0);
			checkBoxWed.Name = "checkBoxWed";
			checkBoxWed.Size = new Size(59, 38);
			checkBoxWed.TabIndex = 2;
			checkBoxWed.Text = "Wed";
			checkBoxWed.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxWed.UseVisualStyleBackColor = false;
			checkBoxWed.CheckedChanged += checkBoxWed_CheckedChanged;
			// 
			// checkBoxTue
			// 
			checkBoxTue.Appearance = Appearance.Button;
			checkBoxTue.BackColor = Color.OrangeRed;
			checkBoxTue.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxTue.FlatStyle = FlatStyle.Flat;
			checkBoxTue.Font = new Font("Arial", 6.75F);
			checkBoxTue.ForeColor = Color.Black;
			checkBoxTue.Location = new Point(53, 0);
			checkBoxTue.Margin = new Padding(0);
			checkBoxTue.Name = "checkBoxTue";
			checkBoxTue.Size = new Size(59, 38);
			checkBoxTue.TabIndex = 1;
			checkBoxTue.Text = "Tue";
			checkBoxTue.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxTue.UseVisualStyleBackColor = false;
			checkBoxTue.CheckedChanged += checkBoxTue_CheckedChanged;
			// 
			// checkBoxMon
			// 
			checkBoxMon.Appearance = Appearance.Button;
			checkBoxMon.BackColor = Color.OrangeRed;
			checkBoxMon.FlatAppearance.CheckedBackColor = Color.LightGreen;
			checkBoxMon.FlatStyle = FlatStyle.Flat;
			checkBoxMon.Font = new Font("Arial", 6.75F);
			checkBoxMon.ForeColor = Color.Black;
			checkBoxMon.Location = new Point(0, 0);
			checkBoxMon.Margin = new Padding(0);
			checkBoxMon.Name = "checkBoxMon";
			checkBoxMon.Size = new Size(59, 38);
			checkBoxMon.TabIndex = 0;
			checkBoxMon.Text = "Mon";
			checkBoxMon.TextAlign = ContentAlignment.MiddleCenter;
			checkBoxMon.UseVisualStyleBackColor = false;
			checkBoxMon.CheckedChanged += checkBoxMon_CheckedChanged;
			// 
			// comboBoxRepeatType
			// 
			comboBoxRepeatType.Dock = DockStyle.Fill;
			comboBoxRepeatType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxRepeatType.Font = new Font("Microsoft Sans Serif", 8.25F);
			comboBoxRepeatType.FormattingEnabled = true;
			comboBoxRepeatType.Location = new Point(637, 5);
			comboBoxRepeatType.Margin = new Padding(6, 5, 6, 5);
			comboBoxRepeatType.Name = "comboBoxRepeatType";
			comboBoxRepeatType.Size = new Size(188, 28);
			comboBoxRepeatType.TabIndex = 4;
			// 
			// comboBoxScheduleEventType
			// 
			comboBoxScheduleEventType.Dock = DockStyle.Fill;
			comboBoxScheduleEventType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxScheduleEventType.Font = new Font("Microsoft Sans Serif", 8.25F);
			comboBoxScheduleEventType.FormattingEnabled = true;
			comboBoxScheduleEventType.Location = new Point(50, 5);
			comboBoxScheduleEventType.Margin = new Padding(6, 5, 6, 5);
			comboBoxScheduleEventType.Name = "comboBoxScheduleEventType";
			comboBoxScheduleEventType.Size = new Size(188, 28);
			comboBoxScheduleEventType.TabIndex = 1;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 7;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 44F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 93F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 94F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(comboBoxScheduleEventType, 1, 0);
			tableLayoutPanel1.Controls.Add(comboBoxRepeatType, 5, 0);
			tableLayoutPanel1.Controls.Add(panel1, 6, 0);
			tableLayoutPanel1.Controls.Add(panel2, 4, 0);
			tableLayoutPanel1.Controls.Add(checkBoxEnabled, 0, 0);
			tableLayoutPanel1.Controls.Add(panelTime, 2, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(6, 5, 6, 5);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
			tableLayoutPanel1.Size = new Size(1234, 97);
			tableLayoutPanel1.TabIndex = 15;
			// 
			// panelTime
			// 
			tableLayoutPanel1.SetColumnSpan(panelTime, 2);
			panelTime.Controls.Add(labelOffsetMinute);
			panelTime.Controls.Add(labelMinute);
			panelTime.Controls.Add(labelHour);
			panelTime.Controls.Add(numericUpDownHour);
			panelTime.Controls.Add(numericUpDownMinute);
			panelTime.Controls.Add(labelOffset);
			panelTime.Controls.Add(numericUpDownOffsetMinute);
			panelTime.Location = new Point(248, 5);
			panelTime.Margin = new Padding(4, 5, 4, 5);
			panelTime.Name = "panelTime";
			panelTime.Size = new Size(179, 87);
			panelTime.TabIndex = 9;
			// 
			// labelOffsetMinute
			// 
			labelOffsetMinute.AutoSize = true;
			labelOffsetMinute.Location = new Point(139, 45);
			labelOffsetMinute.Margin = new Padding(6, 0, 6, 0);
			labelOffsetMinute.Name = "labelOffsetMinute";
			labelOffsetMinute.Size = new Size(42, 25);
			labelOffsetMinute.TabIndex = 16;
			labelOffsetMinute.Text = "min";
			// 
			// labelMinute
			// 
			labelMinute.AutoSize = true;
			labelMinute.Location = new Point(139, 3);
			labelMinute.Margin = new Padding(6, 0, 6, 0);
			labelMinute.Name = "labelMinute";
			labelMinute.Size = new Size(42, 25);
			labelMinute.TabIndex = 15;
			labelMinute.Text = "min";
			// 
			// labelHour
			// 
			labelHour.AutoSize = true;
			labelHour.Location = new Point(57, 3);
			labelHour.Margin = new Padding(6, 0, 6, 0);
			labelHour.Name = "labelHour";
			labelHour.Size = new Size(22, 25);
			labelHour.TabIndex = 14;
			labelHour.Text = "h";
			// 
			// numericUpDownHour
			// 
			numericUpDownHour.Dock = DockStyle.Left;
			numericUpDownHour.Font = new Font("Microsoft Sans Serif", 8.25F);
			numericUpDownHour.Location = new Point(0, 0);
			numericUpDownHour.Margin = new Padding(6, 5, 6, 5);
			numericUpDownHour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
			numericUpDownHour.Name = "numericUpDownHour";
			numericUpDownHour.Size = new Size(57, 26);
			numericUpDownHour.TabIndex = 9;
			// 
			// numericUpDownMinute
			// 
			numericUpDownMinute.Font = new Font("Microsoft Sans Serif", 8.25F);
			numericUpDownMinute.Location = new Point(81, 0);
			numericUpDownMinute.Margin = new Padding(6, 5, 6, 5);
			numericUpDownMinute.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
			numericUpDownMinute.Name = "numericUpDownMinute";
			numericUpDownMinute.Size = new Size(57, 26);
			numericUpDownMinute.TabIndex = 8;
			// 
			// labelOffset
			// 
			labelOffset.AutoSize = true;
			labelOffset.Location = new Point(19, 47);
			labelOffset.Margin = new Padding(6, 0, 6, 0);
			labelOffset.Name = "labelOffset";
			labelOffset.Size = new Size(65, 25);
			labelOffset.TabIndex = 11;
			labelOffset.Text = "Offset:";
			// 
			// numericUpDownOffsetMinute
			// 
			numericUpDownOffsetMinute.Font = new Font("Microsoft Sans Serif", 8.25F);
			numericUpDownOffsetMinute.Location = new Point(81, 43);
			numericUpDownOffsetMinute.Margin = new Padding(6, 5, 6, 5);
			numericUpDownOffsetMinute.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
			numericUpDownOffsetMinute.Minimum = new decimal(new int[] { 1440, 0, 0, int.MinValue });
			numericUpDownOffsetMinute.Name = "numericUpDownOffsetMinute";
			numericUpDownOffsetMinute.Size = new Size(57, 26);
			numericUpDownOffsetMinute.TabIndex = 12;
			numericUpDownOffsetMinute.ValueChanged += numericUpDownOffsetMinute_ValueChanged;
			// 
			// ScheduleTimeControl
			// 
			AutoScaleDimensions = new SizeF(10F, 25F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			BackColor = Color.White;
			Controls.Add(tableLayoutPanel1);
			Margin = new Padding(6, 5, 6, 5);
			Name = "ScheduleTimeControl";
			Size = new Size(1234, 97);
			panel2.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panelDate.ResumeLayout(false);
			panelDate.PerformLayout();
			((ISupportInitialize)numericUpDownN).EndInit();
			panelWeek.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			panelTime.ResumeLayout(false);
			panelTime.PerformLayout();
			((ISupportInitialize)numericUpDownHour).EndInit();
			((ISupportInitialize)numericUpDownMinute).EndInit();
			((ISupportInitialize)numericUpDownOffsetMinute).EndInit();
			ResumeLayout(false);
		}
	}
}
