/*
 * Exposes a single numeric device value to Alexa as an Alexa.RangeController capability with a
 * fixed minimum and maximum. GetCapability builds the discovery description: the supported range,
 * a text or asset friendly name, and optional open/close or raise/lower mappings that Alexa turns
 * into SetRangeValue directives. HandleDirective writes incoming absolute or relative values
 * through RangeReference, then answers with the current state from GetProperties. Between
 * OnStartAsync and OnStopAsync, every change on RangeReference is pushed to the endpoint as a
 * proactive report. IsSet gates all three paths, so an unconfigured controller advertises nothing
 * and answers NO_SUCH_ENDPOINT.
 */
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;
using ObdaLio.Common.Properties;
using BOSCommon.Helpers;
using BOSCommon.Object.Attributes;


namespace ObdaLio.Common.Interfaces
{
    [Serializable]
    public class AlexaRangeController : AlexaCapabilityInterface
    {
        #region Public Constructors

        /// <summary>
        /// A new controller starts with an empty reference and an empty friendly name, so IsSet
        /// stays false until both are filled in. MaximumValue is 10 and MinimumValue keeps the int
        /// default of 0, so the default advertised range is 0..10.
        /// </summary>
        public AlexaRangeController() : base()
        {
            //Create Default Object
            RangeReference     = new AlexaIntegerProperty();
            AssetSetting       = AlexaAssetSettingEnum.None;
            FriendlyName       = "";
            SemanticsSetting   = SemanticsSettingEnum.None;
            MaximumValue       = 10;
        }

        /// <summary>
        /// All property values come back through the base serialization constructor, so none of the
        /// defaults above are applied here.
        /// </summary>
        public AlexaRangeController(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Int32 and Double sources are both accepted; AdjustRangeValue reads the value back
        /// through Convert.ToInt32, so a Double source is rounded to an int there.
        /// </summary>
        [SettingInfo(DisplayName = "Range Reference", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public AlexaIntegerProperty RangeReference
        {
            get
            {
                return _rangeReference;
            }
            set
            {
                _rangeReference = value;
                OnPropertyChanged(nameof(RangeReference));
            }
        }

        /// <summary>
        /// Together with MaximumValue, this sets the advertised supportedRange and the clamp bounds
        /// used by AdjustRangeValue.
        /// </summary>
        [SettingInfo(DisplayName = "Minimum Value")]
        public int MinimumValue
        {
            get
            {
                return _minimumValue;
            }
            set
            {
                _minimumValue = value;
                OnPropertyChanged(nameof(MinimumValue));
            }
        }

        [SettingInfo(DisplayName = "Maximum Value")]
        public int MaximumValue
        {
            get
            {
                return _maximumValue;
            }
            set
            {
                _maximumValue = value;
                OnPropertyChanged(nameof(MaximumValue));
            }
        }

        [SettingInfo(DisplayName = "Asset", Category = "Friendly Name or Asset")]
        public AlexaAssetSettingEnum AssetSetting
        {
            get
            {
                return _assetSetting;
            }
            set
            {
                _assetSetting = value;
                OnPropertyChanged(nameof(AssetSetting));
            }
        }

        /// <summary>
        /// The editor shows this only while AssetSetting is None, which matches GetCapability and
        /// IsSet: both ignore the text once an asset is chosen.
        /// </summary>
        [SettingInfo(DisplayName = "Friendly Name", Category = "Friendly Name or Asset", FilterPropertyName = "AssetSetting", FilterPropertyValue = AlexaAssetSettingEnum.None)]
        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
            set
            {
                _friendlyName = value;
                OnPropertyChanged(nameof(FriendlyName));
            }
        }

        [SettingInfo(DisplayName = "Use Semantics", Category = "Semantics")]
        public SemanticsSettingEnum SemanticsSetting
        {
            get
            {
                return _semanticsSetting;
            }
            set
            {
                _semanticsSetting = value;
                OnPropertyChanged(nameof(SemanticsSetting));
            }
        }

        /// <summary>
        /// Open and Close are read only when SemanticsSetting is OpenClose. Each becomes the fixed
        /// RangeValue of a SetRangeValue mapping, so "open" sets the reference to OpenValue.
        /// </summary>
        [SettingInfo(DisplayName = "Open Value", Category = "Semantics", FilterPropertyName = "SemanticsSetting", FilterPropertyValue = SemanticsSettingEnum.OpenClose)]
        public int OpenValue
        {
            get
            {
                return _openValue;
            }
            set
            {
                _openValue = value;
                OnPropertyChanged(nameof(OpenValue));
            }
        }

        [SettingInfo(DisplayName = "Close Value", Category = "Semantics", FilterPropertyName = "SemanticsSetting", FilterPropertyValue = SemanticsSettingEnum.OpenClose)]
        public int CloseValue
        {
            get
            {
                return _closeValue;
            }
            set
            {
                _closeValue = value;
                OnPropertyChanged(nameof(CloseValue));
            }
        }

        /// <summary>
        /// Raise and Lower are read only when SemanticsSetting is RaiseLower, and are built the
        /// same way as Open and Close.
        /// </summary>
        [SettingInfo(DisplayName = "Raise Value", Category = "Semantics", FilterPropertyName = "SemanticsSetting", FilterPropertyValue = SemanticsSettingEnum.RaiseLower)]
        public int RaiseValue
        {
            get
            {
                return _raiseValue;
            }
            set
            {
                _raiseValue = value;
                OnPropertyChanged(nameof(RaiseValue));
            }
        }

        [SettingInfo(DisplayName = "Lower Value", Category = "Semantics", FilterPropertyName = "SemanticsSetting", FilterPropertyValue = SemanticsSettingEnum.RaiseLower)]
        public int LowerValue
        {
            get
            {
                return _lowerValue;
            }
            set
            {
                _lowerValue = value;
                OnPropertyChanged(nameof(LowerValue));
            }
        }

        #endregion Public Properties

        #region Public Method

        /// <summary>
        /// The returned string names the capability in discovery. It is also the namespace of the
        /// rangeValue property built in GetProperties.
        /// </summary>
        public override string InterfaceName
        {
            get
            {
                return "Alexa.RangeController";
            }
        }
        #endregion Public Method

        #region Protected Method

        /// <summary>
        /// The handler is attached after the base start completes. From then on, every change of
        /// the referenced value reaches the endpoint as a rangeValue report.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            RangeReference.PropertyChanged += RangeReference_PropertyChanged;
        }

        /// <summary>
        /// This detaches the handler attached in OnStartAsync from whatever object RangeReference
        /// holds at stop time.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            RangeReference.PropertyChanged -= RangeReference_PropertyChanged;
        }

        /// <summary>
        /// Returns null when IsSet fails, so an incomplete controller is left out of discovery.
        /// Otherwise it advertises one retrievable property, rangeValue, with the configured
        /// bounds.
        /// </summary>
        public override AlexaCapability GetCapability()
        {
            if (!IsSet())
                return null;

            AlexaCapability capability = new AlexaCapability(this.InterfaceName);

            // Setup Supported Range Value.
            capability.Properties.Supported.Add(new AlexaSupportedProperty() { Name = "rangeValue" });

            // Setup Proactively Reported. (IF the values will change without the virtual device requesting them then this will be true.)
            capability.Properties.ProactivelyReported = this.ProactivelyReported;

            // Setup if Retrievable ( Has the ability to get the current values when requested. )
            capability.Properties.Retrievable = true;

            AlexaConfiguration config = new AlexaConfiguration();
            config.SupportedRange = new AlexaSupportedRange();
            config.SupportedRange.MaximumValue = MaximumValue;
            config.SupportedRange.MinimumValue = MinimumValue;
            // A precision of 1 means Alexa moves in whole steps. With the defaults, only 0, 1, ...
            // 10 are offered.
            config.SupportedRange.Precision = 1;

            capability.CapabilityResources = new AlexaCapabilityResources();
            AlexaFriendlyName friendly_name = new AlexaFriendlyName();
            // With no asset, the free-text FriendlyName is sent with the en-US locale. Otherwise
            // the asset id is the enum's description text, and FriendlyName is not used.
            if (AssetSetting is AlexaAssetSettingEnum.None)
            {
                friendly_name.Type = "text";
                friendly_name.Value = new AlexaTextValue() { Text = FriendlyName, Locale = "en-US" };
            }
            else
            {
                friendly_name.Type = "asset";
                friendly_name.Value = new AlexaTextValue() { AssetId = AssetSetting.GetEnumDescription() };
            }
            capability.CapabilityResources.FriendlyNames.Add(friendly_name);
            capability.Configuration = config;

            //Check for Semantics
            if (SemanticsSetting is not SemanticsSettingEnum.None)
            {
                capability.Semantics = new AlexaSemantics();
                capability.Semantics.ActionMappings = new List<AlexaActionMapping>();

                if (SemanticsSetting is SemanticsSettingEnum.OpenClose)
                {
                    ////Fire Open Mapping
                    capability.Semantics.ActionMappings.Add(GetActionMapping(OpenValue, AlexaSemanticsActionEnum.Open));

                    ////Fire Close Mapping
                    capability.Semantics.ActionMappings.Add(GetActionMapping(CloseValue, AlexaSemanticsActionEnum.Close));
                    
                }
                else if (SemanticsSetting is SemanticsSettingEnum.RaiseLower)
                {
	                ////Fire Raise Mapping
	                capability.Semantics.ActionMappings.Add(GetActionMapping(RaiseValue, AlexaSemanticsActionEnum.Raise));

	                ////Fire Lower Mapping
	                capability.Semantics.ActionMappings.Add(GetActionMapping(LowerValue, AlexaSemanticsActionEnum.Lower));

                }
            }

            // The instance ties this capability to its property reports. It is null when there is
            // no Host.
            capability.Instance = Instance;

            return capability;
        }

        /// <summary>
        /// SetRangeValue writes the absolute value, and AdjustRangeValue adds a delta to the
        /// current value. Any other directive name changes nothing but still gets a normal
        /// response.
        /// </summary>
        public override AlexaResponse HandleDirective(AlexaDirective directive)
        {
            if (!IsSet())
                return Helpers.AlexaErrorResponseHelper.CreateErrorResponse(directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");

            switch (directive.Header.Name)
            {
                case "SetRangeValue":
                    {
                        if (directive.Payload.RangeValue.HasValue)
                        {
                            // The requested value is passed on as received; unlike the adjust
                            // branch, it is not clamped to MinimumValue or MaximumValue here.
                            RangeReference.SetReferenceValue(directive.Payload.RangeValue.Value);
                            
                        }
                    }
                    break;
                    case "AdjustRangeValue":
                    {
                        if(directive.Payload.RangeValueDelta.HasValue)
                        {
                            double adjustBy = directive.Payload.RangeValueDelta.Value;
                            // The delta is truncated toward zero, then the sum is clamped.
                            // Example: current 8, delta 5.9, range 0..10 gives 8 + 5 = 13, which
                            // is clamped to 10. Current 1, delta -2.7 gives 1 - 2 = -1, which is
                            // clamped to 0.
                            int currentValue = Convert.ToInt32(RangeReference.Value);
                            currentValue += (int)adjustBy;
                            if(currentValue < MinimumValue)
                                currentValue = MinimumValue;
                            if (currentValue > MaximumValue)
                                currentValue = MaximumValue;
                            RangeReference.SetReferenceValue(currentValue);
                        }
                    }
                    break;
            }


            // The response carries the current rangeValue read back after the write, so Alexa sees
            // the stored result.
            AlexaResponse response = Helpers.AlexaResponseHelper.CreateAlexaResponse(directive, "Response", "Alexa");

            response.Context.Properties = this.GetProperties();

            return response;
        }

        /// <summary>
        /// The list always holds exactly one entry, rangeValue, tagged with the same Instance as
        /// the capability.
        /// </summary>
        public override List<AlexaProperty> GetProperties()
        {
            var properties = new List<AlexaProperty>();

            var property = RangeReference.GetProperty(InterfaceName, "rangeValue");
            property.Instance = Instance;
            properties.Add(property);

            return properties;
        }

        /// <summary>
        /// Without an asset, a non-blank friendly name is required. A bound range reference is
        /// always required.
        /// </summary>
        protected override bool IsSet()
        {
            if (AssetSetting is AlexaAssetSettingEnum.None)
            {
                if (string.IsNullOrWhiteSpace(this.FriendlyName))
                    return false;
            }
            if (RangeReference.IsEmpty())
                return false;

            return true;

        }
        #endregion Protected Method

        #region Private Methods
        /// <summary>
        /// Only the value is pushed; the handler's arguments are ignored. Index 0 is safe because
        /// GetProperties always returns one item.
        /// </summary>
        private void RangeReference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            var properties = this.GetProperties();
            Endpoint.OnValueChanged(properties[0],this);
        }

        /// <summary>
        /// This builds one ActionsToDirective mapping. For example, OpenValue 10 with Open yields a
        /// SetRangeValue directive with RangeValue 10.0, triggered by the single action named by
        /// the enum's description.
        /// </summary>
        private AlexaActionMapping GetActionMapping(int mappingValue, AlexaSemanticsActionEnum semanticAction)
        {
            var action = new AlexaActionMapping();

            action.Directive = new AlexaActionMappingDirective();
            action.Directive.Name = "SetRangeValue";
            action.Directive.Payload = new AlexaPayload();
            action.Directive.Payload.RangeValue = (double)mappingValue;
            action.Type = "ActionsToDirective";
            action.Actions = new List<string>
	        {
		        semanticAction.GetEnumDescription()
	        };
            return action;
        }
        #endregion Private Method

        #region Private Properties
        private AlexaIntegerProperty _rangeReference;
        private int _minimumValue;
        private int _maximumValue;
        private AlexaAssetSettingEnum _assetSetting;
        private string _friendlyName;
        private SemanticsSettingEnum _semanticsSetting;
        private int _openValue;
        private int _closeValue;
        private int _raiseValue;
        private int _lowerValue;

        /// <summary>
        /// Host name, or null when no Host is assigned; used as the capability instance and on each
        /// reported property.
        /// </summary>
        private string Instance
        {
	        get
	        {
		        return this.Host?.Name;
	        }
        }
        #endregion Private Properties
    }
}
