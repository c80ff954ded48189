using BOSCommon.Node.Attributes;
using RenriLia.SBus.Common;
using System.Runtime.Serialization;
using System.Timers;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// RGBW 4 channel dimming LED driver.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfoAttribute(
        DisplayName = "RGBW", Icon = "RGB.svg", Info = "LED Driver/Dimmer 4Ch Bus-Enabled (G4) - SB-4LED-DCV",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class RGBW : SBusDevice
    {
        /// <summary>
        /// Value for red.
        /// </summary>
        private int mRed;

        /// <summary>
        /// Value for green.
        /// </summary>
        private int mGreen;

        /// <summary>
        /// Value for blue.
        /// </summary>
        private int mBlue;

        /// <summary>
        /// Value for white.
        /// </summary>
        private int mWhite;

        /// <summary>
        /// Timer for 600ms and refreshing 
        /// </summary>
        private System.Timers.Timer mRequestStatusTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBW" /> class.
        /// </summary>
        public RGBW() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBW" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public RGBW(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            mRed = 0;
            mGreen = 0;
            mBlue = 0;
            mWhite = 0;
        }

        /// <summary>
        /// Called when object is init.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Restores the last saved colour levels, falling back to the values set in OnCreate.
            mRed = (int)Host.GetSavedValue(nameof(Red), mRed);
            mGreen = (int)Host.GetSavedValue(nameof(Green), mGreen);
            mBlue = (int)Host.GetSavedValue(nameof(Blue), mBlue);
            mWhite = (int)Host.GetSavedValue(nameof(White), mWhite);

            // One-shot 600 ms delay before asking for status, restarted on each preview
            // acknowledgement.
            mRequestStatusTimer = new System.Timers.Timer { AutoReset = false, Interval = 600 };
            mRequestStatusTimer.Elapsed += RequestStatusTimerElapsed;
        }

        /// <summary>
        /// Stops the asynchronous.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (mRequestStatusTimer != null)
            {
                mRequestStatusTimer.Elapsed -= RequestStatusTimerElapsed;
                mRequestStatusTimer.Stop();
                mRequestStatusTimer.Dispose();
                mRequestStatusTimer = null;
            }
        }

        /// <summary>
        /// Gets or sets value of red.
        /// </summary>
        /// <value>
        /// The red.
        /// </value>
        [NodeValueAttribute(DisplayName = "Red", Description = "Value of red.")]
        public int Red
        {
            get => mRed;
            set
            {
                // When setter actions are disabled the value is stored as is, with no range check
                // and nothing sent to the bus.
                if (!PropertiesSetterActionEnabled)
                {
                    mRed = value;
                    OnPropertyChanged(nameof(Red));
                }
                else if (value >= 0 && value <= 100)
                {
                    mRed = value;
                    OnPropertyChanged(nameof(Red));
                    OnDataSend(GetSendData(), SBusOperationCode.RGBWPreviewRequest);
                }
            }
        }


        /// <summary>
        /// Gets or sets value of green.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Green", Description = "Value of green.")]
        public int Green
        {
            get => mGreen;
            set
            {
                // if is not set property mode
                if (!PropertiesSetterActionEnabled)
                {
                    // Unlike Red, this branch raises no property change.
                    mGreen = value;
                }
                else if (value >= 0 && value <= 100)
                {
                    mGreen = value;
                    OnPropertyChanged(nameof(Green));
                    OnDataSend(GetSendData(), SBusOperationCode.RGBWPreviewRequest);
                }
            }
        }

        /// <summary>
        /// Gets or sets value of blue.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Blue", Description = "Value of blue.")]
        public int Blue
        {
            get => mBlue;
            set
            {
                // if is not set property mode
                if (!PropertiesSetterActionEnabled)
                {
                    mBlue = value;
                }
                else if (value >= 0 && value <= 100)
                {
                    mBlue = value;
                    OnPropertyChanged(nameof(Blue));
                    OnDataSend(GetSendData(), SBusOperationCode.RGBWPreviewRequest);
                }
            }
        }

        /// <summary>
        /// Gets or sets value of white.
        /// </summary>
        [NodeValueAttribute(DisplayName = "White", Description = "Value of white.")]
        public int White
        {
            get => mWhite;
            set
            {
                // if is not set property mode
                if (!PropertiesSetterActionEnabled)
                {
                    mWhite = value;
                }
                else if (value >= 0 && value <= 100)
                {
                    mWhite = value;
                    OnPropertyChanged(nameof(White));
                    OnDataSend(GetSendData(), SBusOperationCode.RGBWPreviewRequest);
                }
            }
        }

        /// <summary>
        /// Get data for sending.
        /// </summary>
        /// <returns>Data in byte array.</returns>
        public byte[] GetSendData()
        {
            // All four levels are sent together followed by two zero bytes, so changing one colour
            // resends the others.
            return new byte[] { Convert.ToByte(Red), Convert.ToByte(Green), Convert.ToByte(Blue), Convert.ToByte(White), 0, 0 };
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            if (BitConverter.ToString(retData.operationCode) == BitConverter.ToString(SBusOperationCode.RGBWPreviewResponse))
            {
                // A preview reply whose first byte is 0xF8 restarts the delay, so status is
                // requested 600 ms after the last acknowledgement.
                if (retData.additionalContent[0] == 0xF8)
                {
                    mRequestStatusTimer.Stop();
                    mRequestStatusTimer.Start();
                }
            }
            else if (BitConverter.ToString(retData.operationCode) == BitConverter.ToString(SBusOperationCode.RGBWStatusResponse))
            {
                // A status reply arrived, so any pending status request is cancelled.
                mRequestStatusTimer.Stop();

                var contents = retData.additionalContent;
                // Levels are taken only when all four are within 0 to 100; otherwise the whole
                // reply is ignored.
                if (contents[1] <= 100 && contents[1] >= 0 && contents[2] <= 100 && contents[2] >= 0 && contents[3] <= 100 && contents[3] >= 0 && contents[4] <= 100 && contents[4] >= 0)
                {
                    // Fields are written directly to bypass the setters, which would send a
                    // preview back to the bus.
                    mRed = contents[1];
                    mGreen = contents[2];
                    mBlue = contents[3];
                    mWhite = contents[4];

                    Host.ForcePropertyChange(nameof(Red));
                    Host.ForcePropertyChange(nameof(Green));
                    Host.ForcePropertyChange(nameof(Blue));
                    Host.ForcePropertyChange(nameof(White));
                }
            }
        }

        /// <summary>
        /// Sends request status.
        /// </summary>
        /// <param name="sender">Timer.</param>
        /// <param name="e">Arguments.</param>
        private void RequestStatusTimerElapsed(object sender, ElapsedEventArgs e)
        {
            OnDataSend(Array.Empty<byte>(), SBusOperationCode.RGBWStatusRequest);
        }
    }
}
