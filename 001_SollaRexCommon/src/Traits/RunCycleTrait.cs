/*
 * Describes a device's run cycle for Google Smart Home as the RunCycle trait. It has no commands
 * and only reports state. The settings hold references to the current and optional next cycle
 * names, a language, and two optional remaining-time values. While the trait is started, changes
 * in those referenced values reach its PropertyChanged handler. IsSet gates both GetAttributes and
 * GetStates on the current cycle reference. GetStates reads the references' values into the
 * currentRunCycle object and the remaining-time states.
 */
using BOSCommon.Object.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using SollaRex.Common.States;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class RunCycleTrait : TraitBase
    {
        private GoogleValueString _currentCycleReference;
        private GoogleValueString _nextCycleReference;
        /// <summary>
        /// A plain enum setting, not a reference, so OnStartAsync does not watch it. It only
        /// supplies the Lang field of the reported cycle object.
        /// </summary>
        private LanguageEnum _runCycleLanguageEnum;
        private GoogleValueInteger _currentTotalRemainingTimeReference;
        private GoogleValueInteger _currentCycleRemainingTimeReference;

        /// <summary>
        /// Creates an empty object for each reference, so IsSet, GetStates and the start and stop
        /// handlers can read the references without null checks; the language defaults to English.
        /// </summary>
        public RunCycleTrait() : base()
        {
            CurrentCycleReference = new();
            NextCycleReference = new();
            RunCycleLanguageEnum = LanguageEnum.English;
            CurrentTotalRemainingTimeReference = new();
            CurrentCycleRemainingTimeReference = new();
        }

        /// <summary>
        /// Unlike the default constructor, this one creates no reference objects of its own.
        /// </summary>
        public RunCycleTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Current Cycle", Description = "Current cycle being performed; object of strings, keyed by language.", ObjectReferenceTypeFilter = "System.String, System.Private.CoreLib;")]
        public GoogleValueString CurrentCycleReference
        {
            get => _currentCycleReference;
            set
            {
                _currentCycleReference = value;
                OnPropertyChanged(nameof(CurrentCycleReference));
            }
        }

        [SettingInfo(DisplayName = "Next Cycle", Description = "Optional. Next cycle to perform; object of strings, keyed by language.", ObjectReferenceTypeFilter = "System.String, System.Private.CoreLib;")]
        public GoogleValueString NextCycleReference
        {
            get => _nextCycleReference;
            set
            {
                _nextCycleReference = value;
                OnPropertyChanged(nameof(NextCycleReference));
            }
        }

        [SettingInfo(DisplayName = "Language", Description = "Language for the cycles above.")]
        public LanguageEnum RunCycleLanguageEnum
        {
            get => _runCycleLanguageEnum;
            set
            {
                _runCycleLanguageEnum = value;
                OnPropertyChanged(nameof(RunCycleLanguageEnum));
            }
        }

        /// <summary>
        /// The filter admits Int32 and Double sources, while GetStates reads the value with an
        /// (int) cast.
        /// </summary>
        [SettingInfo(DisplayName = "Current Total Remaining Time", Description = "Integer representing time remaining on operation, in seconds.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger CurrentTotalRemainingTimeReference
        {
            get => _currentTotalRemainingTimeReference;
            set
            {
                _currentTotalRemainingTimeReference = value;
                OnPropertyChanged(nameof(CurrentTotalRemainingTimeReference));
            }
        }

        [SettingInfo(DisplayName = "Current Cycle Remaining Time", Description = "Integer representing time remaining on current cycle, in seconds.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger CurrentCycleRemainingTimeReference
        {
            get => _currentCycleRemainingTimeReference;
            set
            {
                _currentCycleRemainingTimeReference = value;
                OnPropertyChanged(nameof(CurrentCycleRemainingTimeReference));
            }
        }


        /// <summary>
        /// Hooks the same PropertyChanged handler to each of the four references, but not to the
        /// language, so a referenced value changing while started reaches this trait.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            CurrentCycleReference.PropertyChanged += PropertyChanged;
            NextCycleReference.PropertyChanged += PropertyChanged;
            CurrentTotalRemainingTimeReference.PropertyChanged += PropertyChanged;
            CurrentCycleRemainingTimeReference.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// Removes exactly the four subscriptions made in OnStartAsync. Starts and stops must stay
        /// paired, or repeated starts attach the handler more than once.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            CurrentCycleReference.PropertyChanged -= PropertyChanged;
            NextCycleReference.PropertyChanged -= PropertyChanged;
            CurrentTotalRemainingTimeReference.PropertyChanged -= PropertyChanged;
            CurrentCycleRemainingTimeReference.PropertyChanged -= PropertyChanged;
        }

        /// <summary>
        /// The RunCycle trait name is added only when a current cycle reference is configured;
        /// nothing else is declared as an attribute.
        /// </summary>
        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.RunCycle");
        }

        public override void GetStates(JObject jStates)
        {
            if (!IsSet())
                return;

            // For example, current "Wash", next unset and language English give a currentRunCycle
            // with CurrentCycle "Wash", Lang "English" and no NextCycle.
            var cycleObject = new SollaRex.Common.States.RunCycle();
            cycleObject.CurrentCycle = (string)CurrentCycleReference.GetValue();
            cycleObject.Lang = RunCycleLanguageEnum.ToString();
            if (!NextCycleReference.Empty)
                cycleObject.NextCycle = (string)NextCycleReference.GetValue();
            
            AddState(jStates, "currentRunCycle", JObjectConvert.GetJObject(cycleObject));

            // Each remaining-time state is written only when its reference is configured, so an
            // unset reference leaves that key out of jStates.
            if (!CurrentTotalRemainingTimeReference.Empty)
                AddState(jStates, "currentTotalRemainingTime", (int)CurrentTotalRemainingTimeReference.GetValue());

            if (!CurrentCycleRemainingTimeReference.Empty)
                AddState(jStates, "currentCycleRemainingTime", (int)CurrentCycleRemainingTimeReference.GetValue());
            
        }
        /// <summary>
        /// Only the current cycle is required; the next cycle and both remaining times are optional
        /// extras.
        /// </summary>
        public override bool IsSet()
        {
            if (CurrentCycleReference.Empty)
                return false;

            return true;
        }

        /// <summary>
        /// No command names are listed as supported, and any command that reaches here reports
        /// ERROR.
        /// </summary>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            return ExecuteStateEnum.ERROR;
        }

        protected override List<string> SupportedCommands => new();
    }
}
