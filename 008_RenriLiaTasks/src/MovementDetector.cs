/*
 * Drives a boolean output from a list of boolean inputs. A true input switches the output on, and
 * once every input reads false a one-shot timer of Delay seconds switches it off. This only
 * happens while the node is enabled, not blocked, and its brightness condition holds; that
 * condition comes from either a boolean night reference or a numeric brightness compared with a
 * threshold. The blocked flag is mirrored to and from an external blocking reference and can
 * follow the output itself, and two flags mark this node's own writes so their echoed events are
 * not taken as outside changes. OnInit builds the timer, OnStartAsync subscribes handlers and
 * reads initial values, OnStopAsync unsubscribes and disposes it, and Status is recomputed after
 * state changes.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Obsolete;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;
using TelvaZo.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using RenriLia.Tasks.Controls;

namespace RenriLia.Tasks
{
	/// <summary>
	/// MovementDetector is node which turns lighting on when any input value is turned to ON.
	/// Lighting will be automatically turned off when all input values will be set to OFF,
	/// after specified time interval.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "Movement Detector", Icon = "MovementDetector.svg", Info = "Operates lighting with movement sensor.",
		Parents = "DorroFen.Tasks, DorroFen", Controls = "RenriLia.Tasks.Controls.MovementDetectorButton, RenriLia.Tasks;"
		+ "RenriLia.Tasks.Controls.MovementDetectorFrame, RenriLia.Tasks", Catergory = "Tasks", DefaultTemplate = "MovementDetector")]
	public class MovementDetector : NodeBase, IConvertSettings, IDeviceFormBuilder
	{
		#region Private fields
		/// <summary>
		/// Gate read by InputChanged, delayTimer_Elapsed and UpdateStatus; when false, inputs are
		/// ignored and Status shows mode 0.
		/// </summary>
		private bool _enabled;
		private bool _blocked;
		private double _currentBrightness;
		/// <summary>
		/// Seconds the output stays on after all inputs read false; the timer interval is this
		/// value times 1000.
		/// </summary>
		private int _delay;
		/// <summary>
		/// One-shot timer, created in OnInit and set to null in OnStopAsync, so every user outside
		/// the input and timer handlers checks it for null.
		/// </summary>
		private System.Timers.Timer _delayTimer;
		private double _brightnessThreshold;
		/// <summary>
		/// Set just before this node writes OutputValue, so OutputPropertyChanged can consume the
		/// echoed event instead of treating it as an outside change of the output.
		/// </summary>
		private bool _changingOutput;
		/// <summary>
		/// Same echo marker for writes of BlockingValue made by SetBlocked, consumed in
		/// BlockingPropertyChanged.
		/// </summary>
		private bool _changingBlockedValue;
		/// <summary>
		/// Last known output state; SetOutput compares against it to skip writes that would not
		/// change anything.
		/// </summary>
		private bool _currentOutputValue;
		private bool _currentBlockingValue;
		/// <summary>
		/// True when, at the last check, at least one input was not reading false; InputChanged
		/// uses it to start the off-delay only on the step from some input on to all off.
		/// </summary>
		private bool _inputStatus;
		private BOSCommon.References.ValueReference _outputValue;
		private bool _blockedByOutput;
		private OperatingConditionEnum _operatingCondition;
		private BOSCommon.References.ValueReference _nightValue;
		private BOSCommon.References.ValueReference _brightnessValue;
		private BOSCommon.References.ValueReference _blockingValue;
		private BlockedStateEnum _blockedState;
		private List<BOSCommon.References.ValueReference> _inputValues;
		private bool _brightnessCondition;
		/// <summary>
		/// Mode indexes these four names, set by UpdateStatus as 0 disabled, 1 blocked, 2 too
		/// bright, 3 ready.
		/// </summary>
		private BOSEnum _status = new BOSEnum(["Disabled", "Blocked", "Day", "Ready"]);
		#endregion

		#region Public properties

		[NodeSetting(DisplayName = "Output Value", Category = "\t\tOutput", Description = "Movement detector output object.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public BOSCommon.References.ValueReference OutputValue
		{
			get => _outputValue;
			set
			{
				_outputValue = value;
				OnPropertyChanged("OutputValue");
			}
		}

		[NodeSetting(DisplayName = "Blocked By Output", Category = "\t\tOutput", Description = "Movement detector is blocked when output is turned ON.")]
		public bool BlockedByOutput
		{
			get => _blockedByOutput;
			set
			{
				_blockedByOutput = value;
				OnPropertyChanged("BlockedByOutput");
			}
		}

		[NodeSetting(DisplayName = "Operating Condition", Category = "\tOperation", Description = "Condition for movement detection operation.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public OperatingConditionEnum OperatingCondition
		{
			get => _operatingCondition;
			set
			{
				_operatingCondition = value;
				OnPropertyChanged("OperatingCondition");
			}
		}

		[NodeSetting(DisplayName = "Night Value", Category = "\tOperation", Description = "Boolean brightness value (if true movement detector is working).",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib", FilterPropertyName = "OperatingCondition",
			FilterPropertyValue = OperatingConditionEnum.NightValue)]
		public BOSCommon.References.ValueReference NightValue
		{
			get => _nightValue;
			set
			{
				_nightValue = value;
				OnPropertyChanged("NightValue");
			}
		}

		[NodeSetting(DisplayName = "Brightness Value", Category = "\tOperation", Description = "Numeric brightness value.",
			ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;System.Double, System.Private.CoreLib;System.UInt32, System.Private."
			+"CoreLib;System.Int64, System.Private.CoreLib;System.UInt64, System.Private.CoreLib;System.Single, System.Private.CoreLib;System.Byte, "
			+"System.Private.CoreLib;System.SByte, System.Private.CoreLib;System.Int16, System.Private.CoreLib;System.UInt16, System.Private.CoreLib", FilterPropertyName = "OperatingCondition",
			FilterPropertyValue = OperatingConditionEnum.BrightnessValue)]
		public BOSCommon.References.ValueReference BrightnessValue
		{
			get => _brightnessValue;
			set
			{
				_brightnessValue = value;
				OnPropertyChanged("BrightnessValue");
			}
		}

		[NodeSetting(DisplayName = "Blocking Value", Category = "Blocking", Description = "Value for blocking the movement detector.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public BOSCommon.References.ValueReference BlockingValue
		{
			get => _blockingValue;
			set
			{
				_blockingValue = value;
				OnPropertyChanged("BlockingValue");
			}
		}

		[NodeSetting(DisplayName = "Blocked State", Category = "Blocking", Description = "State of the output when blocked.")]
		public BlockedStateEnum BlockedState
		{
			get => _blockedState;
			set
			{
				_blockedState = value;
				OnPropertyChanged("BlockedState");
			}
		}

		[NodeSetting(DisplayName = "Input Values", Description = "Input movement detecting values. Movement is detected when one of the input "
			+"values is set to true.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor",
			ObjectListTypeFilter = "System.Boolean, System.Private.CoreLib", ObjectListShowFilter = ShowFilter.ValueObject)]
		public List<BOSCommon.References.ValueReference> InputValues
		{
			get => _inputValues;
			set
			{
				_inputValues = value;
				OnPropertyChanged("InputValues");
			}
		}

		[NodeValue(DisplayName = "Enabled", Description = "Enables/disables the operation of MovementDetector.", Template = "Enabled",
			Image = "Tasks\\MovementDetector.svg")]
		public bool Enabled
		{
			get => _enabled;
			set
			{
				_enabled = value;
				OnPropertyChanged("Enabled");
				// Any assignment of Enabled while running stops a pending off-delay and switches
				// the output off, whether it is being enabled or disabled.
				if (Host?.State == NodeHost.NodeObjectState.Running)
				{
					if (_delayTimer != null)
					{
						_delayTimer.Stop();
						SetOutput(false);
					}
					UpdateStatus();
				}
			}
		}

		[NodeValue(DisplayName = "Blocked", Description = "Blocks the operation of MovementDetector. If this value is set to true, movement "
			+"detection will be blocked and output value will be set to true. If this value is set to false, movement detection is enabled and the "
			+"output value is set to false.", Template = "Disabled", Image = "Blocked.svg")]
		public bool Blocked
		{
			get => _blocked;
			set
			{
				// With setter actions off only the field is stored and announced; with them on the
				// new state is also written to the blocking reference and the output is set
				// according to BlockedState.
				if (!PropertiesSetterActionEnabled)
				{
					_blocked = value;
					OnPropertyChanged("Blocked");
				}
				else
				{
					SetBlocked(value);
					SetOutputBlocked(value);
				}
			}
		}

		[NodeValue(DisplayName = "Delay", Description = "Delay time (in seconds) after the output value is set to false when movement is "
			+"detected.", Template = "Second Setpoint", Image = "Tasks\\Timer.svg")]
		public int Delay
		{
			get => _delay;
			set
			{
				if (!PropertiesSetterActionEnabled)
				{
					_delay = value;
					OnPropertyChanged("Delay");
				}
				else
				{
					// Clamped to at least one second, so 0 or -5 becomes 1, while the other branch
					// stores the raw value; e.g. 60 gives a timer interval of 60000 ms.
					_delay = value > 1 ? value : 1;
					OnPropertyChanged("Delay");
					if (Host?.State == NodeHost.NodeObjectState.Running && _delayTimer != null)
					{
						_delayTimer.Interval = _delay * 1000;
					}
				}
			}
		}

		[NodeValue(DisplayName = "Brightness Threshold", Description = "MovementDetector will only operate when BrightnessValue is equal or lower "
			+"than this value.", Template = "Brightness Setpoint [lx]")]
		public double BrightnessThreshold
		{
			get => _brightnessThreshold;
			set
			{
				_brightnessThreshold = value;
				OnPropertyChanged("BrightnessThreshold");
				if (Host?.State == NodeHost.NodeObjectState.Running)
				{
					// Strictly less than, so a brightness equal to the threshold leaves the
					// condition false; e.g. 100 against 100 gives false, 99.5 gives true.
					BrightnessCondition = _currentBrightness < value;
					UpdateStatus();
				}
			}
		}

		[NodeValue(DisplayName = "Low Brightness", Description = "Shows the brightness operating condition.", Template = "Label")]
		public bool BrightnessCondition
		{
			get => _brightnessCondition;
			protected set
			{
				_brightnessCondition = value;
				OnPropertyChanged("BrightnessCondition");
			}
		}

		[NodeValue(DisplayName = "Status", Image = "Tasks\\MovementDetector.svg", ReadOnly = true)]
		public BOSEnum Status
		{
			get => _status;
			set
			{
				_status = value;
				OnPropertyChanged("Status");
			}
		}
		#endregion

		/// <summary>
		/// Constructor which is used by BOS Studio application.
		/// </summary>
		public MovementDetector()
		{
		}

		/// <summary>
		/// Constructor which is used by BOS to activate task.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		public MovementDetector(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#region Protected methods

		/// <summary>
		/// OnCreate method is called when new instance of the task is created.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			// Defaults are written to the fields directly, so no change notification or setter
			// logic runs for them.
			_enabled = true;
			_delay = 60;
			_brightnessThreshold = 100;
			// Each reference starts empty so the subscriptions in OnStartAsync have objects to
			// attach to.
			OutputValue = new BOSCommon.References.ValueReference();
			NightValue = new BOSCommon.References.ValueReference();
			BrightnessValue = new BOSCommon.References.ValueReference();
			BlockingValue = new BOSCommon.References.ValueReference();
			InputValues = [];
		}

		protected override void OnInit()
		{
			base.OnInit();
			// Each runtime value is restored from its saved copy, falling back to the value it
			// already holds.
			_enabled = (bool)Host.GetSavedValue("Enabled", _enabled);
			_blocked = (bool)Host.GetSavedValue("Blocked", _blocked);
			_delay = (int)Host.GetSavedValue("Delay", _delay);
			_brightnessThreshold = (double)Host.GetSavedValue("BrightnessThreshold", _brightnessThreshold);
			Status = (BOSEnum)Host.GetSavedValue("Status", Status);

			// A restored delay of zero or less is reset to 60 through the property setter before
			// the timer is sized from it.
			if (_delay <= 0)
			{
				Delay = 60;
			}
			// AutoReset false makes the timer fire once, Delay seconds after each Start.
			_delayTimer = new System.Timers.Timer(_delay * 1000) { AutoReset = false };
			_delayTimer.Elapsed += delayTimer_Elapsed;
		}

		/// <summary>
		/// OnStart method is called when task is started.
		/// </summary>
		/// <returns></returns>
		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			foreach (var inputProperty in InputValues)
			{
				inputProperty.PropertyChanged += InputChanged;
			}
			// Sets the initial input state before any events arrive, so the first all-off event
			// can start the delay.
			_inputStatus = !CheckAllOff();
			OutputValue.PropertyChanged += OutputPropertyChanged;
			BlockingValue.PropertyChanged += BlockingPropertyChanged;
			NightValue.PropertyChanged += NightValueChanged;
			BrightnessValue.PropertyChanged += BrightnessValueChanged;

			// The output state is cached only when the reference currently holds a bool; otherwise
			// the field keeps its previous value.
			object value = OutputValue.Value;
			if (value is bool val)
			{
				_currentOutputValue = val;
			}
			value = BlockingValue.Value;
			if (value is bool bVal)
			{
				// The blocked state is taken from the blocking reference at start without writing
				// anything back.
				_currentBlockingValue = bVal;
				_blocked = bVal;
				Host.ForcePropertyChange("Blocked");
			}

			// Defaults to true, so the detector operates when the chosen source is unbound or
			// holds no value.
			BrightnessCondition = true;
			if (OperatingCondition == OperatingConditionEnum.NightValue)
			{
				if (NightValue.ReferencedHost != null && NightValue.Value != null)
				{
					BrightnessCondition = (bool)NightValue.Value;
				}
			}
			else if (OperatingCondition == OperatingConditionEnum.BrightnessValue)
			{
				if (BrightnessValue.ReferencedHost != null && BrightnessValue.Value != null)
				{
					_currentBrightness = Convert.ToDouble(BrightnessValue.Value);
					BrightnessCondition = _currentBrightness < BrightnessThreshold;
				}
			}
			UpdateStatus();
		}

		/// <summary>
		/// OnAbort method is called when task is aborted.
		/// </summary>
		protected override void OnAbort()
		{
			base.OnAbort();
			// SetOutput writes only when the output reference holds a bool that differs from
			// false.
			SetOutput(false);
		}

		/// <summary>
		/// OnStop method is called when task is stopped.
		/// </summary>
		/// <returns></returns>
		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			// The same handlers attached in OnStartAsync are removed, so a later start does not
			// subscribe them twice.
			foreach (var inputProperty in InputValues)
			{
				inputProperty.PropertyChanged -= InputChanged;
			}
			OutputValue.PropertyChanged -= OutputPropertyChanged;
			BlockingValue.PropertyChanged -= BlockingPropertyChanged;
			NightValue.PropertyChanged -= NightValueChanged;
			BrightnessValue.PropertyChanged -= BrightnessValueChanged;
			if (_delayTimer != null)
			{
				_delayTimer.Elapsed -= delayTimer_Elapsed;
				_delayTimer.Stop();
				_delayTimer.Dispose();
				_delayTimer = null;
			}
		}
		#endregion

		#region Private methods

		private void InputChanged(string deviceName, string propertyName, object value)
		{
			// While disabled, too bright or blocked, input events change nothing but the input
			// state kept below.
			if (_enabled && BrightnessCondition && !_blocked)
			{
				// A true input cancels any pending off-delay and switches the output on at once.
				if ((bool)value)
				{
					_delayTimer.Stop();
					SetOutput(true);
				}
				else if (_inputStatus && CheckAllOff() && _currentOutputValue)
				{
					_delayTimer.Stop();
					_delayTimer.Start();
				}
			}
			// Refreshed after every event, including those ignored by the gate above.
			_inputStatus = !CheckAllOff();
		}

		private void BrightnessValueChanged(string devicename, string propertyname, object value)
		{
			if (OperatingCondition != OperatingConditionEnum.BrightnessValue || value == null)
				return;

			// Brightness is only taken in while the output reference holds a bool and the output
			// is off; while it is on, the condition stays as it was.
			if (OutputValue.Value is bool && !_currentOutputValue)
			{
				_currentBrightness = Convert.ToDouble(value);
				BrightnessCondition = _currentBrightness < BrightnessThreshold;
				UpdateStatus();
			}
		}

		private void NightValueChanged(string devicename, string propertyname, object value)
		{
			if (OperatingCondition != OperatingConditionEnum.NightValue)
				return;

			if (OutputValue.Value is bool)
			{
				// Unlike brightness, the night value is applied regardless of whether the output
				// is currently on.
				BrightnessCondition = (bool)value;
				UpdateStatus();
			}
		}

		private void OutputPropertyChanged(string deviceName, string propertyName, object value)
		{
			// Cached before the blocking logic, so SetBlocked and later SetOutput calls see the
			// new state.
			_currentOutputValue = (bool)value;
			if (BlockedByOutput)
			{
				// An outside change of the output makes the blocked flag follow it, while this
				// node's own write only clears the echo marker.
				if (_changingOutput == false)
				{
					if (Blocked != _currentOutputValue)
					{
						SetBlocked(_currentOutputValue);
					}
				}
				else
				{
					_changingOutput = false;
				}
			}
		}

		private void BlockingPropertyChanged(string deviceName, string propertyName, object value)
		{
			_currentBlockingValue = (bool)value;
			// Blocking events are acted on only while the reference is bound to a host.
			if (BlockingValue.ReferencedHost != null)
			{
				if (_changingBlockedValue == false)
				{
					if (Blocked != _currentBlockingValue)
					{
						// An outside change both mirrors the blocked flag and sets the output as
						// BlockedState requires.
						SetBlocked(_currentBlockingValue);
						SetOutputBlocked(_currentBlockingValue);
					}
				}
				else
				{
					_changingBlockedValue = false;
				}
			}
		}

		private void delayTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The conditions are checked again at expiry, so an input turning on or blocking
			// during the delay leaves the output as it is.
			if (!Blocked && Enabled && CheckAllOff())
			{
				_delayTimer.Stop();
				SetOutput(false);
			}
		}

		private bool CheckAllOff()
		{
			// Counts inputs holding a false bool; an input with no value or a non-bool value
			// counts as not off, and an empty list gives 0 == 0, so true.
			if (InputValues.Count((pirProperty) => pirProperty.Value is bool && !(bool)pirProperty.Value) == InputValues.Count)
				return true;
			return false;
		}

		private void SetOutputBlocked(bool blockedValue)
		{
			// While blocked the output is on only for BlockOn, and releasing the block always
			// switches it off.
			if (blockedValue)
				SetOutput(BlockedState == BlockedStateEnum.BlockOn);
			else
				SetOutput(false);
		}

		private void SetOutput(bool val)
		{
			// Nothing is written when the output reference holds no bool or already has the
			// requested state; the marker is set before the write so the echoed event is
			// recognised.
			if (OutputValue.Value is bool && _currentOutputValue != val)
			{
				_changingOutput = true;
				_currentOutputValue = val;
				OutputValue.Value = val;
			}
		}

		private void SetBlocked(bool value)
		{
			_blocked = value;
			// The blocked flag is announced at once, before the blocking reference is updated.
			Host.ForcePropertyChange("Blocked");
			// The blocking reference is written only when it holds a bool that differs, marking
			// the echo first.
			if (BlockingValue.Value is bool && _currentBlockingValue != _blocked)
			{
				_changingBlockedValue = true;
				_currentBlockingValue = value;
				BlockingValue.Value = _blocked;
			}

			// Status is recomputed only while running; before start, OnStartAsync does it.
			if (Host?.State == NodeHost.NodeObjectState.Running)
			{
				UpdateStatus();
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// The method convert old to new settings.
		/// Called by BOS Software before activation.
		/// </summary>
		/// <param name="input">settings list</param>
		/// <returns>updated settings list</returns>
		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			foreach (var setting in input)
			{
				// The older enum setting becomes a boolean that is true only for BlockedByOutput.
				if (setting.Name == "BlockingCondition")
				{
					setting.Name = "BlockedByOutput";
					setting.Value = ((BlockingConditionEnum)setting.Value) == BlockingConditionEnum.BlockedByOutput;
				}
				// The older boolean maps true to BrightnessValue and false to NightValue; entries
				// are renamed in place and the same list is returned.
				if (setting.Name == "UsesBrightness")
				{
					if ((bool)setting.Value)
					{
						setting.Name = "OperatingCondition";
						setting.Value = OperatingConditionEnum.BrightnessValue;
					}
					else
					{
						setting.Name = "OperatingCondition";
						setting.Value = OperatingConditionEnum.NightValue;
					}
				}
			}

			return input;
		}
		#endregion

		#region Form
		/// <summary>
		/// Method that creates a form for this device. It is used in BOS studio.
		/// Programmer can choose which form will be shown in BOS user interface and
		/// when it will be shown (if .NET Framework is available).
		/// </summary>
		/// <param name="panel">Interface for communication with panels in BOS studio.</param>
		[NodeFunction(Hidden = true)]
		public Frame GetForm(IThemePanel panel)
		{
			return MovementDetectorFrame.GetForm(Host, panel);
		}

		/// <summary>
		/// Updates the display of device status in device form.
		/// </summary>
		public void UpdateStatus()
		{
			if (Status == null)
				return;
			// Checks run in priority order, so disabled beats blocked and blocked beats too
			// bright; e.g. enabled, not blocked, condition false gives mode 2.
			if (!_enabled)
				Status.Mode = 0;
			else if (Blocked)
				Status.Mode = 1;
			else if (!BrightnessCondition)
				Status.Mode = 2;
			else
				Status.Mode = 3;

			Host.ForcePropertyChange("Status");
		}
		#endregion
	}
}
