using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

namespace ZalraNor.Devices
{
    /// <summary>
    /// The valve service is newly added to HAP Specification R17. It can be used to represent types of valves such as water faucet, shower head or irrigation system.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Valve", Icon = "Valve.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Valve : HAPDevice
    {
        #region Fields

        private Active activeReference;
        private InUse inUseReference;
        private ValveType valveTypeReference;
        private SetDuration setDurationReference;
        private RemainingDuration remainingDurationReference;
        private StatusFault statusFaultReference;

        #endregion


        #region Properties

        /// <summary>
        /// This characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1.<br/><br/>
        /// Meaning of values:<br/>
        /// 0 - Inactive<br/>
        /// 1 - Active<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Active", Category = "\tRequired",
            Description =
                "The Active characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
                "0 - Inactive\r\n" +
                "1 - Active")]
        public Active ActiveReference
        {
            get => activeReference;
            set
            {
                activeReference = value;
                OnPropertyChanged(nameof(ActiveReference));
            }
        }

        /// <summary>
        /// This characteristic describes if the service is in use. The service must be Active before the value of this characteristic can be set to in use.  Minimum value is 0, maximum value is 1.<br/><br/>
        /// Meaning of values:<br/>
        /// 0 - Not in use<br/>
        /// 1 - In use<br/>
        /// </summary>
        [NodeSetting(DisplayName = "In Use", Category = "\tRequired",
            Description =
                "This characteristic describes if the service is in use. The service must be Active before the value of this characteristic can be set to in use. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
                "0 - Not in use\r\n" +
                "1 - In use\r\n")]
        public InUse InUseReference
        {
            get => inUseReference;
            set
            {
                inUseReference = value;
                OnPropertyChanged(nameof(InUseReference));
            }
        }

        /// <summary>
        /// This characteristic describes the type of valve. Minimum value is 0, maximum value is 3.<br/><br/>
        /// Meaning of values:<br/>
        /// 0 - Generic valve<br/>
        /// 1 - Irrigation<br/>
        /// 2 - Shower head<br/>
        /// 3 - Water faucet<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Valve Type", Category = "\tRequired",
            Description =
                "This characteristic describes the type of valve. Minimum value is 0, maximum value is 3. Meaning of values:\r\n" +
                "0 - Generic valve\r\n" +
                "1 - Irrigation (if set to this value, 'Set Duration' and 'Remaining Duration' are required)\r\n" +
                "2 - Shower head\r\n" +
                "3 - Water faucet")]
        public ValveType ValveTypeReference
        {
            get => valveTypeReference;
            set
            {
                valveTypeReference = value;
                OnPropertyChanged(nameof(ValveTypeReference));
            }
        }

        /// <summary>
        /// This characteristic describes the set duration in seconds. It is required if ValveType is set to Irrigation. Minimum value is 0, maximum value is 3600.<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Set Duration", Category = "Optional", Description = "This characteristic describes the set duration in seconds. It is required if 'Valve Type' is set to 'Irrigation'. Minimum value is 0, maximum value is 3600.")]
        public SetDuration SetDurationReference
        {
            get => setDurationReference;
            set
            {
                setDurationReference = value;
                OnPropertyChanged(nameof(SetDurationReference));
            }
        }

        /// <summary>
        /// This characteristic describes the remaining duration on the accessory in seconds. It is required if ValveType is set to Irrigation. Minimum value is 0, maximum value is 3600.<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Remaining Duration", Category = "Optional", Description = "This characteristic describes the remaining duration on the accessory in seconds. It is required if 'Valve Type' is set to 'Irrigation'. Minimum value is 0, maximum value is 3600.")]
        public RemainingDuration RemainingDurationReference
        {
            get => remainingDurationReference;
            set
            {
                remainingDurationReference = value;
                OnPropertyChanged(nameof(RemainingDurationReference));
            }
        }

        /// <summary>
        /// This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.
        /// 0 - No Fault<br/>
        /// 1 - General Fault<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Status Fault", Category = "Optional", Description =
            "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n" +
            "0 - No Fault\r\n" +
            "1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => statusFaultReference;
            set
            {
                statusFaultReference = value;
                OnPropertyChanged(nameof(StatusFaultReference));
            }
        }

        #endregion


        #region Constructors

        /// <inheritdoc />
        public Valve()
        {
        }

        /// <inheritdoc />
        public Valve(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion


        #region Methods

        /// <inheritdoc />
        protected override void OnCreate()
        {
            base.OnCreate();
            // Every reference is created here, optional ones included, so the properties are never
            // null after creation and the checks in GetAccessoryData can call IsSet without a null
            // test.
            this.ActiveReference = new Active();
            this.InUseReference = new InUse();
            this.ValveTypeReference = new ValveType();
            this.SetDurationReference = new SetDuration();
            this.RemainingDurationReference = new RemainingDuration();
            this.StatusFaultReference = new StatusFault();

            // Instance ids 9 to 14 are fixed per characteristic so a controller that has already
            // paired keeps addressing the same value; changing one, or reusing one, would make
            // saved identifiers point at the wrong characteristic.
            this.ActiveReference.Iid = 9;
            this.InUseReference.Iid = 10;
            this.ValveTypeReference.Iid = 11;
            this.SetDurationReference.Iid = 12;
            this.RemainingDurationReference.Iid = 13;
            this.StatusFaultReference.Iid = 14;
        }

        /// <inheritdoc />
        protected override async Task OnStartAsync()
        {
            // The base start runs first so anything it puts into ReferenceList comes before this
            // device's own characteristics.
            await base.OnStartAsync();
            // The order of adding fixes the order of characteristics in the service built from
            // ReferenceList; the optional duration and fault values are added even when unset.
            this.ReferenceList.Add(this.ActiveReference);
            this.ReferenceList.Add(this.InUseReference);
            this.ReferenceList.Add(this.ValveTypeReference);
            this.ReferenceList.Add(this.SetDurationReference);
            this.ReferenceList.Add(this.RemainingDurationReference);
            this.ReferenceList.Add(this.StatusFaultReference);
        }

        /// <inheritdoc />
        public override Accessory? GetAccessoryData()
        {
            // Only Active, In Use and Valve Type are checked; the durations are not enforced here
            // even when the valve type is Irrigation, so such a valve is still published without
            // them.
            if (!this.ActiveReference.IsSet() || !this.InUseReference.IsSet() ||
                !this.ValveTypeReference.IsSet()) return null;

            // The device-level accessory data comes from the base; a null there also suppresses
            // the valve service, so nothing partial is published.
            Accessory? accessory = base.GetAccessoryData();
            if (accessory == null) return null;

            // The service is built from the whole ReferenceList, so every characteristic added at
            // start is part of it, whether set or not.
            HAPService valveService = new HAPService("D0", 8, this.ReferenceList);
            accessory.Services.Add(valveService);

            return accessory;
        }

        #endregion
    }
}
