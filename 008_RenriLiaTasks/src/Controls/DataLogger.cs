/*
 * Settings for a chart control that plots logged values from its referenced objects, plus the
 * button that opens the chart. OnCreate fills defaults through the property setters. OnInit
 * inspects only the first referenced plot and branches on whether its host's type string contains
 * "AnalogLog" or "CounterLog". That branch picks which value is read, creates a legend entry, and
 * copies the unit and decimal places from the host's value data. EditObject opens a plot-parameter
 * form from the BOSConfig assembly by reflection, passing the config, the plot list and this
 * control.
 */
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.Controls;

namespace RenriLia.Tasks.Controls
{
	[Serializable]
	[ControlInfo(DisplayName = "Data Logger", Info = "Control for displaying charts from logged data. Also allows data analysis and export.", Description = "Control displays current data for a preset time interval. When the control is clicked a form appears which allows browsing data across different time intervals using the arrows at the side of the chart. In case of a counter log zooming in and out changes the data aggregation interval (years, months, days or hours). Data can also be exported as picture or xml file and database entries can be cleared. Cumulative counter values are displayed in the graph's legend.", Icon = "CounterLog.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo", MultipleObjectControl = true)]
	public class DataLogger : MultipleObjectControl
	{
		/// <summary>
		/// Backing fields for the settings below, each written by a setter that also calls
		/// OnPropertyChanged with the property's name as a literal string. Some names differ from
		/// their property: mButtonRoundness backs Roundness, mButtonFlat backs Flat, and
		/// mButtonDecimalPlaces backs DecimalPlaces.
		/// </summary>
		private DataLoggerControlType mControlType;
		private string mTitle;
		private string mXAxisLabel;
		private string mYAxisLabel;
		private string mYAxisUnits;
		private bool mShowLegend;
		private Color mBackColor;
		/// <summary>
		/// Fully qualified because, inside this class, the bare name DataLogger resolves to this
		/// class rather than to RenriLia.Tasks.Common.DataLogger.
		/// </summary>
		private RenriLia.Tasks.Common.DataLogger.ZoomLevel mZoomLevel;
		private ImageReference mImage;
		private string mButtonText;
		private Color mButtonBackColor;
		private int mButtonRoundness;
		private bool mButtonFlat;
		private string mUnit;
		private int mButtonDecimalPlaces;
		private string mLabelPropertyName;
		private bool mIsAnalog;
		private int mWriteInterval;

		public DataLogger()
		{
		}

		public DataLogger(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// Defaults are assigned through the setters, so each one also passes through
		/// OnPropertyChanged. ControlType, ButtonText, LabelPropertyName, IsAnalog and
		/// WriteInterval are not set here and keep their field defaults (default enum value, null,
		/// false, 0).
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			this.Size = (new Size(300, 300));
			this.Title = string.Empty;
			this.XAxisLabel = string.Empty;
			this.YAxisLabel = string.Empty;
			this.YAxisUnits = string.Empty;
			this.ShowLegend = (true);
			this.BackColor = (Color.Empty);
			this.ZoomLevel = (RenriLia.Tasks.Common.DataLogger.ZoomLevel.Day);
			this.Image = (new ImageReference("Tasks\\Chart.svg"));
			this.ButtonBackColor = (Color.Empty);
			this.Roundness = (0);
			this.DecimalPlaces = (1);
			this.Unit = ("");
			this.Flat = (true);
		}

		[SettingInfo(Hidden = true, ClientOnly = true)]
		public override string UIControlType => "RenriLia.Tasks.Controls.DataLoggerControl";

		[SettingInfo(DisplayName = "Control Type", Category = "General", Description = "Control's display type.")]
		public DataLoggerControlType ControlType
		{
			get
			{
				return this.mControlType;
			}
            set
            {
                this.mControlType = value;
                this.OnPropertyChanged("ControlType");
            }
		}

		[SettingInfo(DisplayName = "Title", Category = "Graph properties", Description = "Graph title.", Translate = true)]
		public string Title
		{
			get
			{
				return this.mTitle;
			}
            set
            {
                this.mTitle = value;
                this.OnPropertyChanged("Title");
            }
		}

		[SettingInfo(DisplayName = "X Axis Label", Category = "Graph properties", Description = "X axis label.", Translate = true, Hidden=true)]
		public string XAxisLabel
		{
			get
			{
				return this.mXAxisLabel;
			}
            set
            {
                this.mXAxisLabel = value;
                this.OnPropertyChanged("XAxisLabel");
            }
		}

		[SettingInfo(DisplayName = "Y Axis Label", Category = "Graph properties", Description = "Y axis label.", Translate = true)]
		public string YAxisLabel
		{
			get
			{
				return this.mYAxisLabel;
			}
            set
            {
                this.mYAxisLabel = value;
                this.OnPropertyChanged("YAxisLabel");
            }
		}

		[SettingInfo(DisplayName = "Y Axis Units", Category = "Graph properties", Description = "Y axis units.", Translate = true)]
		public string YAxisUnits
		{
			get
			{
				return this.mYAxisUnits;
			}
			set
			{
				this.mYAxisUnits = value;
				this.OnPropertyChanged("YAxisUnits");
			}
		}

		[SettingInfo(DisplayName = "Show Legend", Category = "Graph properties", Description = "Should the legend be displayed?")]
		public bool ShowLegend
		{
			get
			{
				return this.mShowLegend;
			}
			set
            {
                this.mShowLegend = value;
                this.OnPropertyChanged("ShowLegend");
            }
		}

		[SettingInfo(DisplayName = "Back Color", Category = "Graph properties", Description = "Background color.")]
		public Color BackColor
		{
			get
			{
				return this.mBackColor;
			}
            set
            {
                this.mBackColor = value;
                this.OnPropertyChanged("BackColor");
            }
		}

		[SettingInfo(DisplayName = "Zoom Level", Category = "Graph properties", Description = "Default zoom level.")]
		public RenriLia.Tasks.Common.DataLogger.ZoomLevel ZoomLevel
		{
			get
			{
				return this.mZoomLevel;
			}

			set
            {
                this.mZoomLevel = value;
                this.OnPropertyChanged("ZoomLevel");
            }
		}

		[SettingInfo(DisplayName = "Image", Category = "OpenGraphButton properties", Description = "Image displayed on the control.")]
		public ImageReference Image
		{
			get
			{
				return this.mImage;
			}
			set
			{
				this.mImage = value;
				this.OnPropertyChanged("Image");
			}
		}

		[SettingInfo(DisplayName = "Button Text", Category = "OpenGraphButton properties", Description = "Text displayed on the control.", Translate = true, OldSerName = "LabelText")]
		public string ButtonText
		{
			get
			{
				return this.mButtonText;
			}
			set
			{
				this.mButtonText = value;
				this.OnPropertyChanged("ButtonText");
			}
		}

		[SettingInfo(DisplayName = "Button Back Color", Category = "OpenGraphButton properties", Description = "Control's background color.", OldSerName = "LabelBackColor")]
		public Color ButtonBackColor
		{
			get
			{
				return this.mButtonBackColor;
			}
            set
            {
                this.mButtonBackColor = value;
                this.OnPropertyChanged("ButtonBackColor");
            }
		}

		[SettingInfo(DisplayName = "Roundness", Category = "OpenGraphButton properties", Description = "Control's roundness of corners.")]
		public int Roundness
		{
			get
			{
				return this.mButtonRoundness;
			}
			set
			{
				this.mButtonRoundness = value;
				this.OnPropertyChanged("Roundness");
			}
		}

		[SettingInfo(DisplayName = "Flat", Category = "OpenGraphButton properties", Description = "Hide shades.")]
		public bool Flat
		{
			get
			{
				return this.mButtonFlat;
			}
			set
            {
                this.mButtonFlat = value;
                this.OnPropertyChanged("Flat");
            }
		}

		[SettingInfo(DisplayName = "Unit", Category = "OpenGraphButton properties", Description = "Controlled property's unit.", Translate = true)]
		public string Unit
		{
			get
			{
				return this.mUnit;
			}
			set
            {
                this.mUnit = value;
                this.OnPropertyChanged("Unit");
            }
		}

		[SettingInfo(DisplayName = "Decimal Places", Category = "OpenGraphButton properties", Description = "Number of decimal places of control property's value to display.")]
		public int DecimalPlaces
		{
			get
			{
				return this.mButtonDecimalPlaces;
			}
			set
			{
				this.mButtonDecimalPlaces = value;
				this.OnPropertyChanged("DecimalPlaces");
			}
		}

		/// <summary>
		/// LabelPropertyName, IsAnalog and WriteInterval are hidden and are written by OnInit from
		/// the referenced log rather than by the user.
		/// </summary>
		[SettingInfo(Hidden = true, OldSerName="mLabePropertyName")]
		public string LabelPropertyName
		{
			get
			{
				return this.mLabelPropertyName;
			}
			set
			{
				this.mLabelPropertyName = value;
                this.OnPropertyChanged("LabelPropertyName");
			}
		}

		[SettingInfo(Hidden = true)]
		public bool IsAnalog
		{
			get
			{
				return this.mIsAnalog;
			}
            set
            {
                this.mIsAnalog = value;
                this.OnPropertyChanged("IsAnalog");
            }
		}

		[SettingInfo(Hidden = true)]
		public int WriteInterval
		{
			get
			{
				return this.mWriteInterval;
			}
            set
            {
                this.mWriteInterval = value;
                this.OnPropertyChanged("WriteInterval");
            }
		}

		/// <summary>
		/// Only CMObjects[0] drives the analog/counter setup; any further plots are not examined
		/// here. base.OnInit runs last, after these settings have been filled in.
		/// </summary>
		protected override void OnInit()
		{
			if (this.CMObjects.Count > 0)
			{
				var plot = this.CMObjects[0];
				plot.Init(this);
			
                if (plot.ReferencedHost != null)
				{
					// The analog and counter checks are two separate ifs, not else-if. A type
					// string containing both substrings would end with the counter settings
					// applied last.
					if (plot.ReferencedHost.NodeObject.TypeString.Contains("AnalogLog"))
					{
						this.IsAnalog = true;
						plot.ReadValues = [(string)"CurrentValue"];
						// LabelPropertyName must be set before SetValueDisplaySettings, because
						// that method looks up value data by this name and returns early if it is
						// blank.
						LabelPropertyName = "CurrentValue";
						// Extended parameters, legend text, unit and decimal places are only
						// initialised when the plot has no ExtendedParameters yet. Parameters that
						// already exist, for example from a saved layout, are kept, and the unit
						// is not recopied.
						if (plot.ExtendedParameters == null)
						{
							plot.ExtendedParameters = new RenriLia.Tasks.Controls.PlotData.AnalogPlotDataUI();
							var ui = (RenriLia.Tasks.Controls.PlotData.AnalogPlotDataUI)plot.ExtendedParameters;
							ui.LegendText = plot.ReferencedHost.Name;
							this.SetValueDisplaySettings(plot.ReferencedHost);
						}
					}
					if (plot.ReferencedHost.NodeObject.TypeString.Contains("CounterLog"))
					{
						this.IsAnalog = false;
						// Counter logs plot TotalValue, whereas analog logs plot CurrentValue.
						plot.ReadValues = [(string)"TotalValue"];
						LabelPropertyName = "TotalValue";
						if (plot.ExtendedParameters == null)
						{
							plot.ExtendedParameters = new RenriLia.Tasks.Controls.PlotData.CounterPlotDataUI();
							var ui = (RenriLia.Tasks.Controls.PlotData.CounterPlotDataUI)plot.ExtendedParameters;
							ui.LegendText = plot.ReferencedHost.Name;
							this.SetValueDisplaySettings(plot.ReferencedHost);
						}
						
						// The write interval is copied only when the host's node object really is
						// a CounterLog. A matching type string on another type leaves
						// WriteInterval unchanged.
						var counter = plot.ReferencedHost.NodeObject as RenriLia.Tasks.CounterLog;
						if (counter != null)
						{
							this.WriteInterval = (int)counter.WriteInterval;
						}
					}
				}
			}
			base.OnInit();
		}
		/// <summary>
		/// Copies the unit into both Unit and YAxisUnits, so the button and the chart axis show the
		/// same unit. It also takes DecimalPlaces from the value data. Nothing changes when the
		/// host is null, the label name is blank, or no value data exists under that name.
		/// </summary>
		private void SetValueDisplaySettings(NodeHost referencedHost)

		{
			if (referencedHost == null || string.IsNullOrWhiteSpace(this.LabelPropertyName))
			{
				return;
			}

			NodeValueData valueData = referencedHost.NodeObject.GetValueData(this.LabelPropertyName);
			if (valueData == null)
			{
				return;
			}

			string unit = this.GetUnit(valueData);
			this.Unit = unit;
			this.YAxisUnits = unit;
			this.DecimalPlaces = valueData.DecimalPlaces;
		}

		/// <summary>
		/// Resolves a unit in fallback order: the value data's own Unit if it is non-empty, then
		/// the Unit of a control cast to IValueDataDouble, then one cast to IValueDataInteger,
		/// otherwise an empty string. Example: if Unit is "" and the control implements
		/// IValueDataDouble with Unit "kWh", the result is "kWh". GetControl(Host) is called
		/// separately for each cast.
		/// </summary>
		private string GetUnit(NodeValueData valueData)
		{
			if (!string.IsNullOrEmpty(valueData.Unit))
			{
				return valueData.Unit;
			}
			BOSCommon.Node.Interfaces.IValueDataDouble doubleVal = valueData.GetControl(Host) as BOSCommon.Node.Interfaces.IValueDataDouble;
			if (doubleVal != null)
			{
				return doubleVal.Unit;
			}
			BOSCommon.Node.Interfaces.IValueDataInteger intVal = valueData.GetControl(Host) as BOSCommon.Node.Interfaces.IValueDataInteger;
			if (intVal != null)
			{
				return intVal.Unit;
			}

			return string.Empty;
		}

		/// <summary>
		/// The editor form type is found by name in the BOSConfig assembly at run time, so this
		/// library needs no compile-time reference to it.
		/// </summary>
		public override void EditObject(NodeHost host)
		{
			base.EditObject(host);

			Type plotEditType = Assembly.Load("BOSConfig").GetType("BOSConfig.Editors.Tasks.Config.DataLoggerEditors.PlotParametersForm");
			object plotEditForm = Activator.CreateInstance(plotEditType);

			MethodInfo cmObjects = plotEditType.GetMethod("ShowCMObjectReferences");
			object[] cmParamaters = [host.Config, this.CMObjects, this];
			// Invoked through ?., so if ShowCMObjectReferences is not found on the type, that step
			// is skipped without error. The argument order must match that method's parameters:
			// config, plot list, this control.
			cmObjects?.Invoke(plotEditForm, cmParamaters);

			// Looks up the parameterless ShowDialog overload; Type.EmptyTypes avoids an ambiguous
			// match with other overloads.
			MethodInfo showMethod = plotEditType.GetMethod("ShowDialog", Type.EmptyTypes);
			showMethod?.Invoke(plotEditForm, []);
		}
	}
}
