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
    /// Maps one integer reference to rotation in either percent or degrees, chosen by
    /// RotationUnitsType.
    /// </summary>
    [Serializable]
    public class RotationTrait : TraitBase
    {
        #region Properties

        private GoogleValueInteger _rotationReference;
        private RotationUnits _rotationUnitsType;
        private int _rotationDegreesMin;
        private int _rotationDegreesMax;
        private bool _supportsContinuousRotation;

        /// <summary>
        /// get or set the object reference to be used for the rotation trait
        /// </summary>
        [SettingInfo(DisplayName = "Rotation", Description = "The rotation can be specified in either percent or degrees.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
        public GoogleValueInteger RotationReference
        {
            get { return _rotationReference; }
            set
            {
                _rotationReference = value;
                OnPropertyChanged(nameof(RotationReference));
            }
        }

        /// <summary>
        /// get or set the rotation units type
        /// </summary>
        [SettingInfo(DisplayName = "Rotation Units")]
        public RotationUnits RotationUnitsType
        {
            get { return _rotationUnitsType; }
            set
            {
                _rotationUnitsType = value;
                OnPropertyChanged(nameof(RotationUnitsType));
            }
        }

        /// <summary>
        /// get or set the rotation degrees min value
        /// </summary>
        [SettingInfo(DisplayName = "Rotation Degrees Min", FilterPropertyName = "RotationUnitsType", FilterPropertyValue = SollaRex.Common.Enums.RotationUnits.Degrees)]
        public int RotationDegreesMin
        {
            get { return _rotationDegreesMin; }
            set
            {
                _rotationDegreesMin = value;
                OnPropertyChanged(nameof(RotationDegreesMin));
            }
        }

        /// <summary>
        /// get or set the rotation degrees max value
        /// </summary>
        [SettingInfo(DisplayName = "Rotation Degrees Max", FilterPropertyName = "RotationUnitsType", FilterPropertyValue = SollaRex.Common.Enums.RotationUnits.Degrees)]
        public int RotationDegreesMax
        {
            get { return _rotationDegreesMax; }
            set
            {
                _rotationDegreesMax = value;
                OnPropertyChanged(nameof(RotationDegreesMax));
            }
        }

        /// <summary>
        /// get or set the supports continuous rotation property
        /// Set to true if the device allows continuous rotation. When given a relative query,
        /// it will wrap around the supported rotation range
        /// </summary>
        [SettingInfo(DisplayName = "Supports Continuous Rotation", Description = "Set to true if the device allows continuous rotation. When given a relative query, it will wrap around the supported rotation range.")]
        public bool SupportsContinuousRotation
        {
            get { return _supportsContinuousRotation; }
            set
            {
                _supportsContinuousRotation = value;
                OnPropertyChanged(nameof(SupportsContinuousRotation));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// create a new instance of the RotationTrait
        /// </summary>
        public RotationTrait()
        {
            RotationReference = new GoogleValueInteger();
            RotationDegreesMin = 0;
            // The defaults give a full-turn degree range of 0 to 360.
            RotationDegreesMax = 360;
            SupportsContinuousRotation = false;
        }

        /// <summary>
        /// create a new instance of the RotationTrait
        /// </summary>
        public RotationTrait(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext contex)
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

            RotationReference.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// execute when the host is asked to stop
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            RotationReference.PropertyChanged -= PropertyChanged;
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

            device.Traits.Add("action.devices.traits.Rotation");

            bool supportsDegrees = false;
            bool supportsPercent = false;
            // Exactly one unit flag ends up true for either of these unit values.
            switch (RotationUnitsType)
            {
                case RotationUnits.Degrees:
                    supportsDegrees = true;
                    break;
                case RotationUnits.Percent:
                    supportsPercent = true;
                    break;
            }
            device.Attributes.Add("supportsDegrees", supportsDegrees);
            device.Attributes.Add("supportsPercent", supportsPercent);

            if (supportsDegrees)
            {
                // The range is sent only for degrees, because the min and max settings are shown
                // only when Degrees is chosen.
                device.Attributes.Add("rotationDegreesRange", JToken.FromObject(new RotationDegreesRange(RotationDegreesMin, RotationDegreesMax)));
            }

            if (SupportsContinuousRotation)
            {
                // This attribute is added only when true; otherwise it is left out rather than
                // sent as false.
                device.Attributes.Add("supportsContinuousRotation", JToken.FromObject(true));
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

            // The state key follows the configured unit, so the stored value must already be in
            // that unit.
            if (RotationUnitsType == RotationUnits.Percent)
            {
                AddState(jStates, "rotationPercent", (int)RotationReference.GetValue());
            }
            else if (RotationUnitsType == RotationUnits.Degrees)
            {
                AddState(jStates, "rotationDegrees", (int)RotationReference.GetValue());
            }
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// return only true if the trait have been set
        /// in order for the trait to be set a reference has to be set
        /// </summary>
        public override bool IsSet()
        {
            if (RotationReference.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// execute an executeRequest command
        /// </summary>
        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.RotateAbsolute")
            {
                int rotation = 0;
                // Percent is checked before degrees, and the value is written as received whatever
                // the configured unit. With neither key present, 0 is written.
                if (command.Params.ContainsKey("rotationPercent"))
                {
                    rotation = command.Params["rotationPercent"].ToObject<int>();
                }
                else if (command.Params.ContainsKey("rotationDegrees"))
                {
                    rotation = command.Params["rotationDegrees"].ToObject<int>();
                }

                // The value is not checked against the degree range and is not wrapped for
                // continuous rotation.
                return RotationReference.SetReferenceValue(rotation);
            }
            return ExecuteStateEnum.SUCCESS;
        }

        #endregion

        #region Static Fields

        protected override List<string> SupportedCommands
        {
            get
            {
                return new List<string>() { "action.devices.commands.RotateAbsolute" };
            }
        }

        #endregion
    }
}
