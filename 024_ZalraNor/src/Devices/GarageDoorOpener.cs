/*
 * Models a garage door opener as a HAP device with five characteristic references. Three of them
 * are required: current door state, target door state and obstruction detection. OnCreate creates
 * the references and numbers them 9 to 13. OnStartAsync appends them to the inherited
 * ReferenceList. GetAccessoryData publishes that list as one service on the base accessory, and
 * the two lock references are never checked before publishing.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;


namespace ZalraNor.Devices
{
    [NodeInfo(DisplayName = "Garage Door Opener", Icon = "GarageDoor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class GarageDoorOpener : HAPDevice
    {
        public GarageDoorOpener() { }
        /// <summary>
        /// Deserialization constructor; restoring is left entirely to the base constructor.
        /// </summary>
        public GarageDoorOpener(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Backing field for a required characteristic; GetAccessoryData returns null while it is
        /// unset.
        /// </summary>
        private CurrentDoorState currentDoorStateReference;
        [NodeSetting(DisplayName = "Current Door State", Category = "\tRequired", Description =
            "This characteristic describes the current state of a door. Minimum value is 0, maximum value is 4. Meaning of values:\r\n"+
            "0 - Open. The door is fully open.\r\n1 - Closed. The door is fully closed.\r\n2 - Opening. The door is actively opening.\r\n" +
            "3 - Closing. The door is actively closing.\r\n4 - Stopped. The door is not moving, and it is not fully open nor fully closed.")]
        public CurrentDoorState CurrentDoorStateReference
        {
            get => currentDoorStateReference;
            set { currentDoorStateReference = value; OnPropertyChanged("CurrentDoorStateReference"); }
        }
        /// <summary>
        /// Also required; a target state without a current state still produces no accessory.
        /// </summary>
        private TargetDoorState targetDoorStateReference;
        [NodeSetting(DisplayName = "Target Door State", Category = "\tRequired", Description =
            "This characteristic describes the target state of a door. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Open\r\n1 - Closed")]
        public TargetDoorState TargetDoorStateReference
        {
            get => targetDoorStateReference;
            set { targetDoorStateReference = value; OnPropertyChanged("TargetDoorStateReference"); }
        }
        /// <summary>
        /// Third required characteristic. Its description calls the value true or false rather than
        /// giving a numeric range.
        /// </summary>
        private ObstructionDetected obstructionDetectedReference;
        [NodeSetting(DisplayName = "Obstruction Detected", Category = "\tRequired", Description =
            "This characteristic describes the current state of an obstruction sensor, such as one that is used in a garage door. If the state is true then there is an obstruction detected.")]
        public ObstructionDetected ObstructionDetectedReference
        {
            get => obstructionDetectedReference;
            set { obstructionDetectedReference = value; OnPropertyChanged("ObstructionDetectedReference"); }
        }
        /// <summary>
        /// The lock references are optional: the accessory is built whether or not they hold
        /// values, and they still go into the service.
        /// </summary>
        private LockCurrentState lockCurrentStateReference;
        [NodeSetting(DisplayName = "Lock Current State", Category = "Optional", Description =
            "The current state of the physical security mechanism. Minimum value is 0, maximum value is 3. Meaning of values:\r\n" +
            "0 - Unsecured\r\n1 - Secured\r\n2 - Jammed\r\n3 - Unknown")]
        public LockCurrentState LockCurrentStateReference
        {
            get => lockCurrentStateReference;
            set { lockCurrentStateReference = value; OnPropertyChanged("LockCurrentStateReference"); }
        }
        private LockTargetState lockTargetStateReference;
        [NodeSetting(DisplayName = "Lock Target State", Category = "Optional", Description =
            "The target state of the physical security mechanism. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Unsecured\r\n1 - Secured")]
        public LockTargetState LockTargetStateReference
        {
            get => lockTargetStateReference;
            set { lockTargetStateReference = value; OnPropertyChanged("LockTargetStateReference"); }
        }

        /// <summary>
        /// Creates all five references through the setters, so each raises a change notification,
        /// then assigns ids 9 to 13 in declaration order.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            CurrentDoorStateReference = new CurrentDoorState();
            TargetDoorStateReference = new TargetDoorState();
            ObstructionDetectedReference = new ObstructionDetected();
            LockCurrentStateReference = new LockCurrentState();
            LockTargetStateReference = new LockTargetState();

            CurrentDoorStateReference.Iid = 9;
            TargetDoorStateReference.Iid = 10;
            ObstructionDetectedReference.Iid = 11;
            LockCurrentStateReference.Iid = 12;
            LockTargetStateReference.Iid = 13;
        }
        /// <summary>
        /// Runs the base start first, then appends the references in id order; GetAccessoryData
        /// publishes exactly what this list holds.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            ReferenceList.Add(CurrentDoorStateReference);
            ReferenceList.Add(TargetDoorStateReference);
            ReferenceList.Add(ObstructionDetectedReference);
            ReferenceList.Add(LockCurrentStateReference);
            ReferenceList.Add(LockTargetStateReference);
        }

        public override HAP.Accessory GetAccessoryData()
        {
            // All three required characteristics must be set. The checks short-circuit, so the
            // first unset one ends the method with null. For example, if the current and target
            // states are set but obstruction is unset, the result is still null. Each reference is
            // dereferenced here, so OnCreate must have run.
            if (!CurrentDoorStateReference.IsSet() || !TargetDoorStateReference.IsSet() || !ObstructionDetectedReference.IsSet())
                return null;
            var accessory = base.GetAccessoryData();
            // A null from the base also yields null, and no service is created.
            if (accessory == null) return null;

            // The service receives the full ReferenceList, including any optional lock references
            // that have no value.
            HAPService service = new HAPService("41", 8, ReferenceList);
            accessory.Services.Add(service);

            return accessory;
        }
    }
}
