/*
 * Counts the seconds during which a boolean input is true, using a one-shot one-second timer that
 * the tick handler re-arms while the input stays true. The count is restored from its saved value
 * in OnInit and is exposed as minutes, hours and a consumption figure of hours times
 * ConsumptionFactor, all announced on each count change. OnStartAsync subscribes to input changes
 * and starts counting if the input is already true, and OnStopAsync unsubscribes, disposes the
 * timer and clears it so a later start creates a new one.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References.Common;
using System.Runtime.Serialization;

namespace RenriLia.Tasks
{
	/// <summary>
	/// OperatingTime keeps track of switch on time and consumption of energy
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "Operating Time", Icon = "OperatingTime.svg", Info = "Counts switch on time and consumption of used energy.",
		Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks")]
	public class OperatingTime : NodeBase
	{
		private System.Timers.Timer mTimer;
		private BOSCommon.References.ValueReference _inputValue;
		private double _consumptionFactor;

		[NodeSetting(DisplayName = "Input Value", Description = "Input value which is logged.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public BOSCommon.References.ValueReference InputValue
		{
			get => _inputValue;
			set
			{
				_inputValue = value;
				OnPropertyChanged("InputValue");
			}
		}

		[NodeSetting(DisplayName = "Consumption Factor", Description = "Output value is Hour Counter time multiplied by consumption factor.")]
		public double ConsumptionFactor
		{
			get => _consumptionFactor;
			set
			{
				_consumptionFactor = value;
				// Consumption is derived from the factor, so it is announced along with it.
				OnPropertyChanged("Consumption");
				OnPropertyChanged("ConsumptionFactor");
			}
		}

		private int _secondCounter;

		[NodeValue(DisplayName = "Second Counter", Description = "Cumulative ON time in seconds.", Template = "Second", ReadOnly = true)]
		public int SecondCounter
		{
			get => _secondCounter;
			protected set
			{
				_secondCounter = value;
				// The derived counters have no backing fields, so each change of the seconds
				// announces all of them.
				OnPropertyChanged("MinuteCounter");
				OnPropertyChanged("HourCounter");
				OnPropertyChanged("Consumption");
				OnPropertyChanged("SecondCounter");
			}
		}

		[NodeValue(DisplayName = "Minute Counter", Description = "Cumulative ON time in minutes.", Template = "Minute", ReadOnly = true)]
		public int MinuteCounter => SecondCounter / 60;

		[NodeValue(DisplayName = "Hour Counter", Description = "Cumulative ON time in hours.", Template = "Label", ReadOnly = true)]
		public double HourCounter => SecondCounter / 3600.0;

		[NodeValue(DisplayName = "Consumption", Description = "Consumption is value of HourCounter multiplied by ConsumptionFactor.", Template = "Label", ReadOnly = true)]
		public double Consumption => (ConsumptionFactor * (SecondCounter / 3600.0));

		/// <summary>
		/// Constructor which is used by BOS Studio application.
		/// </summary>
		public OperatingTime()
		{
		}

		/// <summary>
		/// Constructor which is used by BOS to initialize NodeBase descendant.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		public OperatingTime(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// OnCreate method is called when new instance of the task is created.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			InputValue = new BOSCommon.References.ValueReference();
			ConsumptionFactor = 1.0;
		}

		/// <summary>
		/// OnInit method is called on NodeHost initialization.
		/// </summary>
		protected override void OnInit()
		{
			base.OnInit();
			SecondCounter = (int)Host.GetSavedValue("SecondCounter", SecondCounter);
			// AutoReset false means each tick must restart the timer itself, which mTimer_Elapsed
			// does while the input is true.
			mTimer = new System.Timers.Timer(1000) { AutoReset = false };
			mTimer.Elapsed += mTimer_Elapsed;
		}

		/// <summary>
		/// OnStart method is called when task is started.
		/// </summary>
		/// <returns></returns>
		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			// OnStopAsync disposes and clears the timer, so it is rebuilt here when the task
			// starts again.
			if (mTimer == null)
			{
				mTimer = new System.Timers.Timer(1000) { AutoReset = false };
				mTimer.Elapsed += mTimer_Elapsed;
			}
			InputValue.PropertyChanged += InputPropertyChanged;
			object val = InputValue.Value;
			// Counting starts at once only when the input already holds true; a missing or
			// non-bool value leaves the timer off.
			if (val is bool v)
			{
				if (v)
				{
					mTimer.Start();
				}
			}
		}

		/// <summary>
		/// OnStop method is called when task is stopped.
		/// </summary>
		/// <returns></returns>
		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			InputValue.PropertyChanged -= InputPropertyChanged;
			if (mTimer != null)
			{
				mTimer.Elapsed -= mTimer_Elapsed;
				mTimer.Stop();
				mTimer.Dispose();
				mTimer = null;
			}
		}

		/// <summary>
		/// Method resets SecondCounter to zero.
		/// </summary>
		[NodeFunction(DisplayName = "Reset", Description = "Resets the operating time counter. MinuteCounter and HourCounter's values are set "
			+"to 0.")]
		public void Reset()
		{
			SecondCounter = 0;
			// While the input is on, the timer is restarted so the next increment comes a full
			// second after the reset.
			if (InputValue.Value != null && (bool)InputValue.Value)
			{
				mTimer?.Stop();
				mTimer?.Start();
			}
		}

		private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The elapsed second is counted first, then the next tick is scheduled only if the
			// input still reads true.
			SecondCounter++;
			if (InputValue.Value != null && (bool)InputValue.Value)
			{
				mTimer.Start();
			}
			else
			{
				mTimer.Stop();
			}
		}

		private void InputPropertyChanged(string deviceName, string propertyName, object value)
		{
			// The current value of the reference is read rather than the event argument; turning
			// off stops the pending tick, so the partial second is not counted.
			if (InputValue.Value != null && (bool)InputValue.Value)
			{
				mTimer.Start();
			}
			else
			{
				mTimer.Stop();
			}
		}
	}
}
