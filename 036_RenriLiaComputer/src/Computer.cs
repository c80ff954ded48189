/*
 * Tracks whether a remote computer answers pings, and switches it on or off on request. After
 * start, a one-shot 15-second timer pings Address and stores the result in mPower, forcing a Power
 * change notice when it differs, then rearms itself. When setter actions are enabled, writing
 * Power does not store the value. Instead it sends wake-on-LAN, or asks the linked Windows client
 * to sleep or shut down, as PowerMode chooses.
 */
using BOSCommon;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.References;
using RenriLia.Computer.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RenriLia.Computer
{
    [Serializable]
    [NodeInfo(DisplayName = "Computer", Icon = "Computer.svg", Info = "Monitors and manages power state of a remote computer.", Parents = "DorroFen.Devices, DorroFen")]
    public class Computer : NodeBase, IConvertSettings
    {
        /// <summary>
        /// Created only in OnStartAsync when Enabled; disposed and nulled in OnStopAsync, so null
        /// means no polling.
        /// </summary>
        private Timer mTimer;
        /// <summary>
        /// Written by the ping tick and by the restore in OnInit, and by the setter only when
        /// setter actions are disabled.
        /// </summary>
        private bool mPower;

        #region Node Setup

        public Computer()
        {

        }

        public Computer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Enabled true here matches the value ConvertSettings adds for settings that lack it.
            Address = string.Empty;
            MACAddress = string.Empty;
            WindowsClient = new NodeReference();
            PowerMode = PowerOffMode.Sleep;
            Enabled = true;
        }

        #endregion

        #region Node Settings

        [NodeSetting(DisplayName = "Enabled")]
        public bool Enabled { get; set; }

        [NodeSetting(DisplayName = "Address", Description = "IP address or host name for pinging the remote computer.")]
        public string Address { get; set; }

        [NodeSetting(DisplayName = "MAC Address", Description = "MAC address of the remote computer. MAC Address must contain 6 bytes separated by colon (i.e. 00:00:00:00:00:00).")]
        public string MACAddress { get; set; }

        [NodeSetting(DisplayName = "Windows Client", Description = "Windows name of the remote computer. Remote computer must be running bOS Client application.", ObjectReferenceTypeFilter = "DorroFen.ClientDevices.WindowsClient, DorroFen")]
        public NodeReference WindowsClient { get; set; }

        [NodeSetting(DisplayName = "Power Mode", Description = "Mode of the remote computer when Power value is set to false.")]
        public PowerOffMode PowerMode { get; set; }

        #endregion

        #region Node Values

        [NodeValue(DisplayName = "Power", Description = "Current connection state of the remote computer.", Template = "Device")]
        public bool Power
        {
            get => mPower;
            set
            {
                // With setter actions disabled the value is taken as is and announced, and no
                // command is sent.
                if (!PropertiesSetterActionEnabled)
                {
                    mPower = value;
                    OnPropertyChanged();
                }
                else if (mPower != value)
                {
                    // A request equal to the current state does nothing. Otherwise the command is
                    // sent but mPower is left unchanged. For example, setting true while false
                    // sends wake-on-LAN, and Power reads false until a later ping succeeds.
                    if (value)
                        WakeUp();
                    else
                    {
                        if (PowerMode == PowerOffMode.Sleep)
                            Sleep();
                        else
                            Shutdown();
                    }
                }
            }
        }

        #endregion

        #region Node Life-cycle

        protected override void OnInit()
        {
            base.OnInit();

            // Restores the last saved Power, falling back to the current field, until the first
            // ping corrects it.
            mPower = (bool)Host.GetSavedValue("Power", mPower);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            if (Enabled)
            {
                // AutoReset false keeps a tick that waits up to 3 seconds on a ping from
                // overlapping the next one. The tick rearms the timer, so each check starts 15
                // seconds after the previous one finished.
                mTimer = new Timer(15000)
                {
                    AutoReset = false,
                };
                mTimer.Elapsed += OnTimerTick;
                mTimer.Start();
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (mTimer != null)
            {
                // Unhooking and nulling also stop a running tick from restarting the timer.
                mTimer.Elapsed -= OnTimerTick;
                mTimer.Stop();
                mTimer.Dispose();
                mTimer = null;
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            var power = PingHost();

            if (mPower != power)
            {
                mPower = power;
                Host.ForcePropertyChange("Power");
            }

            // Null when OnStopAsync ran during the ping, which ends polling.
            mTimer?.Start();
        }

        #endregion

        #region Functions

        /// <summary>
        /// True only for a successful echo reply within 3000 ms; a timeout, any other status or any
        /// exception gives false.
        /// </summary>
        public bool PingHost()
        {
            try
            {
                using var pingSender = new Ping();

                var reply = pingSender.Send(Address, 3000);
                if (reply != null && reply.Status == IPStatus.Success)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [NodeFunction(DisplayName = "Sleep", Description = "Put the remote computer into sleep mode.")]
        public void Sleep()
        {
            // Does nothing when the Windows Client reference resolves to no host.
            WindowsClient.ReferencedHost?.CallFunction("SleepMode");
        }

        [NodeFunction(DisplayName = "Shutdown", Description = "Shutdown the remote computer.")]
        public void Shutdown()
        {
            WindowsClient.ReferencedHost?.CallFunction("Shutdown");
        }

        [NodeFunction(DisplayName = "Wake Up", Description = "Send wake up on lan packet to remote computer.")]
        public void WakeUp()
        {
            BOSCommon.Drivers.Helpers.WakeUpOnLan.WakeUp(Host, MACAddress);
        }

        #endregion

        /// <summary>
        /// Adds Enabled set to true when the input lacks it; the same list is changed in place and
        /// returned.
        /// </summary>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            var item = input.FirstOrDefault(x => x.Name == nameof(Enabled));

            if (item == null)
                input.Add(new NodeSettingData(nameof(Enabled), true));

            return input;
        }
    }
}
