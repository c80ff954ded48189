/*
 * Describes a security system for accessory discovery as a node with two required state references
 * and three optional ones. OnCreate builds the five references and assigns Iid values 9 to 13.
 * OnStartAsync appends them to the inherited ReferenceList after the base start has run.
 * GetAccessoryData returns null unless both state references report IsSet and the base class
 * supplies an accessory. When both conditions hold, it adds a single HAPService built from that
 * list. Each property setter stores its reference and then raises OnPropertyChanged.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{
    /// <summary>
    /// Node that defines a Security System Service.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Security System", Icon = "SecuritySystem.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class SecuritySystem : HAPDevice
    {
        #region Fields

        /// <summary>
        /// Current State and Target State are the two references GetAccessoryData requires.
        /// </summary>
        private SecuritySystemCurrentState securitySystemCurrentState;
        private SecuritySystemTargetState securitySystemTargetState;
        /// <summary>
        /// Alarm Type and the two status references are optional. They are published with the rest
        /// of ReferenceList but never tested with IsSet.
        /// </summary>
        private SecuritySystemAlarmType securitySystemAlarmType;
        private StatusFault statusFault;
        private StatusTampered statusTampered;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public SecuritySystem()
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        public SecuritySystem(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets Security System Current State Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Security System Current State", Category = "\tRequired", Description = "This characteristic describes the state of a security system. Minimum value is 0, maximum value is 4. Meaning of values:\r\n0 - Stay Arm. The home is occupied and the residents are active. e.g. morning or evenings.\r\n1 - Away Arm. The home is unoccupied.\r\n2 - Night Arm. The home is occupied and the residents are sleeping.\r\n3 - Disarmed\r\n4 - Alarm Triggered")]
        public SecuritySystemCurrentState SecuritySystemCurrentStateReference
        {
            get => securitySystemCurrentState;
            // Notifies after the assignment so listeners observe the new reference. It notifies
            // even when the value is unchanged, since nothing compares old and new.
            set
            {
                securitySystemCurrentState = value;
                OnPropertyChanged(nameof(SecuritySystemCurrentStateReference));
            }
        }

        /// <summary>
        /// Gets and sets Security System Target State Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Security System Target State", Category = "\tRequired", Description = "This characteristic describes the target state of the security system. Minimum value is 0, maximum value is 3. Meaning of values:\r\n0 - Stay Arm. The home is occupied and the residents are active. e.g. morning or evenings.\r\n1 - Away Arm. The home is unoccupied.\r\n2 - Night Arm. The home is occupied and the residents are sleeping.\r\n3 - Disarm")]
        public SecuritySystemTargetState SecuritySystemTargetStateReference
        {
            get => securitySystemTargetState;
            set
            {
                securitySystemTargetState = value;
                OnPropertyChanged(nameof(SecuritySystemTargetStateReference));
            }
        }

        /// <summary>
        /// Gets and sets Security System Alarm Type Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Security System Alarm Type", Category = "Optional", Description = "This characteristic describes the type of alarm triggered by a security system. A value of 1 indicates an unknown cause.Value should revert to 0 when the alarm conditions are cleared. Minimum value is 0, maximum value is 1.")]
        public SecuritySystemAlarmType SecuritySystemAlarmTypeReference
        {
            get => securitySystemAlarmType;
            set
            {
                securitySystemAlarmType = value;
                OnPropertyChanged(nameof(SecuritySystemAlarmTypeReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Fault Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Fault", Category = "Optional", Description = "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n0 - No Fault\r\n1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => statusFault;
            set
            {
                statusFault = value;
                OnPropertyChanged(nameof(StatusFaultReference));
            }
        }

        /// <summary>
        /// Gets and sets Status Tampered Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Status Tampered", Category = "Optional", Description = "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non - tampered state.\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get => statusTampered;
            set
            {
                statusTampered = value;
                OnPropertyChanged(nameof(StatusTamperedReference));
            }
        }

        #endregion

        #region BHomeKitNode Implementation

        /// <summary>
        /// The base class is created first, then each reference property receives a new instance.
        /// Every assignment passes through a setter and so raises OnPropertyChanged.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            SecuritySystemCurrentStateReference = new SecuritySystemCurrentState();
            SecuritySystemTargetStateReference = new SecuritySystemTargetState();
            SecuritySystemAlarmTypeReference = new SecuritySystemAlarmType();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();

            // Numbered 9 to 13 in field order. Alarm Type gets 11 as the third reference, and
            // Status Tampered ends at 13.
            SecuritySystemCurrentStateReference.Iid = 9;
            SecuritySystemTargetStateReference.Iid = 10;
            SecuritySystemAlarmTypeReference.Iid = 11;
            StatusFaultReference.Iid = 12;
            StatusTamperedReference.Iid = 13;
        }

        /// <summary>
        /// The base start is awaited before the additions, so the base class has finished its start
        /// before these references are appended.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Added in the same order as the Iid values, so list position and Iid rise together.
            ReferenceList.Add(SecuritySystemCurrentStateReference);
            ReferenceList.Add(SecuritySystemTargetStateReference);
            ReferenceList.Add(SecuritySystemAlarmTypeReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
        }

        #endregion

        #region IAccessoryDiscovery Implementation

        public override Accessory GetAccessoryData()
        {
            // The two checks are joined with OR on their negations, so either unset state returns
            // null. With Current set and Target unset, the first operand is false and the second
            // is true, so null is returned. The base call is skipped in that case.
            if (!SecuritySystemCurrentStateReference.IsSet() || !SecuritySystemTargetStateReference.IsSet())
            {
                return null;
            }

            Accessory accessory = base.GetAccessoryData();
            // A null base accessory is returned as is, so no service is built.
            if (accessory == null)
            {
                return null;
            }

            // Passes "7E", 8 and the full ReferenceList to HAPService, with optional references
            // included regardless of IsSet. The service is appended to the accessory's Services.
            HAPService securitySystemService = new HAPService("7E", 8, ReferenceList);
            accessory.Services.Add(securitySystemService);

            return accessory;
        }

        #endregion
    }
}
