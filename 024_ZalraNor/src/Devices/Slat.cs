/*
 * Describes slats for accessory discovery as a node with two required references, Current Slat
 * State and Slat Type, plus three optional references. OnCreate creates and numbers the references
 * in field order. OnStartAsync appends them to the inherited ReferenceList once the base start
 * completes. GetAccessoryData publishes that list as one HAPService, but only after both required
 * references report IsSet and the base class returns an accessory.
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
    /// Node that defines a Slat Service.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Slat", Icon = "Slat.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Slat : HAPDevice
    {
        #region Fields

        /// <summary>
        /// The required pair is this field and the next. GetAccessoryData checks both before
        /// building anything.
        /// </summary>
        private CurrentSlatState currentSlatState;
        private SlatType slatType;
        /// <summary>
        /// Swing Mode and the two tilt angle references are optional and are sent in ReferenceList
        /// without an IsSet check.
        /// </summary>
        private SwingMode swingMode;
        private CurrentTiltAngle currentTiltAngle;
        private TargetTiltAngle targetTiltAngle;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Slat()
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        public Slat(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets Current Slat State Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Current Slat State", Category = "\tRequired", Description = "This characteristic describes the current state of the slats. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Fixed\r\n1 - Jammed\r\n2 - Swinging")]
        public CurrentSlatState CurrentSlatStateReference
        {
            get => currentSlatState;
            // Stores the reference, then raises OnPropertyChanged with the property's name. Every
            // assignment raises, including repeats of the same instance.
            set
            {
                currentSlatState = value;
                OnPropertyChanged(nameof(CurrentSlatStateReference));
            }
        }

        /// <summary>
        /// Gets and sets SlatType Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Slat Type", Category = "\tRequired", Description = "This characteristic describes the type of the slats. If the slats can tilt on a horizontal axis, the value of this characteristic must be set to Horizontal. If the slats can tilt on a vertical axis, the value of this characteristic must be set to Vertical. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Horizontal\r\n1 - Vertical")]
        public SlatType SlatTypeReference
        {
            get => slatType;
            set
            {
                slatType = value;
                OnPropertyChanged(nameof(SlatTypeReference));
            }
        }

        /// <summary>
        /// Gets and sets Swing Mode Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Swing Mode", Category = "Optional", Description = "This characteristic describes if swing mode is enabled. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Swing Disabled\r\n1 - Swing Enabled\r\n")]
        public SwingMode SwingModeReference
        {
            get => swingMode;
            set
            {
                swingMode = value;
                OnPropertyChanged(nameof(SwingModeReference));
            }
        }

        /// <summary>
        /// Gets and sets Current Tilt Angle Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Current Tilt Angle", Category = "Optional", Description = "This characteristic describes the current angle of slats for accessories such as windows, fans, portable heater/coolers etc. This characteristic takes values between -90 and 90. A value of 0 indicates that the slats are rotated to be fully open. At value 0 the user-facing edge and the window-facing edge are perpendicular to the window. Minimum value is -90, maximum value is 90.")]
        public CurrentTiltAngle CurrentTiltAngleReference
        {
            get => currentTiltAngle;
            set
            {
                currentTiltAngle = value;
                OnPropertyChanged(nameof(CurrentTiltAngleReference));
            }
        }

        /// <summary>
        /// Gets and sets Target Tilt Angle Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Target Tilt Angle", Category = "Optional", Description = "This characteristic describes the target angle of slats for accessories such as windows, fans, portable heater/coolers etc. Minimum value is -90, maximum value is 90.")]
        public TargetTiltAngle TargetTiltAngleReference
        {
            get => targetTiltAngle;
            set
            {
                targetTiltAngle = value;
                OnPropertyChanged(nameof(TargetTiltAngleReference));
            }
        }

        #endregion

        #region BHomeKitNode Implementation

        /// <summary>
        /// Runs the base creation, then assigns new references through the properties, firing one
        /// change notification for each.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            CurrentSlatStateReference = new CurrentSlatState();
            SlatTypeReference = new SlatType();
            SwingModeReference = new SwingMode();
            CurrentTiltAngleReference = new CurrentTiltAngle();
            TargetTiltAngleReference = new TargetTiltAngle();

            // Iid values follow field order: 9, 10, 11, 12 and 13. Target Tilt Angle, the last
            // field, receives 13.
            CurrentSlatStateReference.Iid = 9;
            SlatTypeReference.Iid = 10;
            SwingModeReference.Iid = 11;
            CurrentTiltAngleReference.Iid = 12;
            TargetTiltAngleReference.Iid = 13;
        }

        /// <summary>
        /// Runs after the base start and appends the five references. ReferenceList holds them only
        /// once this method has run.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The append order matches the field and Iid order from OnCreate.
            ReferenceList.Add(CurrentSlatStateReference);
            ReferenceList.Add(SlatTypeReference);
            ReferenceList.Add(SwingModeReference);
            ReferenceList.Add(CurrentTiltAngleReference);
            ReferenceList.Add(TargetTiltAngleReference);
        }

        #endregion

        #region IAccessoryDiscovery Implementation

        public override Accessory GetAccessoryData()
        {
            // Slat Type being set is not enough: Current Slat State must also be set, or null is
            // returned before the base class is asked for an accessory.
            if (!CurrentSlatStateReference.IsSet() || !SlatTypeReference.IsSet())
            {
                return null;
            }

            Accessory accessory = base.GetAccessoryData();
            // A null from the base class stops discovery here without building the service.
            if (accessory == null)
            {
                return null;
            }

            // One service is built with "B9", 8 and the whole ReferenceList, and then added to the
            // accessory's Services.
            HAPService slatService = new HAPService("B9", 8, ReferenceList);
            accessory.Services.Add(slatService);

            return accessory;
        }

        #endregion
    }
}
