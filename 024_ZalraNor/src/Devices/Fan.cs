/*
 * Models a fan as a HAP device with seven characteristic references, and only Active must be set
 * before an accessory is produced. OnCreate builds every reference and gives each a fixed instance
 * id. OnStartAsync then appends them all to the inherited ReferenceList. GetAccessoryData wraps
 * that list in one service and adds it to the base accessory. The list holds these references only
 * after OnStartAsync has run, so the three steps are meant to happen in that order. Each property
 * setter raises a change notification for the settings layer.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

namespace ZalraNor.Devices
{
    [NodeInfo(DisplayName = "Fan", Icon = "Fan.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class Fan : HAPDevice
    {
        /// <summary>
        /// Leaves every reference null; they are assigned in OnCreate, and the other members
        /// dereference them assuming that has happened.
        /// </summary>
        public Fan() { }
        /// <summary>
        /// Deserialization constructor; all restoring is left to the base constructor, and none of
        /// this class's reference fields is read from info here.
        /// </summary>
        public Fan(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Backing field for the only characteristic that GetAccessoryData requires to hold a
        /// value.
        /// </summary>
        private Active activeReference;
        [NodeSetting(DisplayName = "Active", Category = "\tRequired", Description =
            "The Active characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Inactive\r\n1 - Active")]
        public Active ActiveReference
        {
            get => activeReference;
            // The name passed to OnPropertyChanged is a string literal, so renaming the property
            // without also editing this string sends notifications under the old name; the same
            // holds for every setter below.
            set { activeReference = value; OnPropertyChanged("ActiveReference"); }
        }
        private CurrentFanState currentFanStateReference;
        [NodeSetting(DisplayName = "Current Fan State", Category = "Optional", Description =
            "The current state of the fan. Minimum value is 0, maximum value is 2. Meaning of values:\r\n" +
            "0 - Inactive\r\n1 - Idle\r\n2 - Blowing Air")]
        public CurrentFanState CurrentFanStateReference
        {
            get => currentFanStateReference;
            set { currentFanStateReference = value; OnPropertyChanged("CurrentFanStateReference"); }
        }
        private TargetFanState targetFanStateReference;
        [NodeSetting(DisplayName = "Target Fan State", Category = "Optional", Description =
            "The target state of the fan. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Manual\r\n1 - Auto")]
        public TargetFanState TargetFanStateReference
        {
            get => targetFanStateReference;
            set { targetFanStateReference = value; OnPropertyChanged("TargetFanStateReference"); }
        }
        private RotationDirection rotationDirectionReference;
        [NodeSetting(DisplayName = "Rotation Direction", Category = "Optional", Description =
            "The direction of rotation of a fan. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Clockwise\r\n1 - Counter-clockwise")]
        public RotationDirection RotationDirectionReference
        {
            get => rotationDirectionReference;
            set { rotationDirectionReference = value; OnPropertyChanged("RotationDirectionReference"); }
        }
        private RotationSpeed rotationSpeedReference;
        [NodeSetting(DisplayName = "Rotation Speed", Category = "Optional", Description =
            "This characteristic describes the rotation speed of a fan. Minimum value is 0, maximum value is 100.")]
        public RotationSpeed RotationSpeedReference
        {
            get => rotationSpeedReference;
            set { rotationSpeedReference = value; OnPropertyChanged("RotationSpeedReference"); }
        }
        private SwingMode swingModeReference;
        [NodeSetting(DisplayName = "Swing Mode", Category = "Optional", Description =
            "This characteristic describes if swing mode is enabled. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Swing Disabled\r\n" +
            "1 - Swing Enabled\r\n")]
        public SwingMode SwingModeReference
        {
            get => swingModeReference;
            set { swingModeReference = value; OnPropertyChanged("SwingModeReference"); }
        }
        private LockPhysicalControls lockPhysicalControlsReference;
        [NodeSetting(DisplayName = "Lock Physical Controls", Category = "Optional", Description =
            "This characteristic describes a way to lock a set of physical controls on an accessory (e.g. child lock). "+
            "Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Control Lock Disabled\r\n"+
            "1 - Control Lock Enabled\r\n")]
        public LockPhysicalControls LockPhysicalControlsReference
        {
            get => lockPhysicalControlsReference;
            set { lockPhysicalControlsReference = value; OnPropertyChanged("LockPhysicalControlsReference"); }
        }

        /// <summary>
        /// Creates a fresh reference for every characteristic through the property setters rather
        /// than the fields, so each assignment also raises a change notification.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ActiveReference = new Active();
            CurrentFanStateReference = new CurrentFanState();
            TargetFanStateReference = new TargetFanState();
            RotationDirectionReference = new RotationDirection();
            RotationSpeedReference = new RotationSpeed();
            SwingModeReference = new SwingMode();
            LockPhysicalControlsReference = new LockPhysicalControls();

            // Instance ids run 9 through 15 in declaration order and are distinct within this
            // device; the other devices reuse the same starting number, so these ids are only
            // unique per device.
            ActiveReference.Iid = 9;
            CurrentFanStateReference.Iid = 10;
            TargetFanStateReference.Iid = 11;
            RotationDirectionReference.Iid = 12;
            RotationSpeedReference.Iid = 13;
            SwingModeReference.Iid = 14;
            LockPhysicalControlsReference.Iid = 15;
        }
        /// <summary>
        /// Runs the base start first, then appends the references in the same order as their ids;
        /// this list is what GetAccessoryData later hands to the service.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            ReferenceList.Add(ActiveReference);
            ReferenceList.Add(CurrentFanStateReference);
            ReferenceList.Add(TargetFanStateReference);
            ReferenceList.Add(RotationDirectionReference);
            ReferenceList.Add(RotationSpeedReference);
            ReferenceList.Add(SwingModeReference);
            ReferenceList.Add(LockPhysicalControlsReference);
        }

        /// <summary>
        /// Returns null when Active has no value or when the base builds no accessory; otherwise it
        /// returns the base accessory with one service added.
        /// </summary>
        public override HAP.Accessory GetAccessoryData()
        {
            // Active is the required characteristic. If every optional characteristic is set but
            // Active is not, the method still returns null. ActiveReference is dereferenced here,
            // so OnCreate must already have run.
            if (!ActiveReference.IsSet())
                return null;
            var accessory = base.GetAccessoryData();
            if (accessory == null) return null;

            // The whole ReferenceList is passed, not a filtered set, so optional references
            // without values go into the service as well.
            HAPService service = new HAPService("B7", 8, ReferenceList);
            accessory.Services.Add(service);

            return accessory;
        }
    }
}
