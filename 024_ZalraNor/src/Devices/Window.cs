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
    /// Windows with motors for opening and closing.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Window", Icon = "Window.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Window : HAPDevice
    {
        #region Fields

        private CurrentPosition currentPositionReference;
        private TargetPosition targetPositionReference;
        private bool invertCurrentAndTargetPosition;
        private PositionState positionStateReference;
        private HoldPosition holdPositionReference;
        private ObstructionDetected obstructionDetectedReference;

        #endregion


        #region Properties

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
        /// This characteristic describes the state of the window position. Minimum value is 0, maximum value is 2.<br/><br/>
        /// Meaning of values:<br/>
        /// 0 - Going to the minimum value<br/>
        /// 1 - Going to the maximum value<br/>
        /// 2 - Stopped<br/>
        /// </summary>
        [NodeSetting(DisplayName = "Position State", Category = "\tRequired",
            Description =
                "This characteristic describes the state of the window position. Minimum value is 0, maximum value is 2. Meaning of values:\r\n" +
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
        /// This characteristic causes the window to stop at its current position. A value of true must hold the state of the accessory. For e.g, the window must stop moving when this characteristic is written a value of true. A value false should be ignored. A write to TargetPosition must release the hold.
        /// </summary>
        [NodeSetting(DisplayName = "Hold Position", Category = "Optional",
            Description =
                "This characteristic causes the window to stop at its current position. A value of true must hold the state of the accessory. For e.g, the window must stop moving when this characteristic is written a value of true. A value false should be ignored. A write to 'Target Position' must release the hold.")]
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
        public Window()
        {
        }

        /// <inheritdoc />
        public Window(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion


        #region Methods

        /// <inheritdoc />
        protected override void OnCreate()
        {
            base.OnCreate();
            // All five references are created here so none is null when start or GetAccessoryData
            // reads them.
            this.CurrentPositionReference = new CurrentPosition();
            this.TargetPositionReference = new TargetPosition();
            this.PositionStateReference = new PositionState();
            this.HoldPositionReference = new HoldPosition();
            this.ObstructionDetectedReference = new ObstructionDetected();

            // Ids 9 to 13 must stay stable and unique within this device; the inversion flag has
            // no id because it is a local setting, not a published characteristic.
            this.CurrentPositionReference.Iid = 9;
            this.TargetPositionReference.Iid = 10;
            this.PositionStateReference.Iid = 11;
            this.HoldPositionReference.Iid = 12;
            this.ObstructionDetectedReference.Iid = 13;

            // Inversion defaults to off so a new window reports positions unchanged, 0 closed and
            // 100 open.
            this.InvertCurrentAndTargetPosition = false;
        }

        /// <inheritdoc />
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // The base start runs first so its entries precede these; the add order is the
            // characteristic order in the published service.
            this.ReferenceList.Add(this.CurrentPositionReference);
            this.ReferenceList.Add(this.TargetPositionReference);
            this.ReferenceList.Add(this.PositionStateReference);
            this.ReferenceList.Add(this.HoldPositionReference);
            this.ReferenceList.Add(this.ObstructionDetectedReference);

            // Inversion is applied only at start, so toggling the setting takes effect on the next
            // start; both current and target are flipped together so they stay on the same scale.
            // With MaxValue 100, a raw 30 is reported as 70.
            this.TargetPositionReference.InvertValue = false;
            this.CurrentPositionReference.InvertValue = false;
            if (this.InvertCurrentAndTargetPosition)
            {
                // Only position values are inverted; Position State keeps its meaning of going to
                // minimum or maximum even though the raw scale is flipped.
                this.TargetPositionReference.InvertValue = true;
                this.CurrentPositionReference.InvertValue = true;
            }
        }

        /// <inheritdoc />
        public override Accessory? GetAccessoryData()
        {
            // Current Position, Target Position and Position State are the required values; Hold
            // Position and Obstruction Detected may stay unset without blocking publication.
            if (!this.CurrentPositionReference.IsSet() || !this.TargetPositionReference.IsSet() ||
                !this.PositionStateReference.IsSet()) return null;

            // A null from the base means the device itself is not ready, and the window is then
            // not published either.
            Accessory? accessory = base.GetAccessoryData();
            if (accessory == null) return null;

            // The service takes the whole ReferenceList, so optional characteristics are included
            // even when unset.
            HAPService windowService =
                new HAPService("8B", 8, this.ReferenceList);
            accessory.Services.Add(windowService);

            return accessory;
        }

        #endregion
    }
}
