/*
 * Represents one device as an Alexa endpoint node and ties its capability controllers to
 * discovery, directive handling, state reports and change reports. OnCreate puts a default
 * instance on every capability property. GetAvailableInterfaces then keeps only the controllers
 * whose GetCapability returns non-null, and discovery, ReportState, directives and property
 * snapshots all start from that list. OnValueChanged queues changed properties under a lock, and a
 * one-shot 2 second timer, created in OnInit, flushes them as a ChangeReport through
 * Host.UsersHost.CallFunction("SendAlexaReport"). ConvertSettings turns flat reference settings
 * into controller objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using ObdaLio.Common;
using ObdaLio.Common.Common;
using ObdaLio.Common.Discovery;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Interfaces;
using ObdaLio.Common.Properties;
using ObdaLio.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using References = BOSCommon.References;

namespace ObdaLio
{
	/// <summary>
	/// The Serializable attribute and the (SerializationInfo, StreamingContext) constructor let the
	/// node be restored through the base class's deserialization path.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "Endpoint", 
		Icon = "Endpoint.svg", 
		Info = "Alexa endpoint node.", 
		Parents = "ObdaLio.Endpoints, ObdaLio; ObdaLio.EndpointsFolder, ObdaLio", 
		SystemNode = false)]
	public class Endpoint : NodeBase, IConvertSettings
	{
		/// <summary>
		/// Pending changes, with at most one entry per Namespace and Name pair, because
		/// OnValueChanged merges repeats. The caller's thread adds to it and the timer thread
		/// drains it, so every access locks on the list itself. It is created in OnInit, so it is
		/// null until then.
		/// </summary>
		private List<AlexaProperty> mChangedProperties;
		/// <summary>
		/// One-shot 2000 ms timer. Each OnValueChanged restarts it, so a batch is sent 2 seconds
		/// after the last change in a burst. OnStopAsync disposes it and sets it to null.
		/// </summary>
		private Timer mChangeReportDelayTimer;

		#region Constructors

		public Endpoint()
		{
		}

		/// <summary>
		/// Deserialization constructor. It sets neither the pending list nor the timer; OnInit
		/// creates both.
		/// </summary>
		public Endpoint(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Runs once when the node is first created. It gives every capability property a fresh
		/// instance, so GetAvailableInterfaces can call GetCapability on each property without a
		/// null check.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			DisplayCategory = AlexaDisplayCategory.OTHER;
			Manufacturer = "bOS";
			Description = "Connected via bOS";

			// Each controller starts unconfigured. Whether it is exposed is decided later by its
			// own GetCapability, not by its presence here.
			PowerController = new AlexaPowerController();
			PowerLevelController = new AlexaPowerLevelController();
			BrightnessController = new AlexaBrightnessController();
			ColorController = new AlexaColorController();
			ColorTemperatureController = new AlexaColorTemperatureController();
			EndpointHealth = new AlexaEndpointHealth();
			LockController = new AlexaLockController();
			PercentageController = new AlexaPercentageController();
			TemperatureSensor = new AlexaTemperatureSensor();
			InputController = new AlexaInputController();
			PlaybackController = new AlexaPlaybackController();
			AlexaSpeaker = new AlexaSpeaker();
			ThermostatController = new AlexaThermostatController();
			SceneController = new AlexaSceneController();
			ChannelController = new AlexaChannelController();
			ContactSensor = new AlexaContactSensor();
			DoorbellEventSource = new AlexaDoorbellEventSource();
			EqualizerController = new AlexaEqualizerController();
			EventDetectionSensor = new AlexaEventDetectionSensor();
			ModeController = new AlexaModeController();
			MotionSensor = new AlexaMotionSensor();
			RangeController = new AlexaRangeController();
			SecurityPanelController = new AlexaSecurityPanelController();
		}

		/// <summary>
		/// Rebuilt on every call from the current controller objects, so a capability configured
		/// after start-up shows up without a restart. The order of the checks is the order of the
		/// list. That order becomes the order of capabilities in discovery and of properties in
		/// reports. For example, with only Power and Brightness configured the result is
		/// [BrightnessController, PowerController]. Each controller property must be non-null when
		/// this runs.
		/// </summary>
		public List<AlexaCapabilityInterface> GetAvailableInterfaces()
		{
			var interfaces = new List<AlexaCapabilityInterface>();

			if (BrightnessController.GetCapability() != null)
			{
				interfaces.Add(BrightnessController);
			}

			if (ColorController.GetCapability() != null)
			{
				interfaces.Add(ColorController);
			}

			if (ColorTemperatureController.GetCapability() != null)
			{
				interfaces.Add(ColorTemperatureController);
			}

			if (EndpointHealth.GetCapability() != null)
			{
				interfaces.Add(EndpointHealth);
			}

			if (InputController.GetCapability() != null)
			{
				interfaces.Add(InputController);
			}

			if (LockController.GetCapability() != null)
			{
				interfaces.Add(LockController);
			}

			if (PercentageController.GetCapability() != null)
			{
				interfaces.Add(PercentageController);
			}

			if (PlaybackController.GetCapability() != null)
			{
				interfaces.Add(PlaybackController);
			}

			if (PowerController.GetCapability() != null)
			{
				interfaces.Add(PowerController);
			}

			if (PowerLevelController.GetCapability() != null)
			{
				interfaces.Add(PowerLevelController);
			}

			if (SceneController.GetCapability() != null)
			{
				interfaces.Add(SceneController);
			}

			if (AlexaSpeaker.GetCapability() != null)
			{
				interfaces.Add(AlexaSpeaker);
			}

			if (TemperatureSensor.GetCapability() != null)
			{
				interfaces.Add(TemperatureSensor);
			}

			if (ThermostatController.GetCapability() != null)
			{
				interfaces.Add(ThermostatController);
			}

			if (ChannelController.GetCapability() != null)
			{
				interfaces.Add(ChannelController);
			}

			if (ContactSensor.GetCapability() != null)
			{
				interfaces.Add(ContactSensor);
			}

			if (DoorbellEventSource.GetCapability() != null)
			{
				interfaces.Add(DoorbellEventSource);
			}

			if (EqualizerController.GetCapability() != null)
			{
				interfaces.Add(EqualizerController);
			}
			
			if (EventDetectionSensor.GetCapability() != null)
			{
				interfaces.Add(EventDetectionSensor);
			}

			if (ModeController.GetCapability() != null)
			{
				interfaces.Add(ModeController);
			}

			if (MotionSensor.GetCapability() != null)
			{
				interfaces.Add(MotionSensor);
			}

			if (RangeController.GetCapability() != null)
			{
				interfaces.Add(RangeController);
			}

			if (SecurityPanelController.GetCapability() != null)
			{
				interfaces.Add(SecurityPanelController);
			}

			return interfaces;
		}

		#endregion

		#region Settings

		private string name;
		/// <summary>
		/// Read-only setting filled by GetName in OnInit and Rename. It is the friendly name sent
		/// in discovery.
		/// </summary>
		[NodeSetting(DisplayName = "Name", ReadOnly = true)]
		public string Name
		{
			get { return name; }
			set 
			{
				name = value;
				OnPropertyChanged();
			}
		}

		private string displayName;
		/// <summary>
		/// GetName prefers this over Host.Name when it is not null or empty. Editing it does not
		/// change Name until OnInit or Rename runs again.
		/// </summary>
		[NodeSetting(Description = "The name used by the customer to identify the device. This value cannot exceed 128 characters and should not contain special characters or punctuation.")]
		public string DisplayName
		{
			get { return displayName; }
			set 
			{
				displayName = value;
				OnPropertyChanged();
			}
		}

		private string description;
		/// <summary>
		/// If this is blank when GetDiscoveryEndpoint runs, that method writes the default text
		/// back into it.
		/// </summary>
		[NodeSetting(Description = "A human-readable description of the device. This value cannot exceed 128 characters. The description should contain the manufacturer name or how the device is connected. This value is required.")]
		public string Description
		{
			get { return description; }
			set 
			{
				description = value;
				OnPropertyChanged();
			}
		}

		private string manufacturer;
		/// <summary>
		/// Hidden from the settings UI. OnCreate sets it and GetDiscoveryEndpoint passes it as the
		/// manufacturer.
		/// </summary>
		[NodeSetting(Hidden = true)]
		public string Manufacturer
		{
			get { return manufacturer; }
			set 
			{
				manufacturer = value;
				OnPropertyChanged();
			}
		}

		private AlexaDisplayCategory displayCategory;
		/// <summary>
		/// Sent in discovery as a single-element category list.
		/// </summary>
		[NodeSetting(DisplayName = "Alexa Display Category", Description = "Indicates how the device should display in the Alexa app. The specified category determines the icon and device details displayed in the Alexa app.")]
		public AlexaDisplayCategory DisplayCategory
		{
			get { return displayCategory; }
			set 
			{
				displayCategory = value;
				OnPropertyChanged();
			}
		}

		private AlexaBrightnessController brightnessController;
		/// <summary>
		/// Like every controller setting below, assigning it raises OnPropertyChanged, and the new
		/// object takes effect at the next GetAvailableInterfaces call. The property names match
		/// the setting names that ConvertSettings emits, such as "BrightnessController".
		/// </summary>
		[NodeSetting(DisplayName = "Brightness Controller", Category = "Device")]
		public AlexaBrightnessController BrightnessController
		{
			get { return brightnessController; }
			set 
			{
				brightnessController = value;
				OnPropertyChanged();
			}
		}

		private AlexaChannelController channelController;
		[NodeSetting(DisplayName = "Channel Controller", Category = "Device")]
		public AlexaChannelController ChannelController
		{
			get { return channelController; }
			set 
			{
				channelController = value;
				OnPropertyChanged();
			}
		}

		private AlexaColorController colorController;
		[NodeSetting(DisplayName = "Color Controller", Category = "Device")]
		public AlexaColorController ColorController
		{
			get { return colorController; }
			set 
			{
				colorController = value;
				OnPropertyChanged();
			}
		}

		private AlexaColorTemperatureController colorTemperatureController;
		[NodeSetting(DisplayName = "Color Temperature Controller", Category = "Device")]
		public AlexaColorTemperatureController ColorTemperatureController
		{
			get { return colorTemperatureController; }
			set 
			{
				colorTemperatureController = value;
				OnPropertyChanged();
			}
		}

		private AlexaContactSensor contactSensor;
		[NodeSetting(DisplayName = "Contact Sensor", Category = "Device")]
		public AlexaContactSensor ContactSensor
		{
			get { return contactSensor; }
			set 
			{
				contactSensor = value;
				OnPropertyChanged();
			}
		}

		private AlexaDoorbellEventSource doorbellEventSource;
		[NodeSetting(DisplayName = "Doorbell Event", Category = "Device")]
		public AlexaDoorbellEventSource DoorbellEventSource
		{
			get { return doorbellEventSource; }
			set 
			{
				doorbellEventSource = value;
				OnPropertyChanged();
			}
		}

		private AlexaEndpointHealth endpointHealth;
		[NodeSetting(DisplayName = "Endpoint Health", Category = "Device")]
		public AlexaEndpointHealth EndpointHealth
		{
			get { return endpointHealth; }
			set 
			{
				endpointHealth = value;
				OnPropertyChanged();
			}
		}

		private AlexaEqualizerController equalizerController;
		[NodeSetting(DisplayName = "Equalizer Controller", Category = "Device")]
		public AlexaEqualizerController EqualizerController
		{
			get { return equalizerController; }
			set 
			{
				equalizerController = value;
				OnPropertyChanged();
			}
		}

		private AlexaEventDetectionSensor eventDetectionSensor;
		[NodeSetting(DisplayName = "Event Detection Sensor", Category = "Device")]
		public AlexaEventDetectionSensor EventDetectionSensor
		{
			get { return eventDetectionSensor; }
			set 
			{
				eventDetectionSensor = value;
				OnPropertyChanged();
			}
		}

		private AlexaInputController inputController;
		[NodeSetting(DisplayName = "Input Controller", Category = "Device")]
		public AlexaInputController InputController
		{
			get { return inputController; }
			set 
			{
				inputController = value;
				OnPropertyChanged();
			}
		}

		private AlexaLockController lockController;
		[NodeSetting(DisplayName = "Lock Controller", Category = "Device")]
		public AlexaLockController LockController
		{
			get { return lockController; }
			set 
			{
				lockController = value;
				OnPropertyChanged();
			}
		}

		private AlexaModeController modeController;
		[NodeSetting(DisplayName = "Mode Controller", Category = "Device")]
		public AlexaModeController ModeController
		{
			get { return modeController; }
			set 
			{
				modeController = value;
				OnPropertyChanged();
			}
		}

		private AlexaMotionSensor motionSensor;
		[NodeSetting(DisplayName = "Motion Sensor", Category = "Device")]
		public AlexaMotionSensor MotionSensor
		{
			get { return motionSensor; }
			set 
			{
				motionSensor = value;
				OnPropertyChanged();
			}
		}

		private AlexaPercentageController percentageController;
		[NodeSetting(DisplayName = "Percentage Controller", Category = "Device")]
		public AlexaPercentageController PercentageController
		{
			get { return percentageController; }
			set 
			{
				percentageController = value;
				OnPropertyChanged();
			}
		}

		private AlexaPlaybackController playbackController;
		[NodeSetting(DisplayName = "Playback Controller", Category = "Device")]
		public AlexaPlaybackController PlaybackController
		{
			get { return playbackController; }
			set 
			{
				playbackController = value;
				OnPropertyChanged();
			}
		}

		private AlexaPowerController powerController;
		/// <summary>
		/// ConvertSettings fills this through a setting named "PowerController", built from a
		/// legacy "PowerReference".
		/// </summary>
		[NodeSetting(DisplayName = "Power Controller", Category = "Device")]
		public AlexaPowerController PowerController
		{
			get { return powerController; }
			set 
			{
				powerController = value;
				OnPropertyChanged();
			}
		}

		private AlexaPowerLevelController powerLevelController;
		[NodeSetting(DisplayName = "Power Level Controller", Category = "Device")]
		public AlexaPowerLevelController PowerLevelController
		{
			get { return powerLevelController; }
			set 
			{
				powerLevelController = value;
				OnPropertyChanged();
			}
		}

		private AlexaRangeController rangeController;
		[NodeSetting(DisplayName = "Range Controller", Category = "Device")]
		public AlexaRangeController RangeController
		{
			get { return rangeController; }
			set 
			{
				rangeController = value;
				OnPropertyChanged();
			}
		}

		private AlexaSceneController sceneController;
		[NodeSetting(DisplayName = "Scene Controller", Category = "Device")]
		public AlexaSceneController SceneController
		{
			get { return sceneController; }
			set 
			{
				sceneController = value;
				OnPropertyChanged();
			}
		}

		private AlexaSecurityPanelController securityPanelController;
		[NodeSetting(DisplayName = "Security Panel Controller", Category = "Device")]
		public AlexaSecurityPanelController SecurityPanelController
		{
			get { return securityPanelController; }
			set 
			{
				securityPanelController = value;
				OnPropertyChanged();
			}
		}

		private AlexaSpeaker alexaSpeaker;
		/// <summary>
		/// The property is named AlexaSpeaker rather than Speaker. ConvertSettings emits a setting
		/// with that exact name.
		/// </summary>
		[NodeSetting(DisplayName = "Speaker", Category = "Device")]
		public AlexaSpeaker AlexaSpeaker
		{
			get { return alexaSpeaker; }
			set 
			{
				alexaSpeaker = value;
				OnPropertyChanged();
			}
		}

		private AlexaTemperatureSensor temperatureSensor;
		[NodeSetting(DisplayName = "Temperature Sensor", Category = "Device")]
		public AlexaTemperatureSensor TemperatureSensor
		{
			get { return temperatureSensor; }
			set 
			{
				temperatureSensor = value;
				OnPropertyChanged();
			}
		}

		private AlexaThermostatController thermostatController;
		[NodeSetting(DisplayName = "Thermostat Controller", Category = "Device")]
		public AlexaThermostatController ThermostatController
		{
			get { return thermostatController; }
			set 
			{
				thermostatController = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Must run before OnValueChanged or the timer callback. Both depend on the list and the
		/// timer created here, and locking a null list throws.
		/// </summary>
		protected override void OnInit()
		{
			base.OnInit();
			// Name is computed after base.OnInit so that GetName can fall back to Host.Name.
			Name = GetName();
			mChangedProperties = new List<AlexaProperty>();
			// With AutoReset false the timer fires once per Start, so one burst of changes gives
			// one report.
			mChangeReportDelayTimer = new Timer(2000) { AutoReset = false };
			// A System.Timers.Timer without a SynchronizingObject raises Elapsed on a thread-pool
			// thread, which is why the pending list is locked.
			mChangeReportDelayTimer.Elapsed += OnChangeReportDelay;
		}
		/// <summary>
		/// Unhooks, stops and disposes the timer. Changes still queued in mChangedProperties are
		/// not sent.
		/// </summary>
		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			// The null check makes a second stop skip this block.
			if (mChangeReportDelayTimer != null)
			{
				mChangeReportDelayTimer.Elapsed -= OnChangeReportDelay;
				mChangeReportDelayTimer.Stop();
				mChangeReportDelayTimer.Dispose();
				mChangeReportDelayTimer = null;
			}
		}

		/// <summary>
		/// After the base class renames the host, this recomputes Name so that a Host.Name fallback
		/// picks up the new name.
		/// </summary>
		public override void Rename()
		{
			base.Rename();
			Name = GetName();
		}

		/// <summary>
		/// Collects one capability per available interface. It adds the base "Alexa" capability,
		/// with null Properties, only when at least one other capability exists. With Power and
		/// Brightness configured the endpoint therefore lists three capabilities, and with none
		/// configured it lists zero. The endpoint id is the host's Guid as a string.
		/// </summary>
		public DiscoveryEndpoint GetDiscoveryEndpoint()
		{ 
			var capabilties = new List<AlexaCapability>();
			var availableInterfaces = GetAvailableInterfaces();
			foreach (var availableInterface in availableInterfaces)
			{
				capabilties.Add(availableInterface.GetCapability());
			}

			if (capabilties.Count > 0)
			{
				var capabilty = new AlexaCapability("Alexa") { Properties = null };
				capabilties.Add(capabilty);
			}

			// Writing Description here also raises OnPropertyChanged, so this read has a side
			// effect on the stored setting.
			if (string.IsNullOrWhiteSpace(Description))
			{
				Description = "Connected via bOS";
			}

			// Uses the node's Name, not DisplayName, as the friendly name.
			return new DiscoveryEndpoint(Host.Guid.ToString(), Manufacturer, Name, Description, new List<AlexaDisplayCategory> { DisplayCategory }, capabilties);
		}

		/// <summary>
		/// Only a directive in the "Alexa" namespace named "ReportState" is answered from the full
		/// property snapshot. Every other directive goes to the matching capability interface. The
		/// request, its Directive and its Header must be non-null.
		/// </summary>
		public AlexaResponse HandleRequest(AlexaRequest request)
		{ 
			if (request.Directive.Header.Namespace == "Alexa" && request.Directive.Header.Name == "ReportState")
			{
				return GetReportState(request);
			}
			return HandleDirective(request);
		}

		/// <summary>
		/// Ignores changes from interfaces that are not proactively reported. Otherwise it merges
		/// the change by Namespace and Name and restarts the delay timer. For example, brightness
		/// set to 40 and then to 60 within 2 seconds leaves one entry whose value is 60. The first
		/// property object passed in is the one kept, and later values are copied into it through
		/// UpdateValue.
		/// </summary>
		public void OnValueChanged(AlexaProperty property, AlexaCapabilityInterface capabilityInterface)
		{
			//Do not report proativly for some capabilities
			if (!capabilityInterface.ProactivelyReported)
			{
				return;
			}

			// Check if there is not change allready for the same property, if its there just update the value that need to change
			lock (mChangedProperties)
			{
				// SingleOrDefault cannot find two matches here, because entries are only added
				// when no match exists.
				var propertyChanges = mChangedProperties.SingleOrDefault(x => x.Namespace == property.Namespace && x.Name == property.Name);
				if (propertyChanges != null)
				{
					propertyChanges.UpdateValue(property.Value);
				}
				else
				{
					mChangedProperties.Add(property);
				}
			}
			// Restart timer, the idea is to combine change reports that comes right after each other
			mChangeReportDelayTimer.Stop();
			// Stop and then Start resets the 2 second window instead of letting an earlier
			// countdown fire mid-burst. This runs outside the lock because the timer is not part
			// of the shared list.
			mChangeReportDelayTimer.Start();
		}
		
		/// <summary>
		/// Events such as a doorbell press go out at once as an EventReport, without the batching
		/// delay that value changes get.
		/// </summary>
		public void OnAlexaEvent(string nameSpace, string name, string cause)
		{
			var eventReport = new EventReport(this, nameSpace, name, cause);
			Host.UsersHost.CallFunction("SendAlexaReport", eventReport);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Builds a StateReport in the "Alexa" namespace from the directive. Its context carries
		/// the properties of every available interface, in GetAvailableInterfaces order.
		/// </summary>
		private AlexaResponse GetReportState(AlexaRequest request)
		{
			var response =  AlexaResponseHelper.CreateAlexaResponse(request.Directive, "StateReport", "Alexa");
			response.Context.Properties = GetAllProperties();
			return response;
		}

		/// <summary>
		/// Finds the available interface whose InterfaceName equals the directive's namespace. If
		/// none matches, it returns an INVALID_DIRECTIVE error, so a controller that is present but
		/// unconfigured is treated as unsupported. SingleOrDefault throws if two available
		/// interfaces share a name.
		/// </summary>
		private AlexaResponse HandleDirective(AlexaRequest request)
		{
			var availableInterfaces = GetAvailableInterfaces();
			var interfaceSupported = availableInterfaces.SingleOrDefault(x => x.InterfaceName == request.Directive.Header.Namespace);
			if (interfaceSupported == null)
			{
				 return AlexaErrorResponseHelper.CreateErrorResponse(request.Directive, AlexaErrorResponseEnum.INVALID_DIRECTIVE, "Unsupported namespace.");
			}
			// The interface's own handler builds the response.
			var response = interfaceSupported.HandleDirective(request.Directive);
			// When there is a context, its properties are replaced with a full snapshot, so the
			// reply reports every capability's state and not only the one just changed. A null
			// response, or one without a context, is returned as is.
			if (response?.Context != null)
			{
				response.Context.Properties = GetAllProperties();
			}
			return response;
		}

		private void OnChangeReportDelay(object sender, ElapsedEventArgs e)
		{
			// The pending list is copied and cleared under a lock, and the report is built from
			// the copy. The handler runs on a timer thread, while OnValueChanged can add to the
			// same list from the caller's thread.
			List<AlexaProperty> pendingProperties;
			lock (mChangedProperties)
			{
				pendingProperties = new List<AlexaProperty>(mChangedProperties);
				mChangedProperties.Clear();
			}
			// Because the report is built from the copy, changes that arrive while it is being
			// sent start a new batch and a new timer window.
			var changeReport = new ChangeReport(this, pendingProperties);
			Host.UsersHost.CallFunction("SendAlexaReport", changeReport);
		}

		/// <summary>
		/// Returns DisplayName when it is not null or empty, and otherwise the host's name. A
		/// DisplayName of only spaces counts as set and is returned as is. For example, DisplayName
		/// "" and host "Kitchen Lamp" gives "Kitchen Lamp".
		/// </summary>
		private string GetName()
		{
			if (!string.IsNullOrEmpty(DisplayName))
			{
				return DisplayName;
			}
			return Host.Name;
		}

		/// <summary>
		/// Concatenates the properties of every available interface in list order. It is recomputed
		/// on each call, so it reflects current values.
		/// </summary>
		private List<AlexaProperty> GetAllProperties()
		{
			var properties = new List<AlexaProperty>();
			var availableInterfaces = GetAvailableInterfaces();
			foreach (var availableInterface in availableInterfaces)
			{
				properties.AddRange(availableInterface.GetProperties());
			}
			return properties;
		}
		#endregion

		/// <summary>
		/// Maps flat reference settings onto the controller settings. Each new setting is appended
		/// to the same input list, and the old entries are left in place. Every lookup takes the
		/// first entry with the name and casts it with as, so an entry of the wrong reference type
		/// is treated as absent. For example, a PowerReference with ObjectName "Lamp" and
		/// PropertyName "On" yields a PowerController whose AlexaPowerStateProperty copies those
		/// two names.
		/// </summary>
		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			var powerReference = (input.FirstOrDefault(x => x.Name == "PowerReference")?.Value as References.ValueReference);
			if (powerReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "PowerController",
					Value = new AlexaPowerController
					{
						PowerReference = new AlexaPowerStateProperty { ObjectName = powerReference.ObjectName, PropertyName = powerReference.PropertyName }
					},
					ValueType = typeof(AlexaPowerController)

				});
			}
			// Power level, brightness, color temperature and percentage all map to
			// AlexaIntegerProperty. Only the object and property names are carried over.
			var powerLevelReference = (input.FirstOrDefault(x => x.Name == "PowerLevelReference")?.Value as References.ValueReference);
			if (powerLevelReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "PowerLevelController",
					Value = new AlexaPowerLevelController
					{
						PowerLevelReference = new AlexaIntegerProperty { ObjectName = powerLevelReference.ObjectName, PropertyName = powerLevelReference.PropertyName }
					},
					ValueType = typeof(AlexaPowerLevelController)

				});
			}
			var brightnessReference = (input.FirstOrDefault(x => x.Name == "BrightnessReference")?.Value as References.ValueReference);
			if (brightnessReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "BrightnessController",
					Value = new AlexaBrightnessController
					{
						BrightnessReference = new AlexaIntegerProperty { ObjectName = brightnessReference.ObjectName, PropertyName = brightnessReference.PropertyName }
					},
					ValueType = typeof(AlexaBrightnessController)

				});
			}
			var colorReference = (input.FirstOrDefault(x => x.Name == "ColorReference")?.Value as References.ValueReference);
			if (colorReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "ColorController",
					Value = new AlexaColorController
					{
						ColorReference = new AlexaColorProperty { ObjectName = colorReference.ObjectName, PropertyName = colorReference.PropertyName }
					},
					ValueType = typeof(AlexaColorController)

				});
			}
			var colorTemperatureReference = (input.FirstOrDefault(x => x.Name == "ColorTemperatureReference")?.Value as References.ValueReference);
			if (colorTemperatureReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "ColorTemperatureController",
					Value = new AlexaColorTemperatureController
					{
						ColorTemperatureReference = new AlexaIntegerProperty { ObjectName = colorTemperatureReference.ObjectName, PropertyName = colorTemperatureReference.PropertyName }
					},
					ValueType = typeof(AlexaColorTemperatureController)

				});
			}
			// Endpoint health maps to AlexaConnectivityProperty, and lock maps to
			// AlexaLockStateProperty.
			var endpointHealthReference = (input.FirstOrDefault(x => x.Name == "EndpointHealthReference")?.Value as References.ValueReference);
			if (endpointHealthReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "EndpointHealth",
					Value = new AlexaEndpointHealth
					{
						EndpointHealthReference = new AlexaConnectivityProperty { ObjectName = endpointHealthReference.ObjectName, PropertyName = endpointHealthReference.PropertyName }
					},
					ValueType = typeof(AlexaEndpointHealth)

				});
			}
			var lockReference = (input.FirstOrDefault(x => x.Name == "LockReference")?.Value as References.ValueReference);
			if (lockReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "LockController",
					Value = new AlexaLockController
					{
						LockReference = new AlexaLockStateProperty { ObjectName = lockReference.ObjectName, PropertyName = lockReference.PropertyName }
					},
					ValueType = typeof(AlexaLockController)

				});
			}
			var percentageReference = (input.FirstOrDefault(x => x.Name == "PercentageReference")?.Value as References.ValueReference);
			if (percentageReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "PercentageController",
					Value = new AlexaPercentageController
					{
						PercentageReference = new AlexaIntegerProperty { ObjectName = percentageReference.ObjectName, PropertyName = percentageReference.PropertyName }
					},
					ValueType = typeof(AlexaPercentageController)

				});
			}
			var temperatureSensorReference = (input.FirstOrDefault(x => x.Name == "TemperatureSensorReference")?.Value as References.ValueReference);
			if (temperatureSensorReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "TemperatureSensor",
					Value = new AlexaTemperatureSensor
					{
						TemperatureSensorReference = new AlexaTemperatureProperty { ObjectName = temperatureSensorReference.ObjectName, PropertyName = temperatureSensorReference.PropertyName }
					},
					ValueType = typeof(AlexaTemperatureSensor)

				});
			}
			// Input maps to AlexaBOSEnumProperty.
			var inputReference = (input.FirstOrDefault(x => x.Name == "InputReference")?.Value as References.ValueReference);
			if (inputReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "InputController",
					Value = new AlexaInputController
					{
						InputReference = new AlexaBOSEnumProperty { ObjectName = inputReference.ObjectName, PropertyName = inputReference.PropertyName }
					},
					ValueType = typeof(AlexaInputController)

				});
			}
			// Playback is keyed on PlayReference alone. The other seven function references are
			// optional and become null when absent. Function references are passed through as they
			// are, not wrapped in property objects.
			var playReference = (input.FirstOrDefault(x => x.Name == "PlayReference")?.Value as References.FunctionReference);
			if (playReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "PlaybackController",
					Value = new AlexaPlaybackController
					{
						PlayReference = playReference,
						PauseReference = input.FirstOrDefault(x => x.Name == "PauseReference")?.Value as References.FunctionReference,
						StopReference = input.FirstOrDefault(x => x.Name == "StopReference")?.Value as References.FunctionReference,
						StartOverReference = input.FirstOrDefault(x => x.Name == "StartOverReference")?.Value as References.FunctionReference,
						PreviousReference = input.FirstOrDefault(x => x.Name == "PreviousReference")?.Value as References.FunctionReference,
						NextReference = input.FirstOrDefault(x => x.Name == "NextReference")?.Value as References.FunctionReference,
						FastForwardReference = input.FirstOrDefault(x => x.Name == "FastForwardReference")?.Value as References.FunctionReference,
						RewindReference = input.FirstOrDefault(x => x.Name == "RewindReference")?.Value as References.FunctionReference,
						
					},
					ValueType = typeof(AlexaPlaybackController)

				});
			}
			// A speaker is added only when both the volume and the mute reference exist. With only
			// one of them, no AlexaSpeaker setting is produced.
			var volumeReference = (input.FirstOrDefault(x => x.Name == "VolumeReference")?.Value as References.ValueReference);
			if (volumeReference != null)
			{
				var muteReference = (input.FirstOrDefault(x => x.Name == "MuteReference")?.Value as References.ValueReference);
				if (muteReference != null)
				{
					input.Add(new NodeSettingData
					{
						Name = "AlexaSpeaker",
						Value = new AlexaSpeaker
						{
							VolumeReference = new AlexaIntegerProperty { ObjectName = volumeReference.ObjectName, PropertyName = volumeReference.PropertyName },
							MuteReference = new AlexaBooleanProperty { ObjectName = muteReference.ObjectName, PropertyName = muteReference.PropertyName }
						},
						ValueType = typeof(AlexaSpeaker)

					});
				}
			}
			// A thermostat is added only when all four references are present. The setpoints
			// become AlexaTemperatureProperty and the mode becomes AlexaStringProperty.
			var targetSetpointReference = (input.FirstOrDefault(x => x.Name == "TargetSetpointReference")?.Value as References.ValueReference);
			if (targetSetpointReference != null)
			{
				var lowerSetpointReference = (input.FirstOrDefault(x => x.Name == "LowerSetpointReference")?.Value as References.ValueReference);
				if (lowerSetpointReference != null)
				{
					var upperSetpointReference = (input.FirstOrDefault(x => x.Name == "UpperSetpointReference")?.Value as References.ValueReference);
					if (upperSetpointReference != null)
					{
						var thermostatModeReference = (input.FirstOrDefault(x => x.Name == "ThermostatModeReference")?.Value as References.ValueReference);
						if (thermostatModeReference != null)
						{
							input.Add(new NodeSettingData
							{
								Name = "ThermostatController",
								Value = new AlexaThermostatController
								{
									TargetSetpointReference = new AlexaTemperatureProperty { ObjectName = targetSetpointReference.ObjectName, PropertyName = targetSetpointReference.PropertyName },
									LowerSetpointReference = new AlexaTemperatureProperty { ObjectName = lowerSetpointReference.ObjectName, PropertyName = lowerSetpointReference.PropertyName },
									UpperSetpointReference = new AlexaTemperatureProperty { ObjectName = upperSetpointReference.ObjectName, PropertyName = upperSetpointReference.PropertyName },
									ThermostatModeReference = new AlexaStringProperty { ObjectName = thermostatModeReference.ObjectName, PropertyName = thermostatModeReference.PropertyName }
								},
								ValueType = typeof(AlexaThermostatController)

							});
						}
					}
				}
			}
			// A scene uses its FunctionReference directly, like playback.
			var sceneReference = (input.FirstOrDefault(x => x.Name == "SceneReference")?.Value as References.FunctionReference);
			if (sceneReference != null)
			{
				input.Add(new NodeSettingData
				{
					Name = "SceneController",
					Value = new AlexaSceneController
					{
						SceneReference = sceneReference
					},
					ValueType = typeof(AlexaSceneController)

				});
			}
			// Returns the same list instance that was passed in, now with the added entries.
			return input;
		}
	}
}
