/*
 * Models a door as a HAP device node with five characteristic references: current position, target
 * position and position state are required, and hold position and obstruction detection are
 * optional. OnCreate creates the references with Iids 9 to 13. OnStartAsync appends them to the
 * inherited ReferenceList. GetAccessoryData builds the accessory only once all three required
 * references report IsSet. Unlike the sensors, this class gates on three characteristics, not one.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ZalraNor.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Door", Icon = @"Door.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Door : Base.HAPDevice
    {
        #region Private Fields

        private CurrentPosition _CurrentPositionReference;
        private TargetPosition _TargetPositionReference;
        private PositionState _PositionStateReference;
        private HoldPosition _HoldPositionReference;
        private ObstructionDetected _ObstructionDetectedReference;
        #endregion

        #region Public Properties

        /// <summary>
        /// Per the description, 0 is fully closed and 100 is fully open. The same scale applies to
        /// the target position below, and this class enforces neither.
        /// </summary>
        [NodeSetting(DisplayName = "Current Position", Category = "\tRequired", Description = "This characteristic describes the current position. A value of 0 indicates that a door is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.")]
        public CurrentPosition CurrentPositionReference
        {
            get => _CurrentPositionReference;
            set
            {
                _CurrentPositionReference = value;
                OnPropertyChanged("CurrentPositionReference");
            }
        }

        [NodeSetting(DisplayName = "Target Position", Category = "\tRequired", Description = "This characteristic describes the target position. A value of 0 indicates that a door is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.")]
        public TargetPosition TargetPositionReference
        {
            get => _TargetPositionReference;
            set
            {
                _TargetPositionReference = value;
                OnPropertyChanged("TargetPositionReference");
            }
        }

        /// <summary>
        /// The three states are 0 moving toward the minimum, 1 moving toward the maximum, and 2
        /// stopped, as listed in the description text.
        /// </summary>
        [NodeSetting(DisplayName = "Position State", Category = "\tRequired", Description = "This characteristic describes the state of the door position. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Going to the minimum value\r\n1 - Going to the maximum value\r\n2 - Stopped")]
        public PositionState PositionStateReference
        {
            get => _PositionStateReference;
            set
            {
                _PositionStateReference = value;
                OnPropertyChanged("PositionStateReference");
            }
        }

        /// <summary>
        /// The description says a write to Target Position must release the hold. No code in this
        /// class links the two references.
        /// </summary>
        [NodeSetting(DisplayName = "Hold Position", Category = @"Optional", Description = "This characteristic causes the door to stop at its current position. A value of true must hold the state of the accessory. For e.g, the window must stop moving when this characteristic is written a value of true. A value false should be ignored. A write to 'Target Position' must release the hold.")]
        public HoldPosition HoldPositionReference
        {
            get => _HoldPositionReference;
            set
            {
                _HoldPositionReference = value;
                OnPropertyChanged("HoldPositionReference");
            }
        }

        [NodeSetting(DisplayName = "Obstruction Detected", Category = @"Optional", Description = "This characteristic describes the current state of an obstruction sensor, such as one that is used in a garage door. If the state is true then there is an obstruction detected.")]
        public ObstructionDetected ObstructionDetectedReference
        {
            get => _ObstructionDetectedReference;
            set
            {
                _ObstructionDetectedReference = value;
                OnPropertyChanged("ObstructionDetectedReference");
            }
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// Like the sensor classes, this constructor leaves all references null until OnCreate
        /// runs.
        /// </summary>
        public Door()
        {
        }

        public Door(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Protected Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            // Objects are created first and numbered afterwards, because each Iid assignment needs
            // a non-null reference.
            CurrentPositionReference = new CurrentPosition();
            TargetPositionReference = new TargetPosition();
            PositionStateReference = new PositionState();
            HoldPositionReference = new HoldPosition();
            ObstructionDetectedReference = new ObstructionDetected();
            // The three required references take Iids 9 to 11, and the two optional ones take 12
            // and 13.
            CurrentPositionReference.Iid = 9;
            TargetPositionReference.Iid = 10;
            PositionStateReference.Iid = 11;
            HoldPositionReference.Iid = 12;
            ObstructionDetectedReference.Iid = 13;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // These are appended in Iid order after the base start completes, and the list is
            // handed whole to HAPService later.
            ReferenceList.Add(CurrentPositionReference);
            ReferenceList.Add(TargetPositionReference);
            ReferenceList.Add(PositionStateReference);
            ReferenceList.Add(HoldPositionReference);
            ReferenceList.Add(ObstructionDetectedReference);
        }
        #endregion

        #region Public Methods

        public override HAP.Accessory GetAccessoryData()
        {
            // The || chain stops at the first unset reference and returns null. Example: current
            // and target positions are set but position state is not, so the first two checks
            // pass, the third fails, and null is returned without calling the base method.
            if (!CurrentPositionReference.IsSet() ||
                !TargetPositionReference.IsSet() ||
                !PositionStateReference.IsSet())
                return null;
            HAP.Accessory accessory = base.GetAccessoryData();
            if (accessory == null)
                return null;
            // The "81" and 8 arguments are fixed for this class, and the service wraps
            // ReferenceList as OnStartAsync filled it.
            HAPService Service_Door = new HAPService(@"81", 8, ReferenceList);
            accessory.Services.Add(Service_Door);
            return accessory;
        }
        #endregion

    }
}
