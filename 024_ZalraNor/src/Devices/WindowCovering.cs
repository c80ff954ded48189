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
    /// Motorized Window Covering
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Window Covering", Icon = "WindowCovering.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class WindowCovering : HAPDevice
    {
        #region Fields

        private TargetPosition targetPositionReference;
        private CurrentPosition currentPositionReference;
        private bool invertCurrentAndTargetPosition;
        private PositionState positionStateReference;
        private HoldPosition holdPositionReference;
        private CurrentHorizontalTiltAngle currentHorizontalTiltAngleReference;
        private TargetHorizontalTiltAngle targetHorizontalTiltAngleReference;
        private CurrentVerticalTiltAngle currentVerticalTiltAngle;
        private TargetVerticalTiltAngle targetVerticalTiltAngleReference;
        private ObstructionDetected obstructionDetectedReference;

        #endregion


        #region Properties

        /// <summary>
        /// This characteristic describes the target position. A value of 0 indicates that a window is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.
        /// </summary>
        [NodeSetting(DisplayName = "Target Position", Category = "\tRequired",
            Description =
                "This characteristic describes the target position. A value of 0 indicates that a window is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.")]
        public TargetPosition TargetPositionReference
        {
            get => this.targetPositionReference;
            set
            {
                this.targetPositionReference = value;
                this.OnPropertyChanged(nameof(this.TargetPositionReference));
            }
        }

        /// <summary>
        /// This characteristic describes the current position. A value of 0 indicates that a window is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.
        /// </summary>
        [NodeSetting(DisplayName = "Current Position", Category = "\tRequired",
            Description =
                "This characteristic describes the current position. A value of 0 indicates that a window is fully closed while a value of 100 indicates a fully open position. Minimum value is 0, maximum value is 100.")]
        public CurrentPosition CurrentPositionReference
        {
            get => this.currentPositionReference;
            set
            {
                this.currentPositionReference = value;
                this.OnPropertyChanged(nameof(this.CurrentPositionReference));
            }
        }

        /// <summary>
        /// A value is reverted by formula MaxValue - CurrentValue.
        /// </summary>
        [NodeSetting(DisplayName = "Invert Current And Target Position", Category = "\tRequired",
            Description = "A value is reverted by formula MaxValue - CurrentValue.")]
        public bool InvertCurrentAndTargetPosition
        {
            get => this.invertCurrentAndTargetPosition;
            set
            {
                this.invertCurrentAndTargetPosition = value;
                this.OnPropertyChanged(nameof(this.InvertCurrentAndTargetPosition));
            }
        }

        /// <summary>
        /// This characteristic describes the state of the covering position. Minimum value is 0, maximum value is 2.<br/><br/>
        /// Meaning of values:<br/>
        /// 0 - Going to the minimum value<br/>
        /// 1 - Going to the maximum value<br/>
        /// 2 - Stopped<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Position State", Category = "\tRequired",
            Description =
                "This characteristic describes the state of the covering position. Minimum value is 0, maximum value is 2. Meaning of values:\r\n" +
                "0 - Going to the minimum value\r\n" +
                "1 - Going to the maximum value\r\n" +
                "2 - Stopped")]
        public PositionState PositionStateReference
        {
            get => this.positionStateReference;
            set
            {
                this.positionStateReference = value;
                this.OnPropertyChanged(nameof(this.PositionStateReference));
            }
        }

        /// <summary>
        /// This characteristic causes the covering to stop at its current position. A value of true must hold the state of the accessory. For e.g, the window must stop moving when this characteristic is written a value of true. A value false should be ignored. A write to 'Target Position' must release the hold.
        /// </summary>
        [NodeSetting(DisplayName = "Hold Position", Category = "Optional",
            Description =
                "This characteristic causes the covering to stop at its current position. A value of true must hold the state of the accessory. For e.g, the window must stop moving when this characteristic is written a value of true. A value false should be ignored. A write to 'Target Position' must release the hold.")]
        public HoldPosition HoldPositionReference
        {
            get => this.holdPositionReference;
            set
            {
                this.holdPositionReference = value;
                this.OnPropertyChanged(nameof(this.HoldPositionReference));
            }
        }

        /// <summary>
        /// This characteristic describes the current angle of horizontal slats. A value of 0 indicates that the slats are rotated to a fully open position. A value of -90 indicates that the slats are rotated all the way in a direction where the user-facing edge is higher than the window-facing edge. Minimum value is -90, maximum value is 90.
        /// </summary>
        [NodeSetting(DisplayName = "Current Horizontal Tilt Angle", Category = "Optional",
            Description =
                "This characteristic describes the current angle of horizontal slats. A value of 0 indicates that the slats are rotated to a fully open position. A value of -90 indicates that the slats are rotated all the way in a direction where the user-facing edge is higher than the window-facing edge. Minimum value is -90, maximum value is 90.")]
        public CurrentHorizontalTiltAngle CurrentHorizontalTiltAngleReference
        {
            get => this.currentHorizontalTiltAngleReference;
            set
            {
                this.currentHorizontalTiltAngleReference = value;
                this.OnPropertyChanged(nameof(this.CurrentHorizontalTiltAngleReference));
            }
        }

        /// <summary>
        /// This characteristic describes the target angle of horizontal slats. Minimum value is -90, maximum value is 90.
        /// </summary>
        [NodeSetting(DisplayName = "Target Horizontal Tilt Angle", Category = "Optional",
            Description =
                "This characteristic describes the target angle of horizontal slats. Minimum value is -90, maximum value is 90.")]
        public TargetHorizontalTiltAngle TargetHorizontalTiltAngleReference
        {
            get => this.targetHorizontalTiltAngleReference;
            set
            {
                this.targetHorizontalTiltAngleReference = value;
                this.OnPropertyChanged(nameof(this.TargetHorizontalTiltAngleReference));
            }
        }

        /// <summary>
        /// This characteristic describes the current angle of vertical slats. A value of 0 indicates that the slats are rotated to be fully open. A value of -90 indicates that the slats are rotated all the way in a direction where the user-facing edge is to the left of the window-facing edge. Minimum value is -90, maximum value is 90.
        /// </summary>
        [NodeSetting(DisplayName = "Current Vertical Tilt Angle", Category = "Optional",
            Description =
                "This characteristic describes the current angle of vertical slats. value of 0 indicates that the slats are rotated to be fully open. A value of -90 indicates that the slats are rotated all the way in a direction where the user-facing edge is to the left of the window-facing edge. Minimum value is -90, maximum value is 90.")]
        public CurrentVerticalTiltAngle CurrentVerticalTiltAngle
        {
            get => this.currentVerticalTiltAngle;
            set
            {
                this.currentVerticalTiltAngle = value;
                this.OnPropertyChanged(nameof(this.CurrentVerticalTiltAngle));
            }
        }

        /// <summary>
        /// This characteristic describes the target angle of vertical slats. Minimum value is -90, maximum value is 90.
        /// </summary>
        [NodeSetting(DisplayName = "Target Vertical Tilt Angle", Category = "Optional",
            Description =
                "This characteristic describes the target angle of vertical slats. Minimum value is -90, maximum value is 90.")]
        public TargetVerticalTiltAngle TargetVerticalTiltAngleReference
        {
            get => this.targetVerticalTiltAngleReference;
            set
            {
                this.targetVerticalTiltAngleReference = value;
                this.OnPropertyChanged(nameof(this.TargetVerticalTiltAngleReference));
            }
        }

        /// <summary>
        /// This characteristic describes the current state of an obstruction sensor, such as one that is used in a garage door. If the state is true then there is an obstruction detected.
        /// </summary>
        [NodeSetting(DisplayName = "Obstruction Detected", Category = "Optional",
            Description =
                "This characteristic describes the current state of an obstruction sensor, such as one that is used in a garage door. If the state is true then there is an obstruction detected.")]
        public ObstructionDetected ObstructionDetectedReference
        {
            get => this.obstructionDetectedReference;
            set
            {
                this.obstructionDetectedReference = value;
                this.OnPropertyChanged(nameof(this.ObstructionDetectedReference));
            }
        }

        #endregion


        #region Constructors

        /// <inheritdoc />
        public WindowCovering()
        {
        }

        /// <inheritdoc />
        public WindowCovering(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion


        #region Methods

        /// <inheritdoc />
        protected override void OnCreate()
        {
            base.OnCreate();
            this.TargetPositionReference = new TargetPosition();
            // Every reference, including the four tilt angles, is created up front so none is null
            // when read at start or when publishing.
            this.CurrentPositionReference = new CurrentPosition();
            this.PositionStateReference = new PositionState();
            this.HoldPositionReference = new HoldPosition();
            this.CurrentHorizontalTiltAngleReference = new CurrentHorizontalTiltAngle();
            this.TargetHorizontalTiltAngleReference = new TargetHorizontalTiltAngle();
            // The current vertical tilt property has no Reference suffix unlike its siblings;
            // renaming it would change the node setting name it is stored under.
            this.CurrentVerticalTiltAngle = new CurrentVerticalTiltAngle();
            this.TargetVerticalTiltAngleReference = new TargetVerticalTiltAngle();
            this.ObstructionDetectedReference = new ObstructionDetected();

            // Ids 9 to 17 are fixed per characteristic and must stay unique within this device;
            // here Target Position takes 9 and Current Position 10, the reverse of the window, so
            // the two device types cannot share id assumptions.
            this.TargetPositionReference.Iid = 9;
            this.CurrentPositionReference.Iid = 10;
            this.PositionStateReference.Iid = 11;
            this.HoldPositionReference.Iid = 12;
            this.CurrentHorizontalTiltAngleReference.Iid = 13;
            this.TargetHorizontalTiltAngleReference.Iid = 14;
            this.CurrentVerticalTiltAngle.Iid = 15;
            this.TargetVerticalTiltAngleReference.Iid = 16;
            this.ObstructionDetectedReference.Iid = 17;

            // Inversion defaults to off, so positions are reported raw until the setting is
            // enabled.
            this.InvertCurrentAndTargetPosition = false;
        }

        /// <inheritdoc />
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // The base start runs first; adding order here sets the characteristic order in the
            // service, with target before current to match the id order.
            this.ReferenceList.Add(this.TargetPositionReference);
            this.ReferenceList.Add(this.CurrentPositionReference);
            this.ReferenceList.Add(this.PositionStateReference);
            this.ReferenceList.Add(this.HoldPositionReference);
            this.ReferenceList.Add(this.CurrentHorizontalTiltAngleReference);
            this.ReferenceList.Add(this.TargetHorizontalTiltAngleReference);
            this.ReferenceList.Add(this.CurrentVerticalTiltAngle);
            this.ReferenceList.Add(this.TargetVerticalTiltAngleReference);
            this.ReferenceList.Add(this.ObstructionDetectedReference);

            // Inversion is applied only once at start and only to positions; tilt angles, ranging
            // from -90 to 90, are never inverted. With MaxValue 100, a raw 25 is reported as 75.
            this.TargetPositionReference.InvertValue = false;
            this.CurrentPositionReference.InvertValue = false;
            if (this.InvertCurrentAndTargetPosition)
            {
                // Target and current are flipped together so a target reached by the covering
                // still matches the reported current position.
                this.TargetPositionReference.InvertValue = true;
                this.CurrentPositionReference.InvertValue = true;
            }
        }

        /// <inheritdoc />
        public override Accessory? GetAccessoryData()
        {
            // Only the two positions and Position State gate publication; tilt, hold and
            // obstruction are optional and never block it.
            if (!this.TargetPositionReference.IsSet() || !this.CurrentPositionReference.IsSet() ||
                !this.PositionStateReference.IsSet()) return null;

            // When the base returns null the covering service is not added, so nothing partial is
            // published.
            Accessory? accessory = base.GetAccessoryData();
            if (accessory == null) return null;

            // The service covers the whole ReferenceList, so all nine characteristics are included
            // whether or not their values are set.
            HAPService windowCoveringService =
                new HAPService("8C", 8, this.ReferenceList);
            accessory.Services.Add(windowCoveringService);

            return accessory;
        }

        #endregion
    }
}
