/*
 * A lamp with a 0–100 brightness value and up/down dimming. When PropertiesSetterActionEnabled is
 * true, setting Brightness sends a direct power level, and setting Up or Down starts a 50 ms timer
 * that sends one step command per tick until the flag is cleared or 255 steps have gone out.
 * Otherwise the setters only store the value. The shown brightness is recomputed from each
 * actual-level reply in UpdateStatus.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Dali.Common;
using Timer = System.Timers.Timer;

namespace RenriLia.Dali.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Dimmer Lamp", Icon = "Dali.svg", Parents = "RenriLia.Dali.Dali, RenriLia.Dali")]
    public class DimmerLamp : DaliLamp
    {
        private int mBrightness;
        private bool mUp;
        private bool mDown;
        private Timer mDimmingTimer;
        private int mStepsCounter;
        /// <summary>
        /// Backs the overriding Address; the base methods read Address virtually, so they use this
        /// value.
        /// </summary>
        private byte mLampAddress;

        public DimmerLamp()
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public DimmerLamp(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }


        [NodeSetting(DisplayName = "Short Address", Description = "Short address of device.")]
        public override byte Address
        {
            get => mLampAddress;
            set
            {
                mLampAddress = value;
                OnPropertyChanged();
            }
        }

        public override DeviceAddressType AddressType => DeviceAddressType.Short;

        [NodeValue(DisplayName = "Brightness", MinValue = 0, MaxValue = 100, Description = "Brightness value.", Template = "Dimmer")]
        public int Brightness
        {
            get => mBrightness;
            set
            {
                // When setter actions are on, nothing is stored; the brightness changes only when
                // the level reply arrives.
                if (!PropertiesSetterActionEnabled)
                {
                    mBrightness = value;
                    OnPropertyChanged();
                }
                else
                {
                    // Maps a percentage to a DALI level from 0 to 254, e.g. 50 gives 127 and 100
                    // gives 254.
                    var powerLvl = (byte)Math.Round(2.54 * value);
                    Driver.SendDirectPowerLevel(powerLvl, new DaliAddress(AddressType, Address));
                    // Queries the level back, so UpdateStatus sets the shown brightness from the
                    // lamp's real level.
                    GetActualLevel();
                }
            }
        }

        [NodeValue(DisplayName = "Up")]
        public bool Up
        {
            get => mUp;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mUp = value;
                    OnPropertyChanged();
                }
                else
                {
                    mUp = value;
                    OnPropertyChanged();
                    if (mUp)
                    {
                        // Resetting the count lets each press run a full 255 steps.
                        mStepsCounter = 0;
                        mDimmingTimer.Start();
                    }
                    else
                    {
                        // Clearing the flag stops the stepping and reads the level the lamp ended
                        // at.
                        mDimmingTimer.Stop();
                        GetActualLevel();
                    }
                }
            }
        }

        [NodeValue(DisplayName = "Down")]
        public bool Down
        {
            get => mDown;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mDown = value;
                    OnPropertyChanged();
                }
                else
                {
                    mDown = value;
                    OnPropertyChanged();
                    if (mDown)
                    {
                        mStepsCounter = 0;
                        mDimmingTimer.Start();
                    }
                    else
                    {
                        mDimmingTimer.Stop();
                        GetActualLevel();
                    }
                }
            }
        }


        protected override void OnInit()
        {
            base.OnInit();

            // Up and Down with setter actions on need this timer, so they must not be set before
            // OnInit.
            mDimmingTimer = new Timer(50);
            mDimmingTimer.Elapsed += DimmingTimer_Elapsed;
            mDimmingTimer.AutoReset = true;
        }


        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // The timer is stopped and unhooked before Dispose so that no further tick sends a
            // step; after this it is null, so Up and Down must not be used.
            mDimmingTimer.Stop();
            mDimmingTimer.Elapsed -= DimmingTimer_Elapsed;
            mDimmingTimer.Dispose();
            mDimmingTimer = null;
        }

        public override void UpdateStatus(byte data, byte command, byte address)
        {
            base.UpdateStatus(data, command, address);
            // The actual-level query; e.g. level 127 becomes 50 percent.
            if (address == Address && command == (int)QueryCommand.QueryActualLevel)
            {
                // The field is written directly, bypassing the setter that would send a power
                // level, and the change is then announced explicitly.
                mBrightness = (int)Math.Round((data / 254d) * 100d);
                Host.ForcePropertyChange(nameof(Brightness));
            }
        }

        private void DimmingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var address = new DaliAddress(AddressType, Address);
            CommandType command;
            // Down takes priority when both flags are set; with neither set, the timer stops
            // itself.
            if (mDown)
                command = CommandType.StepDown;
            else if (mUp)
                command = CommandType.StepUp;
            else
            {
                mDimmingTimer.Stop();
                return;
            }

            // The counter runs from 0 to 254, so one hold sends at most 255 steps before the timer
            // stops.
            if (mStepsCounter > 254)
            {
                mDimmingTimer.Stop();
                return;
            }

            Driver.SendCommand(command, address);

            mStepsCounter++;
        }
    }
}
