using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace SollaRex.Common.Traits
{
    /// <summary>
    /// Exposes a host function as the assistant Reboot command. There is no state to report.
    /// </summary>
    [Serializable]
    public class RebootTrait : TraitBase
    {
        #region Properties

        private FunctionReference _rebootFunctionReference;

        /// <summary>
        /// get or set the host function to be used for the trait
        /// </summary>
        [SettingInfo(DisplayName = "Reboot")]
        public FunctionReference RebootFunctionReference
        {
            get { return _rebootFunctionReference; }
            set
            {
                _rebootFunctionReference = value;
                OnPropertyChanged(nameof(RebootFunctionReference));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of the RebootTrait
        /// </summary>
        public RebootTrait()
        {
            RebootFunctionReference = new FunctionReference();
        }

        /// <summary>
        /// create a new instance of the RebootTrait
        /// </summary>
        public RebootTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
            : base(info, contex)
        {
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

            device.Traits.Add("action.devices.traits.Reboot");
        }

        /// <summary>
        /// get all the states (dynamic)
        /// </summary>
        public override void GetStates(JObject jStates)
        {
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference modes to be set
        /// </summary>
        public override bool IsSet()
        {
            // An unset function reference keeps the Reboot trait out of the device attributes.
            if (RebootFunctionReference.Empty)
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
            if (command.Command == "action.devices.commands.Reboot")
            {
                // The function is started on a new thread and not awaited, so SUCCESS means only
                // that it was started, not that it finished.
                RebootFunctionReference.ExecuteFunctionNewThread();
            }

            return ExecuteStateEnum.SUCCESS;
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                return new List<string>() { "action.devices.commands.Reboot" };
            }
        }

        #endregion
    }
}
