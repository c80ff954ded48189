using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Object.Attributes;

namespace SollaRex.Common.Traits
{
    /// <summary>
    /// Maps one boolean reference to the assistant's on/off state and command.
    /// </summary>
    [Serializable]
    public class OnOffTrait : TraitBase
    {
        #region Properties

        private GoogleValueBoolean _onOffReference;

        /// <summary>
        /// get or set the reference to be used for the trait
        /// </summary>
        [SettingInfo(DisplayName = "On/Off", Description = "The basic on and off functionality for any device that has binary on and off.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
        public GoogleValueBoolean OnOffReference
        {
            get { return _onOffReference; }
            set
            {
                _onOffReference = value;
                OnPropertyChanged(nameof(OnOffReference));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of the OnOffTrait
        /// </summary>
        public OnOffTrait()
        {
            OnOffReference = new GoogleValueBoolean();
        }

        /// <summary>
        /// create a new instance of the OnOffTrait
        /// </summary>
        public OnOffTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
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

            OnOffReference.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// execute when the host is asked to stop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            OnOffReference.PropertyChanged -= PropertyChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// get all the attributes (from the trait settings)
        /// </summary>
        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
            {
                return;
            }

            device.Traits.Add("action.devices.traits.OnOff");
        }

        /// <summary>
        /// get all the states (dynamic)
        /// </summary>
        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
            {
                return;
            }

            // The cast assumes the reference yields a boolean; a null or other type throws.
            AddState(jStates, "on", (bool)OnOffReference.GetValue());
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference has to be set
        /// </summary>
        public override bool IsSet()
        {
            if (OnOffReference.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// fulfill command, to force a sever action
        /// </summary>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.OnOff")
            {
                // A missing on parameter throws here before the reference is written.
                bool state = command.Params["on"].ToObject<bool>();
                // The result of the write is returned, so a failed write reaches the assistant.
                return OnOffReference.SetReferenceValue(state);
            }

            return ExecuteStateEnum.SUCCESS;
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                return new List<string>() { "action.devices.commands.OnOff" };
            }
        }

        #endregion
    }
}
