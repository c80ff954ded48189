using SollaRex.Common.Attributes;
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
    /// Maps an integer percentage (0 closed, 100 open) to the OpenClose trait, with optional
    /// inversion applied both when reading and when writing.
    /// </summary>
    [Serializable]
    public class OpenCloseTrait : TraitBase
    {
        #region Properties

        private bool _discreteOnly;
        private GoogleValueInteger _openPercentReference;
        private bool _invertValue;
        private CommandOrQueryOnly _commandOrQuery;

        /// <summary>
        /// get or set the property that indicates the device discrete or not
        /// </summary>
        [SettingInfo(DisplayName = "Discrete Only", Description = "When set to true, this indicates that the device must either be fully open or fully closed (that is, it does not support values between 0% and 100%).")]
        public bool DiscreteOnly
        {
            get { return _discreteOnly; }
            set
            {
                _discreteOnly = value;
                OnPropertyChanged(nameof(DiscreteOnly));
            }
        }

        /// <summary>
        /// get or set the reference to be used for the trait
        /// </summary>
        [SettingInfo(DisplayName = "Open Percent", Description = "Indicates the percentage that a device is opened where 0 is closed and 100 is fully open.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger OpenPercentReference
        {
            get { return _openPercentReference; }
            set
            {
                _openPercentReference = value;
                OnPropertyChanged(nameof(OpenPercentReference));
            }
        }

        /// <summary>
        /// get or set the property that indicates that the device uses inverted percentage values
        /// </summary>
        [SettingInfo(DisplayName = "Invert Value", Description = "When set to true, value 0 is fully open, and value 100 is closed.")]
        public bool InvertValue
        {
            get { return _invertValue; }
            set
            {
                _invertValue = value;
                OnPropertyChanged(nameof(InvertValue));
            }
        }

        /// <summary>
        /// get or set the parameter that indicates if the device can both be commanded and return status (CommandAndQuery),
        /// only be commanded (CommandOnly), or only return state (QueryOnly).
        /// </summary>
        [SettingInfo(DisplayName = "Command Or Query Only")]
        public CommandOrQueryOnly CommandOrQuery
        {
            get { return _commandOrQuery; }
            set
            {
                _commandOrQuery = value;
                OnPropertyChanged(nameof(CommandOrQuery));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of the OpenCloseTrait
        /// </summary>
        public OpenCloseTrait()
        {
            OpenPercentReference = new GoogleValueInteger();
            DiscreteOnly = false;
        }

        /// <summary>
        /// create a new instance of the OpenCloseTrait
        /// </summary>
        public OpenCloseTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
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

            OpenPercentReference.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// execute when the host is asked to stop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            OpenPercentReference.PropertyChanged -= PropertyChanged;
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

            device.AddTrait("action.devices.traits.OpenClose");
            device.AddAttribute("discreteOnlyOpenClose", DiscreteOnly);
            // CommandAndQuery adds neither flag, so the device is both commandable and queryable.
            if (CommandOrQuery == CommandOrQueryOnly.CommandOnly)
            {
                device.AddAttribute("commandOnlyOpenClose", true);
            }
            else if (CommandOrQuery == CommandOrQueryOnly.QueryOnly)
            {
                device.AddAttribute("queryOnlyOpenClose", true);
            }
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

            int value = (int)OpenPercentReference.GetValue();

            // Inversion mirrors the value around 100. For example, a stored 30 is reported as 70.
            if (InvertValue)
            {
                value = 100 - value;
            }

            AddState(jStates, "openPercent", value);
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference has to be set
        /// </summary>
        public override bool IsSet()
        {
            if (OpenPercentReference.Empty)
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
            if (command.Command == "action.devices.commands.OpenClose")
            {
                // The same mirror is applied on write so that reading back gives the requested
                // value. A requested 70 is stored as 30.
                int openPercent = command.Params["openPercent"].ToObject<int>();
                if (InvertValue)
                {
                    openPercent = 100 - openPercent;
                }

                return OpenPercentReference.SetReferenceValue(openPercent);
            }
            else if (command.Command == "action.devices.commands.OpenCloseRelative")
            {
                int openRelativePercent = command.Params["openRelativePercent"].ToObject<int>();
                if (InvertValue)
                {
                    // For a relative change only the sign flips. For example, +20 becomes -20 on
                    // an inverted device.
                    openRelativePercent = openRelativePercent * -1;
                }

                int currentOpenPercent = (int)OpenPercentReference.GetValue();
                // The sum is kept between 0 and 100. With a current value of 90 and a change of +20,
                // 100 is written.
                return OpenPercentReference.SetReferenceValue(Math.Max(0, Math.Min(currentOpenPercent + openRelativePercent, 100)));
            }

            // The result of the write is returned above, so a failed write reaches the assistant;
            // any other command reports success.
            return ExecuteStateEnum.SUCCESS;
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                // Both OpenClose and OpenCloseRelative are declared, matching the handlers above.
                return new List<string>() { "action.devices.commands.OpenClose", "action.devices.commands.OpenCloseRelative" };
            }
        }

        #endregion
    }
}
