/*
 * Drives a DSC alarm interface over RS-232. Each public command method builds a three-digit code
 * plus data, wraps it in a DSCQueueItem and enqueues it on the base serial client. Incoming bytes
 * are split at LF by the LineParser set in StartAsync and reach OnReceiveAsync.
 * ProcessCommandAsync checks each frame's checksum, and ParseCommandAsync then dispatches it by
 * code to the DSC device or to its matching partitions and zones. Only replies 500, 501, 502 and
 * 580 acknowledge the last sent packet. A one-shot 30-second timer, restarted by each ping and by
 * every received frame, sends a ping only after 30 seconds without traffic.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using RenriLia.DSC.Common;
using RenriLia.DSC.Driver.Common;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Log.Data;
using BOSCommon.Node.Object;
using Timer = System.Timers.Timer;

namespace RenriLia.DSC.Driver
{
    /// <summary>
    /// The PC5401 and IT100 interface types differ only in the setup sent by StartAsync and in how
    /// arm and disarm codes are sent. A device of any other type gets neither setup command, and
    /// its arm and disarm calls enqueue nothing.
    /// </summary>
    public sealed class DSCDriver : BOSSerialClient
    {
        /// <summary>
        /// The panic key numbers command 060 takes: 1 fire, 2 auxiliary (ambulance), 3 police.
        /// </summary>
        public static class PanicKeys
        {
            public const int Fire = 1;
            public const int Auxilary = 2;
            public const int Police = 3;
        }

        #region Variables
        /// <summary>
        /// Device model that supplies the port settings and interface type, holds the partition and
        /// zone lists, and receives every decoded event.
        /// </summary>
        private readonly DSC        mDevice;
        /// <summary>
        /// Null before StartAsync and after StopAsync; ResetPingTimer checks for null so frames
        /// arriving then do not touch a disposed timer.
        /// </summary>
        private Timer               mPingTimer;
        #endregion

        #region Properties

        public IEnumerable<Partition> Partitions => mDevice.Partitions;
        public IEnumerable<Zone> Zones => mDevice.Zones;

        public override DebugType DebugEncoding => DebugType.Ascii;
        public override int WriteDelay => 250;

        #endregion

        /// <summary>
        /// Serial settings are fixed at 8 data bits, no parity, one stop bit and no handshake; only
        /// the port and baud rate come from the device.
        /// </summary>
        public DSCDriver(DSC device) : base(device, device.COMPort, device.BaudRate, 8, Parity.None, StopBits.One,
            Handshake.None)
        {
            mDevice = device;
        }

        #region Methods

        #region Overrided Methods

        public override Task StartAsync()
        {
            // Splitting at LF (0x0A) hands ProcessCommandAsync each frame without its LF but still
            // ending in CR, which it strips as one character.
            Parser = new LineParser(new byte[] { 0xA });

            // AutoReset is false, so the timer fires once per 30000 ms countdown, and
            // OnPingTimerElapsed or ResetPingTimer must start it again.
            mPingTimer = new Timer(30000) {AutoReset = false};
            mPingTimer.Elapsed += OnPingTimerElapsed;
            mPingTimer.Start();
            // Setup is enqueued before the label and status requests: a PC5401 turns descriptive
            // arming on, and an IT100 sets the virtual keypad from the device setting.
            if (mDevice.HardwareInterfaceType == InterfaceTypes.PC5401) { DescriptiveArmingControl(true); }
            if (mDevice.HardwareInterfaceType == InterfaceTypes.IT100) { VirtualKeypadControl(mDevice.VirtualKeypad); }
            // The labels (570) add the panel's zones and partitions before the status report sets their states.
            LabelsRequest();
            StatusReport();
            
            // Partitions are flagged connected as soon as the requests are queued, without waiting
            // for any reply, and only those already in the device list at this moment.
            mDevice.Partitions.ToList().ForEach(p => p.Connected = true);

            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            // The handler is detached before stopping and disposing. The field is then nulled, so
            // ResetPingTimer becomes a no-op for any frame received later.
            if (mPingTimer is not null)
            {
                mPingTimer.Elapsed -= OnPingTimerElapsed;
                mPingTimer.Stop();
                mPingTimer.Dispose();
                mPingTimer = null;
            }

            mDevice.Partitions.ToList().ForEach(p => p.Connected = false);

            return Task.CompletedTask;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Sends a ping and restarts the one-shot countdown. OnReceiveAsync also restarts it, so
        /// pings go out only after 30 seconds with no received frame.
        /// </summary>
        private void OnPingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Ping();
            ResetPingTimer();
        }
        /// <summary>
        /// Stop followed by Start restarts the countdown from the full interval rather than letting
        /// it continue.
        /// </summary>
        private void ResetPingTimer()
        {
            if (mPingTimer is null) return;
            mPingTimer.Stop();
            mPingTimer.Start();
        }
        private void EnqueueCommand(DSCQueueItem item)
        {
            Enqueue(item);
        }
        #endregion

        public void Ping()
        {
            // Called by the ping timer as well as directly; like the status request, it sends only
            // a code and no data.
            EnqueueCommand(new DSCQueueItem("Ping", "000"));
        }

        public void StatusReport()
        {
            EnqueueCommand(new DSCQueueItem("Status", "001"));
        }

        /// <summary>
        /// Each field is padded to two digits and sent in the order hour, minute, month, day, year.
        /// The year keeps only the characters after its first two, so 2024 becomes "24". With min
        /// 30, hour 9, day 15, month 3 and year 2024 the data is "0100930031524". A year below 100
        /// leaves an empty substring, and int.Parse throws FormatException.
        /// </summary>
        public void SetTimeAndDate(int min, int hour, int day, int month, int year)
        {
            string yearStr =  year.ToString("D2");
            string minStr = min.ToString("D2");
            string hourStr = hour.ToString("D2");
            string monthStr = month.ToString("D2");
            string dayStr = day.ToString("D2");
            var finalYear = int.Parse(yearStr.Substring(2)).ToString() ?? "";
            
            EnqueueCommand(new DSCQueueItem("SetTimeAndDate", "010" + hourStr + minStr + monthStr + dayStr + finalYear));
        }
        /// <summary>
        /// The key string is appended unchanged, with no padding or length check.
        /// </summary>
        public void SendVirtualKey(string key)
        {
            EnqueueCommand(new DSCQueueItem("SendVirtualKey", "070" + key));
        }

        /// <summary>
        /// Both numbers are appended without padding, so partition 1 with output 2 gives "02012".
        /// </summary>
        public void CommandOutputControl(int partition, int commandOutput)
        {
            EnqueueCommand(new DSCQueueItem("CommandOutputControl", "020" + partition + commandOutput));
        }

        /// <summary>
        /// The partition number is appended unpadded, so 1 gives "0301". The two stay-arm methods
        /// below follow the same pattern with codes 031 and 032.
        /// </summary>
        public void PartitionAway(int which)
        {
            EnqueueCommand(new DSCQueueItem("PartitionAway", "030" + which));
        }

        public void PartitionStayArm(int which)
        {
            EnqueueCommand(new DSCQueueItem("PartitionStayArm", "031" + which));
        }
        public void PartitionStayArmNoEntryDelay(int which)
        {
            EnqueueCommand(new DSCQueueItem("PartitionStayArmNoEntryDelay", "032" + which));
        }

        /// <summary>
        /// The rate value is appended exactly as given, with no padding or range check.
        /// </summary>
        public void SetBaudRate(int rate)
        {
            EnqueueCommand(new DSCQueueItem("SetBaudRate", "080" + rate));
        }

        /// <summary>
        /// On a PC5401 the code is appended as given. On an IT100 a four-digit code is padded with
        /// "00" to six digits, so partition 1 with "1234" gives "0331123400". A six-digit code is
        /// sent as is, and any other length enqueues nothing.
        /// </summary>
        public void PartitionArmWithCode(int which, string code)
        {
            if (mDevice.HardwareInterfaceType == InterfaceTypes.PC5401)
            {
                EnqueueCommand(new DSCQueueItem("PartitionArmWithCode", "033" + which + code));
            }
            else if (mDevice.HardwareInterfaceType == InterfaceTypes.IT100)
            {
                switch (code.Length)
                {
                    // Is the. code 4 digits? If so, we need to add 2 zeroes or if 6 
                    // we can just get on with arming it
                    case 4:
                        EnqueueCommand(new DSCQueueItem("PartitionArmWithCode", "033" + which + code + "00"));
                        break;
                    case 6:
                        EnqueueCommand(new DSCQueueItem("PartitionArmWithCode", "033" + which + code));
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the code the same way as PartitionArmWithCode, using command 040. On an IT100,
        /// partition 2 with "123456" gives "0402123456".
        /// </summary>
        public void PartitionDisarm(int which, string code)
        {
            if (mDevice.HardwareInterfaceType == InterfaceTypes.PC5401)
            {
                EnqueueCommand(new DSCQueueItem("PartitionDisarm", "040" + which + code));
            }
            else if (mDevice.HardwareInterfaceType == InterfaceTypes.IT100)
            {
                switch (code.Length)
                {
                    // Is the. code 4 digits? If so, we need to add 2 zeroes or if 6 
                    // we can just get on with arming it
                    case 4:
                        EnqueueCommand(new DSCQueueItem("PartitionDisarm", "040" + which + code + "00"));
                        break;
                    case 6:
                        EnqueueCommand(new DSCQueueItem("PartitionDisarm", "040" + which + code));
                        break;
                }
            }
        }

        /// <summary>
        /// The enable flag becomes a trailing "1" or "0" after the code. The four toggles below
        /// follow the same pattern with codes 055, 056, 057 and 058.
        /// </summary>
        public void DescriptiveArmingControl(bool enable)
        {
            EnqueueCommand(new DSCQueueItem("DescriptiveArmingControl", enable ? "0501" : "0500"));
        }

        public void TimeStamp(bool enable)
        {
            EnqueueCommand(new DSCQueueItem("TimeStamp", enable ? "0551" : "0550"));
        }
        public void TimeBroadcast(bool enable)
        {
            EnqueueCommand(new DSCQueueItem("TimeBroadcast", enable ? "0561" : "0560"));
        }

        public void TemperatureBroadcast(bool enable)
        {
            EnqueueCommand(new DSCQueueItem("TemperatureBroadcast", enable ? "0571" : "0570"));
        }
        
        public void VirtualKeypadControl(bool enable)
        {
            EnqueueCommand(new DSCQueueItem("VirtualKeypadControl", enable ? "0581" : "0580"));
        }

        /// <summary>
        /// Takes a PanicKeys value, so Fire (1) gives "0601"; the number is not range-checked.
        /// </summary>
        public void TriggerPanicButton(int which)
        {
            EnqueueCommand(new DSCQueueItem("TriggerPanicButton", "060" + which));
        }

        /// <summary>
        /// Pads the zone to three digits: 7 gives "007" and the data "100007", and 42 gives "042".
        /// Zones of 100 and above are sent as they are.
        /// </summary>
        public void BypassZone(int which)
        {
            string formatted = which < 100 ? which < 10 ? $"00{which}" : $"0{which}" : which.ToString();
            EnqueueCommand(new DSCQueueItem("BypassZone", "100" + formatted));
        }

        /// <summary>
        /// Uses the same three-digit padding as BypassZone, with command 101.
        /// </summary>
        public void UnbypassZone(int which)
        {
            string formatted = which < 100 ? which < 10 ? $"00{which}" : $"0{which}" : which.ToString();
            EnqueueCommand(new DSCQueueItem("UnbypassZone", "101" + formatted));
        }

        /// <summary>
        /// The code overwrites the start of six '0' characters, so shorter codes are padded on the
        /// right: "1234" becomes "123400", giving the data "200123400". A code longer than six
        /// characters makes CopyTo throw.
        /// </summary>
        public void CodeSend(string code)
        {
            char[] prefixChar = { '0', '0', '0', '0', '0', '0' };
            code.CopyTo(0, prefixChar, 0, code.Length);
            EnqueueCommand(new DSCQueueItem("CodeSend", "200" + new string(prefixChar)));
        }

        public void LabelsRequest()
        {
            // The replies arrive as 570 frames, which ParseCommandAsync turns into zones and
            // partitions on the device.
            EnqueueCommand(new DSCQueueItem("LabelsRequest", "002"));
        }
        #endregion

        #region ACK/NAK's
        /// <summary>
        /// Any received frame, valid or not, restarts the ping countdown before it is processed.
        /// </summary>
        public override async Task OnReceiveAsync(byte[] data)
        {
            ResetPingTimer();
            await ProcessCommandAsync(data);
        }
        /// <summary>
        /// Fetches the last sent packet and acknowledges it only if it is a DSCQueueItem. Anything
        /// else, including null, is left alone.
        /// </summary>
        private async Task AckLastPacketAsync()
        {
            if (await GetLastPacketAsync() is DSCQueueItem item)
            {
                await item.OnAckAsync();
            }
        }
        #endregion

        #region Commands

        private async Task ProcessCommandAsync(byte[] received)
        {
            
            string message = Encoding.ASCII.GetString(received);
            // This drops the trailing CR. With the LF already removed by the parser, what is left is
            // code + data + two-character checksum. An empty frame throws here.
            string withoutCrc = message.Substring(0, message.Length  - 1);

            // Five characters is the minimum: three for the code and two for the checksum.
            if (withoutCrc.Length < 5)
            {
                mDevice.WriteDebug(DebugLogSourceType.RS232, "Error", "Data length < 5 - incomplete message from PC5401 in buffer.");
                return;
            }
            
            char[] prefixChar = new char[3];
            withoutCrc.CopyTo(0, prefixChar, 0, 3);
            string command =  new (prefixChar);

            string parameter;
            
            // Only a length of exactly five reaches this branch, meaning a frame with no data
            // between the code and the checksum.
            if (withoutCrc.Length < 6)
            {
                // I am unsure if there is a need to process commands without 3 numbers.
                parameter = String.Empty;
            }
            else
            {
                // The data is everything between the three-character code and the two-character
                // checksum. For "50000025" (length 8), the data is "000" and the checksum is "25".
                var charLength = withoutCrc.Length - 5;
                char[] parameterChar = new char[charLength];
                withoutCrc.CopyTo(3, parameterChar, 0, charLength);
                parameter = new (parameterChar);
            }

            char[] crcChar = new char[2];
            withoutCrc.CopyTo(withoutCrc.Length - 2, crcChar, 0, 2);
            string inCrc = new (crcChar);
            // Recomputes the checksum as the byte sum of code and data, wrapped to one byte. For
            // "500" plus "000" that is 0x35 + 5 × 0x30 = 0x125, which is kept as 0x25 and
            // formatted as "25".
            byte crc = Encoding.Default.GetBytes(command).Aggregate<byte, byte>(0, (current, foo) => (byte) (current + foo));
            crc = Encoding.Default.GetBytes(parameter).Aggregate(crc, (byte current, byte foo) => (byte) (current + foo));
            byte[] calcCrc = {crc};

            string calculatedCrc = calcCrc[0].ToString("X2");

            // The comparison is exact, so a received checksum in lowercase hex fails. A failing
            // frame is logged and dropped without acknowledging any packet.
            if (calculatedCrc.ToUpperInvariant() != inCrc)
            {
                mDevice.DebugException("Command with bad CRC received.");
                return;
            }

            // Exceptions from parsing, such as int.Parse on a non-numeric data field or a
            // Substring on a short frame, are reported to the host instead of propagating out of
            // OnReceiveAsync.
            try
            {
                await ParseCommandAsync(command, parameter, command + parameter);
            }
            catch (Exception e)
            {
                mDevice.Host.Exception("Error parsing received data.", e);
            }
        }

        /// <summary>
        /// Dispatches on the three-digit code, and any code not listed is ignored. readData is the
        /// code plus the data and is used only by the 570 label case.
        /// </summary>
        private async Task ParseCommandAsync(string command, string parameter, string readData)
        {
            switch (command)
            {
               case "500":
                    ConnectionEstablished();
                    await AckLastPacketAsync();
                    break;
                // A bad-checksum reply is logged but still acknowledges the last packet.
                case "501":
                    mDevice.DebugException("Error processing DSC command.(Bad checksum)");
                    await AckLastPacketAsync();
                    break;
               // Maps the error number to text, and a number not listed leaves the text empty. The
               // last packet is acknowledged before the error is reported to the device.
               case "502":
                    string exceptionText = string.Empty;
                    switch (parameter)
                    {
                        case "001":
                            exceptionText = "RS-232 receive buffer overrun (a command is received while another is still being processed).";
                            break;
                        case "002":
                            exceptionText = "RS-232 receive buffer overflow.";
                            break;
                        case "003":
                            exceptionText = "Keybus transmit buffer overrun.";
                            break;
                        case "010":
                            exceptionText = "Keybus transmit buffer overrun.";
                            break;
                        case "011":
                            exceptionText = "Keybus transmit time timeout.";
                            break;
                        case "012":
                            exceptionText = "Keybus transmit mode timeout.";
                            break;
                        case "013":
                            exceptionText = "Keybus transmit keystring timeout.";
                            break;
                        case "014":
                            exceptionText = "Keybus not functioning (the PC5401 cannot communicate with the security system).";
                            break;
                        case "015":
                            exceptionText = "Keybus busy (attempting to disarm or arm with user code).";
                            break;
                        case "016":
                            exceptionText = "Keybus busy - lockout (too many disarm attempts).";
                            break;
                        case "017":
                            exceptionText = "Keybus busy - installers mode (alarm in installers mode - most functions unavailable).";
                            break;
                        case "020":
                            exceptionText = "Syntax error.";
                            break;
                        case "021":
                            exceptionText = "Partition error - partition out of bounds.";
                            break;
                        case "022":
                            exceptionText = "Command not supported.";
                            break;
                        case "023":
                            exceptionText = "System not armed.";
                            break;
                        case "024":
                            exceptionText = "System not ready to arm,";
                            break;
                        case "025":
                            exceptionText = "Command invalid length.";
                            break;
                        case "026":
                            exceptionText = "User code not required.";
                            break;
                        case "027":
                            exceptionText = "Invalid characters in command.";
                            break;
                        case "028":
                            exceptionText = "Virtual keypad is disabled.";
                            break;
                        case "029":
                            exceptionText = "Parameter not valid";
                            break;
                        case "030":
                            exceptionText = "Keypad does not come out of blank mode.";
                            break;
                        case "031":
                            exceptionText = "IT-100 is already in thermostat menu.";
                            break;
                        case "032":
                            exceptionText = "IT-100 is not in thermostat menu.";
                            break;
                        case "033":
                            exceptionText = "No response from thermostat or escort modul.";
                            break;
                    }
                    await AckLastPacketAsync();
                    mDevice.DeviceException(exceptionText);
                    break;
               // Characters 3 to 5 of readData are the label number, and the trimmed rest is the
               // label text. For example, "570005Front Door" adds zone 5 named "Front Door", and
               // numbers 101 to 108 become partitions 1 to 8. Other numbers are ignored, and no
               // packet is acknowledged here.
               case "570":
                    // Is output from 001 to 064 or 101 to 108 what if we get
                    // output for a inactive zone/partition
                    int which = int.Parse(readData.Substring(3, 3));
                    string outputString = readData.Trim().Substring(6);
                    
                    if (which is >= 1 and <= 64)
                    {
                        // These are our "Zones"
                        mDevice.OnAddZone(which, outputString);
                    }

                    if (which is >= 101 and <= 108)
                    {
                        // these are our partitions.
                        mDevice.OnAddPartition(which - 100, outputString);
                    }

                    break;
               // The whole data field is parsed as one number and passed to the device, then the
               // last packet is acknowledged.
               case "580":
                    mDevice.OnBaudRateSet(int.Parse(parameter));
                    await AckLastPacketAsync();
                    break;
               // The first data character is dropped and the rest is the zone number, so "1005"
               // gives zone 5.
               case "601":
                   OnZoneAlarm(int.Parse(parameter.Substring(1)), true);
                    break;
                case "603":
                    // In these zone cases the whole data field is the zone number, so "012" gives
                    // zone 12.
                    OnZoneTamper(int.Parse(parameter), true);
                    break;
                case "604":
                    OnZoneTamper(int.Parse(parameter), false);
                    break;
                case "605":
                    OnZoneFault(int.Parse(parameter), true);
                    break;
                case "606":
                    OnZoneFault(int.Parse(parameter), false);
                    break;
                case "609":
                    OnZoneOpen(int.Parse(parameter), true);
                    break;
                case "610":
                    OnZoneOpen(int.Parse(parameter), false);
                    break;
                case "620":
                    mDevice.OnDuressAlarm();
                    break;
                // Most device-wide codes come in pairs: the first sets the condition and the next
                // clears it.
                case "621":
                    mDevice.OnFireKeyAlarm(true);
                    break;
                case "622":
                    mDevice.OnFireKeyAlarm(false);
                    break;
                case "623":
                    mDevice.OnAmbulanceKeyAlarm(true);
                    break;
                case "624":
                    mDevice.OnAmbulanceKeyAlarm(false);
                    break;
                case "625":
                    mDevice.OnPoliceKeyAlarm(true);
                    break;
                case "626":
                    mDevice.OnPoliceKeyAlarm(false);
                    break;
                case "631":
                    mDevice.OnTwoWaySmokeAlarm(true);
                    break;
                case "632":
                    mDevice.OnTwoWaySmokeAlarm(false);
                    break;
                case "650":
                    OnPartitionReady(int.Parse(parameter), true);
                    break;
                case "651":
                    OnPartitionReady(int.Parse(parameter), false);
                    break;
                // The data is read as partition × 10 plus arming mode, so "12" is partition 1
                // armed away with no delay (mode 2). Values below 10 and modes 4 to 9 change
                // nothing.
                case "652":
                    var armedInt = int.Parse(parameter);
                    if (armedInt < 10) break;
                    var partition = armedInt / 10;
                    switch (armedInt % 10)
                    {
                        case 0:
                            OnPartitionAway(partition);
                            break;
                        case 1:
                            OnPartitionStay(partition);
                            break;
                        case 2:
                            OnPartitionAwayNoDelay(partition);
                            break;
                        case 3:
                            OnPartitionStayNoDelay(partition);
                            break;
                    }

                    break;
                case "654":
                    OnPartitionInAlarm(int.Parse(parameter));
                    break;
                // After the partition is disarmed, alarm is cleared on zones 1 to 64, whatever
                // partition they belong to.
                case "655":
                    OnPartitionDisarmed(int.Parse(parameter));
                    for (int i = 1; i <= 64; i++)
                    {
                        OnZoneAlarm(i, false);
                    }
                    break;
                case "656":
                    OnPartitionExitDelayInProgress(int.Parse(parameter));
                    break;
                case "657":
                    OnPartitionEntryDelayInProgress(int.Parse(parameter));
                    break;
                case "658":
                    OnPartitionKeypadLockOut(int.Parse(parameter));
                    break;
                case "670":
                    OnPartitionInvalidAccessCode(int.Parse(parameter));
                    break;
                case "671":
                    mDevice.DebugException("Function not available.");
                    break;
                // The data is read as partition × 10000 plus a four-digit user number, so "10040"
                // gives partition 1, user 40.
                case "700":
                    var armedAway = int.Parse(parameter);
                    var userClosePartition = armedAway / 10000;
                    var userCloseNumber = armedAway % 10000;
                    OnPartitionUserClosing(userClosePartition, userCloseNumber);
                    break;
                // Uses the same split as 700, so "20003" gives partition 2, user 3.
                case "750":
                    var userOpenArmed = int.Parse(parameter);
                    var userOpenPartition = userOpenArmed / 10000;
                    var userOpenNumber = userOpenArmed % 10000;
                    OnPartitionUserOpening(userOpenPartition, userOpenNumber);
                    break;
                case "800":
                    mDevice.OnBatteryTrouble(true);
                    break;
                case "801":
                    mDevice.OnBatteryTrouble(false);
                    break;
                case "802":
                    mDevice.OnACTrouble(true);
                    break;
                case "803":
                    mDevice.OnACTrouble(false);
                    break;
                case "806":
                    mDevice.OnSystemBellTrouble(true);
                    break;
                case "807":
                    mDevice.OnSystemBellTrouble(false);
                    break;
                case "810":
                    mDevice.OnTelephoneLineTrouble(true);
                    break;
                case "811":
                    mDevice.OnTelephoneLineTrouble(false);
                    break;
                case "812":
                    mDevice.OnTelephoneLine2Trouble(true);
                    break;
                case "813":
                    mDevice.OnTelephoneLine2Trouble(false);
                    break;
                case "814":
                    mDevice.FTCTrouble();
                    break;
                case "816":
                    mDevice.OnDSCBufferNearFull();
                    break;
                case "821":
                    OnZoneLowBattery(int.Parse(parameter), true);
                    break;
                case "822":
                    OnZoneLowBattery(int.Parse(parameter), false);
                    break;
                case "829":
                    mDevice.OnGeneralSystemTamper(true);
                    break;
                case "830":
                    mDevice.OnGeneralSystemTamper(false);
                    break;
                case "840":
                    OnPartitionTrouble(int.Parse(parameter), true);
                    break;
                case "841":
                    OnPartitionTrouble(int.Parse(parameter), false);
                    break;
                case "842":
                    mDevice.OnFireTrouble(true);
                    break;
                case "843":
                    mDevice.OnFireTrouble(false);
                    break;
                // The keypad display and status codes below pass the raw data string to the device
                // without parsing it.
                case "901":
                    mDevice.OnLcdChange(parameter);
                    break;
                case "902":
                    mDevice.OnLcdCursor(parameter);
                    break;
                case "903":
                    mDevice.OnLedStatus(parameter);
                    break;
                case "904":
                    mDevice.OnBeepStatus(parameter);
                    break;
                case "905":
                    mDevice.OnToneStatus(parameter);
                    break;
                case "906":
                    mDevice.OnBuzzerStatus(parameter);
                    break;
                case "907":
                    mDevice.OnDoorChimeStatus(parameter);
                    break;
                case "908":
                    mDevice.OnSoftwareVersion(parameter);
                    break;
            }
        }

        /// <summary>
        /// Each partition handler below forwards the call to every partition whose number matches.
        /// An unmatched number does nothing, and duplicate numbers all receive the call.
        /// </summary>
        public void OnPartitionReady(int partition, bool ready)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionReady(ready);
            }
        }

        public void OnPartitionAway(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionAway();
            }
        }

        public void OnPartitionStay(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionStay();
            }
        }

        public void OnPartitionAwayNoDelay(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionAwayNoDelay();
            }
        }

        public void OnPartitionStayNoDelay(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionStayNoDelay();
            }
        }

        public void OnPartitionInAlarm(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionInAlarm();
            }
        }

        public void OnPartitionDisarmed(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionDisarmed();
            }
        }

        public void OnPartitionExitDelayInProgress(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionExitDelayInProgress();
            }
        }

        public void OnPartitionEntryDelayInProgress(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionEntryDelayInProgress();
            }
        }

        public void OnPartitionKeypadLockOut(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionKeypadLockOut();
            }
        }

        public void OnPartitionInvalidAccessCode(int partition)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionInvalidAccessCode();
            }
        }

        /// <summary>
        /// The user number comes from the 750 split in ParseCommandAsync, and
        /// OnPartitionUserClosing gets its number from the 700 split.
        /// </summary>
        public void OnPartitionUserOpening(int partition, int user)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionUserOpening(user);
            }
        }

        public void OnPartitionUserClosing(int partition, int user)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionUserClosing(user);
            }
        }

        public void OnPartitionTrouble(int partition, bool trouble)
        {
            foreach (var partitionDef in Partitions.Where(x => x.PartitionNumber == partition))
            {
                partitionDef.OnPartitionTrouble(trouble);
            }
        }
        /// <summary>
        /// The zone handlers work the same way, matching on ZoneNumber. OnZoneAlarm is also called
        /// for zones 1 to 64 whenever a partition reports disarmed.
        /// </summary>
        public void OnZoneOpen(int zone, bool value)
        {
            foreach (var partitionDef in Zones.Where(x => x.ZoneNumber == zone))
            {
                partitionDef.OnZoneOpen(value);
            }
        }

        public void OnZoneAlarm(int zone, bool value)
        {
            foreach (var partitionDef in Zones.Where(x => x.ZoneNumber == zone))
            {
                partitionDef.OnZoneAlarm(value);
            }
        }

        public void OnZoneTamper(int zone, bool value)
        {
            foreach (var partitionDef in Zones.Where(x => x.ZoneNumber == zone))
            {
                partitionDef.OnZoneTamper(value);
            }
        }

        public void OnZoneFault(int zone, bool value)
        {
            foreach (var partitionDef in Zones.Where(x => x.ZoneNumber == zone))
            {
                partitionDef.OnZoneFault(value);
            }
        }

        public void OnZoneLowBattery(int zone, bool value)
        {
            foreach (var partitionDef in Zones.Where(x => x.ZoneNumber == zone))
            {
                partitionDef.OnZoneLowBattery(value);
            }
        }
        #endregion
    }
}
