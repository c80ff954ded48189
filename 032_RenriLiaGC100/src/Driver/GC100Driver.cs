/*
 * Talks to a GC-100 over TCP port 4998 at the device's IP, splits replies into carriage-return
 * lines and dispatches each line by its leading text. Outgoing commands go through the base
 * client's queue, and a reply is tied to the last queued packet, which is acknowledged, given a
 * state, or told of a finished IR send. A one-shot 30-second timer sends GetDevices whenever no
 * data has arrived for that long, and each reply restarts it. The mParseGetDevices flag decides
 * whether a device listing fills the owning GC100 with IR, relay and sensor devices or only
 * confirms the connection.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Drivers.SendQueue;
using BOSCommon.Log.Data;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver.Commands;
using RenriLia.GC100.Driver.Common;
using Timer = System.Timers.Timer;

namespace RenriLia.GC100.Driver
{
    public class GC100Driver : BOSCommon.Drivers.BOSTcpClient
    {
        /// <summary>
        /// Owning device: receives discovered devices, error log lines and unsolicited state
        /// changes.
        /// </summary>
        private readonly GC100 mDevice;

        /// <summary>
        /// Null before StartAsync and after StopAsync; ResetPingTimer relies on null-conditional
        /// calls for that window.
        /// </summary>
        private Timer mPingTimer;
        /// <summary>
        /// True from a GetDevices() call until the next endlistdevices line. While it is true,
        /// device lines are turned into devices and the end of the list does not call
        /// ConnectionEstablished.
        /// </summary>
        private bool mParseGetDevices;
        /// <summary>
        /// Line terminator given to LineParser; OnReceiveAsync also trims it from the end of each
        /// reply.
        /// </summary>
        private const byte CarriageReturn = 13;
        

        /// <summary>
        /// Traffic is logged as ASCII text, matching the line-based protocol.
        /// </summary>
        public override DebugType DebugEncoding => DebugType.Ascii;

        /// <summary>
        /// The port is fixed at 4998; only the address comes from the device. The flag starts false
        /// so that the first device listing confirms the connection.
        /// </summary>
        public GC100Driver(GC100 device) : base(device, device.IP, 4998)
        {
            mDevice = device;
            mParseGetDevices = false;
        }

        public override Task StartAsync()
        {
            // The parser is set before the first command is queued, so that command's reply is
            // already split into lines.
            Parser = new LineParser(CarriageReturn);

            // AutoReset is false, so the timer fires once per start; OnTimerPing restarts it after
            // each ping.
            mPingTimer = new Timer(30000) { AutoReset = false };
            mPingTimer.Elapsed += OnTimerPing;
            mPingTimer.Start();

            // Sent with mParseGetDevices false, so its endlistdevices reply calls
            // ConnectionEstablished instead of adding devices.
            SendCommand(new GetDevices());

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unhooks the handler before stopping and disposing the timer, then nulls the field; a
        /// second call finds it null and does nothing.
        /// </summary>
        public override Task StopAsync()
        {
            if (mPingTimer != null)
            {
                mPingTimer.Elapsed -= OnTimerPing;
                mPingTimer.Stop();
                mPingTimer.Dispose();
                mPingTimer = null;
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Every GC-100 command goes through the base queue; the reply handlers find it again
        /// through GetLastPacketAsync.
        /// </summary>
        public void SendCommand(GCQueueItem command)
        {
            Enqueue(command);
        }

        /// <summary>
        /// Parse the data into commands so we know what the response was, then process the command
        /// </summary>
        /// <param name="bytes"></param>
        public override async Task OnReceiveAsync(byte[] bytes)
        {
            // Any received line counts as activity, so the 30-second ping countdown starts over.
            ResetPingTimer();


            // Trailing carriage returns are trimmed for the text splitting below, while the prefix
            // tests use the raw bytes through IsEqual.
            string response = Encoding.ASCII.GetString(bytes).TrimEnd('\r');

            // Replies are matched by prefix in the order written, and a line that matches none of
            // them is dropped with no acknowledgement. For completeir, the SendCode caller is told
            // first, and then the same last packet is acknowledged.
            if (IsEqual(bytes, "completeir")) //Returns the success or failure of an IR command
            {
                await CompleteIrReceivedAsync();
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "device")) //Reports the module and connector for each device (not sensor) in the GC-100
            {
                // Device lines are ignored unless a GetDevices() call is pending. Nothing is
                // acknowledged here; the listing is acknowledged once, on endlistdevices.
                if (mParseGetDevices)
                {
                    // The expected form is "device,<module>,<count> <type>". Example: "device,2,3
                    // IR" splits into "device,2,3" and "IR", giving module 2 and count 3, so IR
                    // devices with Relay 1, 2 and 3 are added. A failed TryParse yields 0, a count
                    // of 0 adds nothing, and an unrecognised type adds nothing.
                    string[] splits = response.Split(' ');
                    if (splits.Length == 2)
                    {
                        string[] split2 = splits[0].Split(',');
                        if (split2.Length == 3)
                        {
                            int.TryParse(split2[1], out int module);
                            int.TryParse(split2[2], out int relays);
                            // Relays are numbered from 1 up to the reported count.
                            for (int i = 1; i <= relays; i++)
                            {
                                if (splits[1] == "IR")
                                {
                                    IRDevice dev = new IRDevice {Module = module, Relay = i};
                                    mDevice.AddDevice(dev);
                                }
                                else if (splits[1] == "RELAY")
                                {
                                    RelayOutput dev = new RelayOutput {Module = module, Relay = i};
                                    mDevice.AddDevice(dev);
                                }
                                else if (splits[1] == "SENSOR")
                                {
                                    DigitalInput dev = new DigitalInput {Module = module, Relay = i};
                                    mDevice.AddDevice(dev);
                                }
                            }
                        }
                    }
                }
            }
            else if (IsEqual(bytes, "endlistdevices")) //Reports the end of the list of devices
            {
                // A listing requested by GetDevices() only clears the flag and acknowledges. A
                // listing from StartAsync or a ping also reports the connection as established.
                if (mParseGetDevices)
                {
                    mParseGetDevices = false;
                    await CommandReceivedAsync();
                    return;
                }
                ConnectionEstablished();
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "version")) //Reports the module’s firmware version
            {
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "devicechange")) //Reports a change in device configuration 
            {
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "unknowncommand")) //Reports a command error 
            {
                string unknownResponse = response;
                string errorText;
                // The matches are substring checks ("unknowncommand 1" is also in the reply of code 10),
                // so the two-digit codes are tested before the one-digit ones.
                if (unknownResponse.IndexOf("unknowncommand 10", StringComparison.Ordinal) != -1)
                    errorText = "Number of transitions in the IR command is not even (the same number of on and off transitions is required).";
                else if (unknownResponse.IndexOf("unknowncommand 11", StringComparison.Ordinal) != -1)
                    errorText = "Contact closure command sent to a module that is not a relay.";
                else if (unknownResponse.IndexOf("unknowncommand 12", StringComparison.Ordinal) != -1)
                    errorText = "Missing carriage return. All commands must end with a carriage return.";
                else if (unknownResponse.IndexOf("unknowncommand 13", StringComparison.Ordinal) != -1)
                    errorText = "State was requested of an invalid connector address, or the connector is programmed as IR out and not sensor in.";
                else if (unknownResponse.IndexOf("unknowncommand 14", StringComparison.Ordinal) != -1)
                    errorText = "Command sent to the unit is not supported by the GC-100.";
                else if (unknownResponse.IndexOf("unknowncommand 15", StringComparison.Ordinal) != -1)
                    errorText = "Maximum number of IR transitions exceeded. (SM_IR_INPROCESS)";
                else if (unknownResponse.IndexOf("unknowncommand 16", StringComparison.Ordinal) != -1)
                    errorText = "Invalid number of IR transitions (must be an even number).";
                else if (unknownResponse.IndexOf("unknowncommand 21", StringComparison.Ordinal) != -1)
                    errorText = "Attempted to send an IR command to a non-IR module.";
                else if (unknownResponse.IndexOf("unknowncommand 23", StringComparison.Ordinal) != -1)
                    errorText = "Command sent is not supported by this type of module.";
                else if (unknownResponse.IndexOf("unknowncommand 1", StringComparison.Ordinal) != -1)
                    errorText = "Time out occurred because carriage return <CR> not received. The request was not processed";
                else if (unknownResponse.IndexOf("unknowncommand 2", StringComparison.Ordinal) != -1)
                    errorText = "Invalid module address (module does not exist) received when attempting to ascertain the version number (getversion).";
                else if (unknownResponse.IndexOf("unknowncommand 3", StringComparison.Ordinal) != -1)
                    errorText = "Invalid module address (module does not exist).";
                else if (unknownResponse.IndexOf("unknowncommand 4", StringComparison.Ordinal) != -1)
                    errorText = "Invalid connector address.";
                else if (unknownResponse.IndexOf("unknowncommand 5", StringComparison.Ordinal) != -1)
                    errorText = "Connector address 1 is set up as “sensor in” when attempting to send an IR command.";
                else if (unknownResponse.IndexOf("unknowncommand 6", StringComparison.Ordinal) != -1)
                    errorText = "Connector address 2 is set up as “sensor in” when attempting to send an IR command.";
                else if (unknownResponse.IndexOf("unknowncommand 7", StringComparison.Ordinal) != -1)
                    errorText = "Connector address 3 is set up as “sensor in” when attempting to send an IR command.";
                else if (unknownResponse.IndexOf("unknowncommand 8", StringComparison.Ordinal) != -1)
                    errorText = "Offset is set to an even transition number, but should be set to an odd transition number in the IR command.";
                else if (unknownResponse.IndexOf("unknowncommand 9", StringComparison.Ordinal) != -1)
                    errorText = "Maximum number of transitions exceeded (256 total on/off transitions allowed).";
                else
                    errorText = "Unknown error. " + unknownResponse;

                // Every code, matched or not, is logged as an error on the device, and the pending
                // item is then acknowledged in the same way as a normal reply.
                mDevice.WriteDebug(DebugLogSourceType.Error, errorText);
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "ERR ")) 
            {
                // None of these patterns contains another (for example, "ERR IR001" does not
                // contain "ERR 001"), so the order of the tests does not change which text is
                // chosen.
                string errResponse = response;
                string errorText;

                //Error starting with ERR, some modules, some errors
                if (errResponse.IndexOf("ERR 001", StringComparison.Ordinal) != -1)
                    errorText = "Invalid request. Command not found.";
                else if (errResponse.IndexOf("ERR 002", StringComparison.Ordinal) != -1)
                    errorText = "Bad request syntax used with a known command.";
                else if (errResponse.IndexOf("ERR 003", StringComparison.Ordinal) != -1)
                    errorText = "Invalid or missing module and/ or connector address.";
                else if (errResponse.IndexOf("ERR 004", StringComparison.Ordinal) != -1)
                    errorText = "No carriage return found.";
                else if (errResponse.IndexOf("ERR 005", StringComparison.Ordinal) != -1)
                    errorText = "Command not supported by current Flex Link Port setting.";
                else if (errResponse.IndexOf("ERR 006", StringComparison.Ordinal) != -1)
                    errorText = "Settings are locked.";
                else if (errResponse.IndexOf("ERR IR001", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Invalid ID value.";
                else if (errResponse.IndexOf("ERR IR002", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Invalid frequency.";
                else if (errResponse.IndexOf("ERR IR003", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Invalid repeat.";
                else if (errResponse.IndexOf("ERR IR004", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Invalid offset.";
                else if (errResponse.IndexOf("ERR IR005", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Invalid IR pulse value.";
                else if (errResponse.IndexOf("ERR IR006", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Odd amount of IR pulse values (must be even).";
                else if (errResponse.IndexOf("ERR IR007", StringComparison.Ordinal) != -1)
                    errorText = "IR error: Maximum pulse pair limit exceeded.";
                else if (errResponse.IndexOf("ERR SL001", StringComparison.Ordinal) != -1)
                    errorText = "Serial error: Invalid baud rate.";
                else if (errResponse.IndexOf("ERR SL002", StringComparison.Ordinal) != -1)
                    errorText = "Serial error: Invalid flow control or duplex setting.";
                else if (errResponse.IndexOf("ERR SL003", StringComparison.Ordinal) != -1)
                    errorText = "Serial error: Invalid parity setting.";
                else if (errResponse.IndexOf("ERR SL004", StringComparison.Ordinal) != -1)
                    errorText = "Serial error: Invalid stop bits setting.";
                else if (errResponse.IndexOf("ERR RS001", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Invalid logical relay type.";
                else if (errResponse.IndexOf("ERR RS002", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Invalid logical relay state.";
                else if (errResponse.IndexOf("ERR RS003", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Unsupported operation.";
                else if (errResponse.IndexOf("ERR RS004", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Logical relay disabled or not available.";
                else if (errResponse.IndexOf("ERR RS008", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Invalid sensor notify port value.";
                else if (errResponse.IndexOf("ERR RS009", StringComparison.Ordinal) != -1)
                    errorText = "Relay & sensor error: Invalid sensor notify timer value.";
                else
                    errorText = "Unknown error. " + errResponse;

                // Logged and acknowledged in the same way as the unknowncommand replies.
                mDevice.WriteDebug(DebugLogSourceType.Error, errorText);
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "ERR_")) 
            {
                // When no pattern is found, the text falls back to "Unknown error." followed by
                // the raw reply.
                string errResponse = response;
                string errorText;

                //Error starting with ERR_, older firmware modules
                if (errResponse.IndexOf("ERR_1", StringComparison.Ordinal) != -1)
                    errorText = "Invalid command. Command not found.";
                else if (errResponse.IndexOf("ERR_2", StringComparison.Ordinal) != -1)
                    errorText = "Invalid module address (does not exist).";
                else if (errResponse.IndexOf("ERR_3", StringComparison.Ordinal) != -1)
                    errorText = "Invalid connector address (does not exist).";
                else if (errResponse.IndexOf("ERR_4", StringComparison.Ordinal) != -1)
                    errorText = "Invalid ID value.";
                else if (errResponse.IndexOf("ERR_5", StringComparison.Ordinal) != -1)
                    errorText = "Invalid frequency value.";
                else if (errResponse.IndexOf("ERR_6", StringComparison.Ordinal) != -1)
                    errorText = "Invalid repeat value.";
                else if (errResponse.IndexOf("ERR_7", StringComparison.Ordinal) != -1)
                    errorText = "Invalid offset value.";
                else if (errResponse.IndexOf("ERR_8", StringComparison.Ordinal) != -1)
                    errorText = "Invalid pulse count.";
                else if (errResponse.IndexOf("ERR_9", StringComparison.Ordinal) != -1)
                    errorText = "Invalid pulse data.";
                else if (errResponse.IndexOf("ERR_10", StringComparison.Ordinal) != -1)
                    errorText = "Uneven amount of <on|off> statements.";
                else if (errResponse.IndexOf("ERR_11", StringComparison.Ordinal) != -1)
                    errorText = "No carriage return found.";
                else if (errResponse.IndexOf("ERR_12", StringComparison.Ordinal) != -1)
                    errorText = "Repeat count exceeded.";
                else if (errResponse.IndexOf("ERR_13", StringComparison.Ordinal) != -1)
                    errorText = "IR command sent to input connector.";
                else if (errResponse.IndexOf("ERR_14", StringComparison.Ordinal) != -1)
                    errorText = "Blaster command sent to non-blaster connector.";
                else if (errResponse.IndexOf("ERR_15", StringComparison.Ordinal) != -1)
                    errorText = "No carriage return before buffer full.";
                else if (errResponse.IndexOf("ERR_16", StringComparison.Ordinal) != -1)
                    errorText = "No carriage return.";
                else if (errResponse.IndexOf("ERR_17", StringComparison.Ordinal) != -1)
                    errorText = "Bad command syntax.";
                else if (errResponse.IndexOf("ERR_18", StringComparison.Ordinal) != -1)
                    errorText = "Sensor command sent to non-input connector.";
                else if (errResponse.IndexOf("ERR_19", StringComparison.Ordinal) != -1)
                    errorText = "Repeated IR transmission failure.";
                else if (errResponse.IndexOf("ERR_20", StringComparison.Ordinal) != -1)
                    errorText = "Above designated IR <on|off> pair limit.";
                else if (errResponse.IndexOf("ERR_21", StringComparison.Ordinal) != -1)
                    errorText = "Symbol odd boundary.";
                else if (errResponse.IndexOf("ERR_22", StringComparison.Ordinal) != -1)
                    errorText = "Undefined symbol.";
                else if (errResponse.IndexOf("ERR_23", StringComparison.Ordinal) != -1)
                    errorText = "Unknown option.";
                else if (errResponse.IndexOf("ERR_24", StringComparison.Ordinal) != -1)
                    errorText = "Invalid baud rate setting.";
                else if (errResponse.IndexOf("ERR_25", StringComparison.Ordinal) != -1)
                    errorText = "Invalid flow control setting.";
                else if (errResponse.IndexOf("ERR_26", StringComparison.Ordinal) != -1)
                    errorText = "Invalid parity setting.";
                else if (errResponse.IndexOf("ERR_27", StringComparison.Ordinal) != -1)
                    errorText = "Settings are locked.";
                else
                    errorText = "Unknown error. " + errResponse;

                mDevice.WriteDebug(DebugLogSourceType.Error, errorText);
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "state,")) //Get the state of a connect (relay or digital sensor) on the device
            {
                // Example: "state,4:1,0" splits into "state", "4:1" and "0", so the last GetState
                // or SetState packet receives false. A third field other than "0" or "1" skips the
                // state callback, but the pending item is still acknowledged.
                string[] splitArray = response.Split(',');

                //Module number or logical relay number
                //Relay type
                //Relay state
                if (splitArray.Length > 2)
                {
                    if (splitArray[2] == "0")
                        await StateReceivedAsync(false);
                    else if (splitArray[2] == "1")
                        await StateReceivedAsync(true);
                }
                
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "setstate,"))//sets the state of a connect (relay or digital sensor) on the device
            {
                // Parsed like state replies; StateReceivedAsync decides from the last packet
                // whether OnGetState or OnSetState is called.
                string[] splitArray = response.Split(',');

                //Module number or logical relay number
                //Relay type
                //Relay state
                if (splitArray.Length > 2)
                {
                    if (splitArray[2] == "0")
                        await StateReceivedAsync(false);
                    else if (splitArray[2] == "1")
                        await StateReceivedAsync(true);
                }
                
                await CommandReceivedAsync();
            }
            else if (IsEqual(bytes, "statechange,")) //Reports a change to the state of a relay/sensor inputs
            {
                // This is an unsolicited report, so nothing is acknowledged. Example:
                // "statechange,4:3,1" gives module 4, relay 3 and state true for the owning
                // device. An address without a colon, or with non-numeric parts, is ignored.
                string[] splitArray = response.Split(',');

                //A change of state from “0” (off) to “1” (on) or “1” (on) to “0” (off).
                if (splitArray.Length > 2)
                {
                    string addressString = splitArray[1];
                    string[] addressArray = addressString.Split(':');
                    if (addressArray.Length > 1 &&
                        int.TryParse(addressArray[0], out int module) &&
                        int.TryParse(addressArray[1], out int relay))
                    {
                        if (splitArray[2] == "0")
                            StateChangeRecived(new ConnectorAddress(module, relay), false);
                        else if (splitArray[2] == "1")
                            StateChangeRecived(new ConnectorAddress(module, relay), true);
                    }
                }
            }
            else if (IsEqual(bytes, "serialoverflow")) //Reports that the data in the serial port buffer has exceeded the buffer size 
            {
                // Treated as a reply to the pending item and acknowledged; no error is logged.
                await CommandReceivedAsync();
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread after 30 seconds without data. The queued GetDevices leaves
        /// mParseGetDevices unchanged, so a normal reply confirms the connection again, and the
        /// one-shot timer is restarted for the next cycle.
        /// </summary>
        public void OnTimerPing(object sender, EventArgs eArgs)
        {
            SendCommand(new GetDevices());
            mPingTimer.Start();
        }

        /// <summary>
        /// Stop followed by Start makes the full 30-second interval count again from now.
        /// </summary>
        public void ResetPingTimer()
        {
            mPingTimer?.Stop();
            mPingTimer?.Start();
        }

        /// <summary>
        /// Elapsed handler that asks the base client to reconnect, passing the reason "NoAck" and
        /// 3000.
        /// </summary>
        public void OnAckgnowledgeTimerPing(object sender, System.Timers.ElapsedEventArgs eArgs)
        {
            Reconnect("NoAck", 3000);
        }

        /// <summary>
        /// The flag is set before queueing so that the device lines of this reply fill the owning
        /// device; endlistdevices clears it again.
        /// </summary>
        public void GetDevices()
        {
            mParseGetDevices = true;
            SendCommand(new GetDevices());
        }

        /// <summary>
        /// Acknowledges only when the last packet sent is a GCQueueItem; anything else is left
        /// alone.
        /// </summary>
        private async Task CommandReceivedAsync()
        {
            if (await GetLastPacketAsync() is GCQueueItem command)
            {
                await command.OnAckAsync();
            }
        }

        /// <summary>
        /// Only a SendCode packet is reported: its CallingObject, if any, gets the packet's
        /// StateAfterComplete. The acknowledgement is done separately by CommandReceivedAsync.
        /// </summary>
        private async Task CompleteIrReceivedAsync()
        {
            if (await GetLastPacketAsync() is SendCode command)
            {
                command.CallingObject?.AckReceived(command.StateAfterComplete);
            }
        }

        /// <summary>
        /// Routes a reported state to the object that the last GetState or SetState packet refers
        /// to. A RelayOutput gets OnGetState or OnSetState according to the packet type, while a
        /// DigitalInput gets OnGetState in both cases. Other object types and other packets are
        /// ignored.
        /// </summary>
        private async Task StateReceivedAsync(bool state)
        {
            QueueItem packet = await GetLastPacketAsync();
            if (packet is GetState getState)
            {
                if (getState.StateObject != null)
                {
                    switch (getState.StateObject)
                    {
                        case RelayOutput dev:
                            dev.OnGetState(state);
                            break;
                        case DigitalInput dev:
                            dev.OnGetState(state);
                            break;
                    }
                }
            }

            if (packet is SetState setState)
            {
                if (setState.StateObject != null)
                {
                    switch (setState.StateObject)
                    {
                        case RelayOutput dev:
                            dev.OnSetState(state);
                            break;
                        case DigitalInput dev:
                            dev.OnGetState(state);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes unsolicited changes straight to the owning device without touching the queue.
        /// </summary>
        private void StateChangeRecived(ConnectorAddress address, bool state)
        {
            mDevice.OnStateChanged(address, state);
        }

        /// <summary>
        /// Prefix test: returns true when the first text.Length bytes equal the text's characters
        /// one by one, so longer replies still match. Example: the bytes "statechange,1:1,1"
        /// against "state," fail at index 5 ('c' against ','). An empty text matches any non-null
        /// array, and two nulls count as equal.
        /// </summary>
        public static bool IsEqual(byte[] bytes, string text)
        {
            if (bytes == null && text == null)
                return true;

            if (bytes == null || text == null)
                return false;

            if (bytes.Length < text.Length)
                return false;

            for (int i = 0; i < text.Length; i++)
            {
                if (bytes[i] != text[i])
                    return false;

            }

            return true;
        }
    }
}
