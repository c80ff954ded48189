using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits
{
    /// <summary>
    /// Maps one building-control enum value to a single assistant mode whose name is the referenced
    /// host's name and whose settings are the enum's status texts.
    /// </summary>
    [Serializable]
    public class ModesTrait : TraitBase
    {
        #region Properties

        private GoogleValueBOSEnum _modesReference;
        private LanguageEnum _language;
        private bool _ordered;

        /// <summary>
        /// get or set the Reference where golden (BOSEnums) values are getting read or written to
        /// </summary>
        [SettingInfo(DisplayName = "Modes Enum", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
        public GoogleValueBOSEnum ModesReference
        {
            get { return _modesReference; }
            set
            {
                _modesReference = value;
                OnPropertyChanged(nameof(ModesReference));
            }
        }

        /// <summary>
        /// get or set the current set language for this modes trait
        /// </summary>
        [SettingInfo(DisplayName = "Language", Description = "Language in which modes are.")]
        public LanguageEnum Language
        {
            get { return _language; }
            set
            {
                _language = value;
                OnPropertyChanged(nameof(Language));
            }
        }

        /// <summary>
        /// get or set the current set state of ordered.
        /// If this is set to true, additional grammar for increase/decrease logic will apply,
        /// in the order (increasing) of the settings array
        /// </summary>
        [SettingInfo(DisplayName = "Ordered", Description = "If this is set to true, additional grammar for increase/decrease logic will apply, in the order (increasing) of the settings array.")]
        public bool Ordered
        {
            get { return _ordered; }
            set
            {
                _ordered = value;
                OnPropertyChanged(nameof(Ordered));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of ModesTrait
        /// </summary>
        public ModesTrait()
        {
            ModesReference = new GoogleValueBOSEnum();
            Language = LanguageEnum.English;
            Ordered = false;
        }

        /// <summary>
        /// create a new instance of ModesTrait
        /// </summary>
        public ModesTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
            : base(info, contex)
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// execute when the host is asked to start
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            ModesReference.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// execute when the host is asked to stop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            ModesReference.PropertyChanged -= PropertyChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// get the attributes of a trait (from the trait settings)
        /// </summary>
        public override void GetAttributes(GoogleDevice device)
        {
            // An unset trait adds nothing, so the device is not advertised with the Modes trait at
            // all.
            if (!IsSet())
            {
                return;
            }

            device.Traits.Add("action.devices.traits.Modes");

            // The cast assumes the referenced value is a BOSEnum; any other type throws here.
            BOSEnum referenceValues = (BOSEnum)ModesReference.Value;

            // Only one mode is published, and its name is the key that state reports and SetModes
            // commands must use.
            AvailableMode availableMode = new AvailableMode(ModesReference.ReferencedHost.Name, Ordered, Language);
            foreach (EnumItem item in referenceValues.StatusValues)
            {
                availableMode.AddSetting(item.Text, Language);
            }
            device.Attributes.Add("availableModes", JToken.FromObject(new List<AvailableMode>() { availableMode }));
        }

        /// <summary>
        /// get the states of a trait (dynamic)
        /// </summary>
        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
            {
                return;
            }

            Dictionary<string, string> currentModeSettings = new Dictionary<string, string>();
            // The current value is sent as its string form, so it has to match one of the setting
            // names published in the attributes.
            currentModeSettings.Add(ModesReference.ReferencedHost.Name, ModesReference.GetValue().ToString());

            AddState(jStates, "currentModeSettings", JToken.FromObject(currentModeSettings));
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// execute an executeRequest command
        /// </summary>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.SetModes")
            {
                // A missing updateModeSettings key throws before any lookup runs.
                Dictionary<string, string> updateModeSettings = command.Params["updateModeSettings"].ToObject<Dictionary<string, string>>();
                // Only this trait's own mode name is honoured. A request that names only other
                // modes is an ERROR, not a silent success.
                if (updateModeSettings.ContainsKey(ModesReference.ReferencedHost.Name))
                {
                    ModesReference.SetReferenceValue(updateModeSettings[ModesReference.ReferencedHost.Name]);
                }
                else
                {
                    return ExecuteStateEnum.ERROR;
                }
            }
            // Any command other than SetModes falls through and reports SUCCESS without changing
            // anything.
            return ExecuteStateEnum.SUCCESS;
        }

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference must be set
        /// </summary>
        public override bool IsSet()
        {
            if (ModesReference.Empty)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                return new List<string>() { "action.devices.commands.SetModes" };
            }
        }

        #endregion
    }
}
