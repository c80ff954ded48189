/*
 * Base for lamps with a short address: it queues on/off commands and status and actual-level
 * queries through the Dali node's driver. The replies come back through UpdateStatus, which copies
 * the status bits and the level into flags shown as node values. Each setter raises a property
 * change, so UpdateStatus writes a value only when it differs. CyclicalRead marks the lamp for the
 * driver's periodic read loop.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Dali.Common
{
    [Serializable]
    public abstract class DaliLamp : DaliDevice
    {
        /// <summary>
        /// Backing field for the short address; it is not clamped here, but DaliAddress clamps
        /// values above 63 when a frame is built.
        /// </summary>
        private byte mLampAddress;
        /// <summary>
        /// The driver's read loop polls only lamps where this is true.
        /// </summary>
        private bool mCyclicalRead;
        private bool mBallastFailure;
        private bool mLampFailure;
        private bool mLampPowerOn;
        private bool mLimitError;
        private bool mTerminateFading;
        private bool mResetState;
        private bool mMissingShortAddress;
        private bool mPowerFailure;
        /// <summary>
        /// Written by UpdateStatus from the actual-level reply byte.
        /// </summary>
        private byte mActualLevel;

        /// <summary>
        /// Lamps are addressed by short address, so the frames they build carry no group bit.
        /// </summary>
        public override DeviceAddressType AddressType => DeviceAddressType.Short;

        [NodeSetting(DisplayName = "Short Address", Description = "Short address of device.")]
        public override byte Address
        {
            // DimmerLamp overrides both accessors with its own field; the base methods read
            // Address virtually, so they use whichever applies.
            get => mLampAddress;
            set
            {
                mLampAddress = value;
                // OnPropertyChanged fires on every set, even when the value is unchanged.
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Cyclical Read", Description = "Cyclical read the status and actual level of the lamp.")]
        public bool CyclicalRead
        {
            get => mCyclicalRead;
            set
            {
                mCyclicalRead = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Ballast Failure", Description = "Indicates ballast failure status.", ReadOnly = true)]
        public bool BallastFailure
        {
            get => mBallastFailure;
            set
            {
                mBallastFailure = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Lamp Failure", Description = "Indicates lamp failure status.", ReadOnly = true)]
        public bool LampFailure
        {
            get => mLampFailure;
            set
            {
                mLampFailure = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Lamp Power On", Description = "Indicates if the lamp is powered on.", ReadOnly = true)]
        public bool LampPowerOn
        {
            get => mLampPowerOn;
            set
            {
                mLampPowerOn = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Limit Error", Description = "Indicates limit error.", ReadOnly = true)]
        public bool LimitError
        {
            get => mLimitError;
            set
            {
                mLimitError = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Terminate Fading", Description = "Indicates terminate fading state.", ReadOnly = true)]
        public bool TerminateFading
        {
            get => mTerminateFading;
            set
            {
                mTerminateFading = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Reset State", Description = "Indicates reset state.", ReadOnly = true)]
        public bool ResetState
        {
            get => mResetState;
            set
            {
                mResetState = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Missing Short Address", Description = "Indicates is short address is missing.", ReadOnly = true)]
        public bool MissingShortAddress
        {
            get => mMissingShortAddress;
            set
            {
                mMissingShortAddress = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Power Failure", Description = "Indicates power failure.", ReadOnly = true)]
        public bool PowerFailure
        {
            get => mPowerFailure;
            set
            {
                mPowerFailure = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Actual Level", Description = "Displays actual level in range 0 - 254.", ReadOnly = true)]
        public byte ActualLevel
        {
            get => mActualLevel;
            set
            {
                mActualLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The deserialization constructor does not run this, so the true default applies only to
        /// lamps built with this constructor.
        /// </summary>
        protected DaliLamp()
        {
            CyclicalRead = true;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected DaliLamp(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [NodeFunction(DisplayName = "Turn On")]
        public void TurnOn()
        {
            // RecallMaxLevel switches the lamp on at its maximum level; the two queries are
            // enqueued right after it, so their replies refresh the shown flags and level.
            Driver.SendCommand(CommandType.RecallMaxLevel, new DaliAddress(AddressType, Address));
            // Each call queues its own frame, so every TurnOn or TurnOff adds one command and two
            // queries.
            GetStatus();
            GetActualLevel();
        }

        [NodeFunction(DisplayName = "Turn Off")]
        public void TurnOff()
        {
            Driver.SendCommand(CommandType.Off, new DaliAddress(AddressType, Address));
            GetStatus();
            GetActualLevel();
        }

        [NodeFunction(DisplayName = "Get Status")]
        public void GetStatus()
        {
            // Only enqueues the query; the reply reaches UpdateStatus through
            // DaliQueueItem.OnSentAsync, not through a return value.
            Driver.SendQuery(QueryCommand.QueryStatus, new DaliAddress(AddressType, Address));
        }

        [NodeFunction(DisplayName = "Get Actual Level")]
        public void GetActualLevel()
        {
            Driver.SendQuery(QueryCommand.QueryActualLevel, new DaliAddress(AddressType, Address));
        }

        /// <summary>
        /// Called for the lamps whose address matches a reply; the address is checked again here,
        /// so a call for another address changes nothing, and replies to other commands are
        /// ignored.
        /// </summary>
        public virtual void UpdateStatus(byte data, byte command, byte address)
        {
            if (address == Address)
            {
                // The status query: each bit of the reply maps to one flag, bit 0 ballast
                // failure up to bit 7 power failure.
                if (command == (int)QueryCommand.QueryStatus)
                {
                    // E.g. data 0x05 sets BallastFailure and LampPowerOn and clears the other six
                    // flags.
                    var value = (data & 0x01) > 0;
                    if (value != BallastFailure)
                        BallastFailure = value;
                    value = (data & 0x02) > 0;
                    if (value != LampFailure)
                        LampFailure = value;
                    value = (data & 0x04) > 0;
                    if (value != LampPowerOn)
                        LampPowerOn = value;
                    value = (data & 0x08) > 0;
                    if (value != LimitError)
                        LimitError = value;
                    value = (data & 0x10) > 0;
                    if (value != TerminateFading)
                        TerminateFading = value;
                    value = (data & 0x20) > 0;
                    if (value != ResetState)
                        ResetState = value;
                    value = (data & 0x40) > 0;
                    if (value != MissingShortAddress)
                        MissingShortAddress = value;
                    value = (data & 0x80) > 0;
                    if (value != PowerFailure)
                        PowerFailure = value;
                }
                else if (command == (int)QueryCommand.QueryActualLevel)
                {
                    // The level byte is stored as it is; an unchanged level raises no property
                    // change.
                    if (ActualLevel != data)
                        ActualLevel = data;
                }
            }
        }

    }
}
