/*
 * Drives a GSM modem over a serial link with AT commands: it sends SMS, places voice calls, reads
 * incoming SMS, and reports signal strength and incoming calls to the Messaging device. Every
 * command goes through EnqueueCommand into the base client's queue. OnReceiveAsync splits incoming
 * bytes into lines, and ProcessCommandAsync matches each line, usually acknowledging the last
 * queued packet. Calls and SMS share the modem, so during a call new SMS wait in mSmsQueue and
 * further call batches in mCallingQueue; CheckQueues decides what runs next when a call ends. A
 * ping timer polls signal strength after 30000 ms without received data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using BOSCommon.Drivers;
using BOSCommon.Log.Data;
using DorroFen.Helpers;
using BOSCommon.Drivers.Common;

namespace DorroFen.Drivers
{
    public sealed class GSMModemDriver(Messaging device) : BOSSerialClient(device, device.COMPort, device.BaudRate, device.DataBits, device.Parity, device.StopBits, device.Handshake)
    {
        #region Properties

        public override DebugType DebugEncoding => DebugType.ASCII;
        public override int WriteDelay => 250;

        #endregion

        #region Fields

        private bool mSmsSendingFlag;
        private bool mSmsTextSendingFlag;
        private string mSendText = "";
        private readonly Messaging mDevice = device;
        /// <summary>
        /// Created in StartAsync and set to null in StopAsync; ResetPingTimer does nothing while it
        /// is null.
        /// </summary>
        private Timer? mPingTimer;
        /// <summary>
        /// Replaced by a new timer for each dialled number; when it elapses, a hang-up is queued.
        /// </summary>
        private Timer? mCallingTimer;

        private string mDequeueString = "dequeue";

        /// <summary>
        /// Batch id of the number currently being dialled. EndCallsForThisEvent uses it to drop the
        /// rest of that batch; it is null when no call event is active.
        /// </summary>
        private string? mCallingGuid = null;
        /// <summary>
        /// Numbers still to dial, in dialling order, each as a one-entry dictionary that maps its
        /// batch id to the number.
        /// </summary>
        private List<Dictionary<string, string>> mCallingQueue = [];
        /// <summary>
        /// SMS parts requested while a call was in progress; they are sent once calling stops.
        /// </summary>
        private List<SMSMessage> mSmsQueue = [];

        /// <summary>
        /// Receive line buffer. mBufferIndex is the next write position and wraps to 0 when the
        /// buffer is full, so a line longer than the buffer loses its start.
        /// </summary>
        private readonly byte[] mBuf = new byte[65536];
        /// <summary>
        /// Set after a +CMGR header, so that the next unmatched line is taken as that message's
        /// text.
        /// </summary>
        private bool mReceiveFlag;
        /// <summary>
        /// A single instance reused for every incoming SMS; its fields are reset after each
        /// delivery.
        /// </summary>
        private readonly SMSMessage mIncomingMessage = new()
        {
            Number = string.Empty,
            Text = string.Empty
        };

        /// <summary>
        /// True from dialling until the call event ends. While it is set, SendSMS queues parts
        /// instead of sending them, and MakeCall appends to the calling queue.
        /// </summary>
        private bool mCallingInProgress;
        private int mBufferIndex;
        private List<SMSMessageLog> mMessages = [];
        /// <summary>
        /// The last received character other than '\n' and ' ', used by OnReceiveAsync to recognise
        /// two-character line endings.
        /// </summary>
        private char mLastCharInBuffer;

        #endregion

        #region Public methods

        /// <summary>
        /// Only queues the initialization sequence. The ping timer is created here but not started;
        /// the first ResetPingTimer call, triggered by received data, starts it.
        /// </summary>
        public override Task StartAsync()
        {
            mReceiveFlag = false;
            mPingTimer = new Timer { Interval = 30000, AutoReset = false };
            mPingTimer.Elapsed += OnPingTimerElapsed;

            // Reset
            EnqueueCommand(new GSMQueueObject("Flush", "ATZ"));

            // Turn off command echoing
            EnqueueCommand(new GSMQueueObject("EchoOff", "ATE0"));

            // Save settings to profile
            EnqueueCommand(new GSMQueueObject("SaveSettings", "AT&W"));

            // Turn full functionality
            EnqueueCommand(new GSMQueueObject("WakeUp", "AT+CFUN=1"));

            // Text mode
            EnqueueCommand(new GSMQueueObject("TextMode", "AT+CMGF=1"));

            // Enable extended error reporting
            EnqueueCommand(new GSMQueueObject("ExtendedError", "AT+CMEE=1"));

            // Enable caller id reporting
            EnqueueCommand(new GSMQueueObject("CallerID", "AT+CLIP=1"));

            // Check if SMS is supported
            EnqueueCommand(new GSMQueueObject("SMS", "AT+CSMS?"));

            // Maps the configured CNMI setting to AT+CNMI parameters: TwoOne gives "2,1", TwoThree
            // gives "2,3", and any other value keeps "2,2".
            string cnmi="2,2";

            if (mDevice.CNMI == CNMIEnum.TwoOne)
                cnmi = "2,1";
            else if (mDevice.CNMI == CNMIEnum.TwoThree)
                cnmi = "2,3";

            EnqueueCommand(new GSMQueueObject("NewMessageIndication", $"AT+CNMI={cnmi}"));
            EnqueueCommand(new GSMQueueObject("MessageStore", "AT+CPMS=\"MT\",\"MT\""));

            // Check if sending SMS supported
            EnqueueCommand(new GSMQueueObject("CheckCMGS", "AT+CMGS=?"));

            // List messages
            EnqueueCommand(new GSMQueueObject("CheckCMGL", "AT+CMGL=?"));

            // Read message
            EnqueueCommand(new GSMQueueObject("CheckCMGR", "AT+CMGR=?"));

            // Check if SIM supported
            EnqueueCommand(new GSMQueueObject("CheckPIN", "AT+CPIN?"));

            // Queues a first signal-strength query; later queries come from the ping timer.
            GetSignalStrength();

            return Task.CompletedTask;
        }

        /// <summary>
        /// The ping timer is detached, disposed and nulled before the dropped connection is
        /// reported, so later ResetPingTimer calls do nothing.
        /// </summary>
        public override Task StopAsync()
        {
            if (mPingTimer != null)
            {
                mPingTimer.Elapsed -= OnPingTimerElapsed;
                mPingTimer.Stop();
                mPingTimer.Dispose();
                mPingTimer = null;
            }

            mDevice.ConnectionDropped();

            return Task.CompletedTask;
        }

        private void EnqueueCommand(GSMQueueObject item)
        {
            Enqueue(item);
        }

        /// <summary>
        /// With AutoReset false this fires once per countdown; it queues a signal query and
        /// restarts the countdown itself.
        /// </summary>
        private void OnPingTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            GetSignalStrength();
            ResetPingTimer();
        }

        /// <summary>
        /// Stop then Start restarts the full interval, so each received chunk postpones the next
        /// ping.
        /// </summary>
        private void ResetPingTimer()
        {
            if (mPingTimer == null)
                return;
            
            mPingTimer.Stop();
            mPingTimer.Start();
        }

        /// <summary>
        /// Fires 30000 ms after dialling unless an OK for the dial or a BUSY stopped it first. The
        /// OK for this ATH later leads to CheckQueues and the next number in the batch.
        /// </summary>
        private void OnCallingTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            EnqueueCommand(new GSMQueueObject("EndCall", "ATH"));
        }

        /// <summary>
        /// Runs when a call ends. Pending calls continue directly only when no SMS is waiting.
        /// Otherwise text mode is restored first, any queued SMS are sent, and SendSmsQueue then
        /// resumes calling. With both queues empty it still restores text mode and the ping timer.
        /// </summary>
        private void CheckQueues()
        {
            // Check sms before calling
            if (mSmsQueue.Count == 0 && mCallingQueue.Count > 0)
            {
                ContinueCallingQueue();
            }
            else
            {
                EnableTextMode();

                if (mSmsQueue.Count > 0)
                {
                    SendSmsQueue();
                }
            }
        }

        /// <summary>
        /// Ends the current call event by removing every queued number that has the same batch id,
        /// so an OK or BUSY stops dialling the rest of that batch, while batches added by later
        /// MakeCall calls stay queued. Example: batch A has three numbers; the first is removed
        /// when dialled, it gets OK, and the other two A entries are dropped.
        /// </summary>
        private void EndCallsForThisEvent()
        {
            mCallingInProgress = false;
            mCallingTimer?.Stop();
            mCallingTimer?.Dispose();

            var d = mCallingQueue.Where(x => x.First().Key == mCallingGuid).ToList();
            mCallingGuid = null;
            if (d.Count > 0)
            {
                foreach (var item in d)
                {
                    mCallingQueue.Remove(item);
                }
            }

            CheckQueues();
        }

        /// <summary>
        /// Each queued SMS becomes the same command pair that SendSMS uses: the AT+CMGS address
        /// line, then the text followed by (char)26 in the packet named Ctrl+Z. The queue is then
        /// emptied.
        /// </summary>
        private void SendSmsQueue()
        {
            foreach (var item in mSmsQueue)
            {
                EnqueueCommand(new GSMQueueObject("SendSMS", $"AT+CMGS=\"{item.Number}\"", item));
                EnqueueCommand(new GSMQueueObject("Ctrl+Z", $"{item.Text}" + ((char)26), item));
            }
            mSmsQueue.Clear();

            // Check if waiting for calls
            if (mCallingQueue.Count > 0)
            {
                ContinueCallingQueue();
            }
        }

        /// <summary>
        /// Dials only when no call is active, so refilling the queue during a call waits for the
        /// current call to end.
        /// </summary>
        private void ContinueCallingQueue()
        {
            if (mCallingInProgress == false)
            {
                CallFirstNumberFromQueue();
            }
        }

        /// <summary>
        /// Marks calling as finished and switches the modem back to text mode, undoing the
        /// AT+CMGF=0 that MakeCall queued. It then restarts the ping timer that was stopped for
        /// dialling.
        /// </summary>
        private void EnableTextMode()
        {
            mCallingInProgress = false;
            mCallingGuid = null;

            // Switch to text mode
            EnqueueCommand(new GSMQueueObject("TextMode", "AT+CMGF=1"));

            mPingTimer?.Start();
        }

        /// <summary>
        /// All numbers of one request share one random id, which lets EndCallsForThisEvent drop
        /// them together. Example: recipients "a" and "b" give two dictionaries, id→"a" and id→"b",
        /// with the same id.
        /// </summary>
        private List<Dictionary<string, string>> CreateCallingList(List<string> recipients)
        {
            var rtn = new List<Dictionary<string, string>>();
            var id = GenerateRandomId();
            foreach (var item in recipients)
            {
                Dictionary<string, string> dict = [];
                dict.Add(id, item);
                rtn.Add(dict);
            }
            return rtn;
        }

        private string GenerateRandomId()
        {
            // The "N" format gives 32 hex digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Every caller checks that mCallingQueue is not empty first. The ping timer is paused for
        /// the call, and a 30000 ms call timer is started. The dialled entry is removed from the
        /// queue once the dial command has been queued, and its batch id stays in mCallingGuid.
        /// </summary>
        private void CallFirstNumberFromQueue()
        {
            mCallingInProgress = true;
            mPingTimer.Stop();

            mCallingTimer = new Timer { Interval = 30000, AutoReset = false };
            mCallingTimer.Elapsed += OnCallingTimerElapsed;

            string item = mCallingQueue.First().First().Value;
            mCallingGuid = mCallingQueue.First().First().Key;
            EnqueueCommand(new GSMQueueObject("MakeCall", $"ATD{item};"));
            mCallingQueue.RemoveAt(0);
            mCallingTimer.Start();
        }

        /// <summary>
        /// Queues AT+CSQ; ProcessCommandAsync turns the reply into a percentage.
        /// </summary>
        public void GetSignalStrength()
        {
            EnqueueCommand(new GSMQueueObject("Signal", "AT+CSQ"));
        }

        /// <summary>
        /// Strips every trailing '\r' and '\n' only when the message ends with "\r\n" (for example,
        /// "Hi\r\n\r\n" becomes "Hi"). It then sends every part to each recipient in turn.
        /// </summary>
        public void SendSMS(List<string> recipients, string message)
        {
            var msg = message.EndsWith("\r\n")
                ? message.TrimEnd('\r', '\n')
                : message;

            List<string> allMessages = [];
            
            // One SMS GSM-7 max length
            while (msg.Count() >= 160)
            {
                // While 160 or more characters remain, a 159-character part is cut from the front.
                // Example: 400 characters give parts of 159, 159 and 82.
                var part = msg.Substring(0, 159);
                allMessages.Add(part);
                msg = msg.Remove(0, 159);
            }

            allMessages.Add(msg);

            // During a call, parts go to mSmsQueue and are sent after the call ends. Otherwise the
            // AT+CMGS line and the text ending in (char)26 are queued at once, and the part is
            // logged as outgoing.
            foreach (var number in recipients)
            {
                foreach (var text in allMessages)
                {
                    // Check if calling is in progress, if so, put it into the queue
                    if (mCallingInProgress == false)
                    {

                        var SMSObject = new SMSMessage
                        {
                            Number = number,
                            Text = text,
                        };
                        EnqueueCommand(new GSMQueueObject("SendSMS", $"AT+CMGS=\"{number}\"", SMSObject));
                        EnqueueCommand(new GSMQueueObject("Ctrl+Z", $"{text}" + ((char)26), SMSObject));
                        AddMessageToLog(new SMSMessageLog(false, SMSObject));
                    }
                    else
                    {
                        var SMSObject = new SMSMessage
                        {
                            Number = number,
                            Text = text
                        };
                        mSmsQueue.Add(SMSObject);
                    }
                }
            }
        }

        /// <summary>
        /// The AT+CMGF=0 switch is queued even when recipients is empty. While idle, a new request
        /// replaces the calling queue and dials its first number. During a call, it is added as a
        /// separate batch with its own id, so ending the current batch leaves it in place.
        /// </summary>
        public void MakeCall(List<string> recipients)
        {
            // Set non-text mode for correct AT command syntax
            EnqueueCommand(new GSMQueueObject("TextMode", "AT+CMGF=0"));

            if (mCallingInProgress == false)
            {
                if (recipients.Count == 0)
                    return;

                // Reset calling queue if not in progress
                mCallingQueue = CreateCallingList(recipients);
                CallFirstNumberFromQueue();
            }
            else
            {
                // Append recipients to the existing queue
                var l = CreateCallingList(recipients);
                mCallingQueue.AddRange(l);
            }
        }

        /// <summary>
        /// Reads the message at the storage index that +CMTI reported, then deletes it from the
        /// modem.
        /// </summary>
        private void ReadNewMessage(int index)
        {
            EnqueueCommand(new GSMQueueObject("ReadMessage", $"AT+CMGR={index}"));
            EnqueueCommand(new GSMQueueObject("DeleteMessage", $"AT+CMGD={index}"));
        }

        /// <summary>
        /// Device can receive incorrect data and throw and exception.
        /// </summary>
        /// <param name="data">Data.</param>
        public override async Task OnReceiveAsync(byte[] data)
        {
            // Bytes are copied into mBuf one at a time. A line ends when '\n' follows '\r' or ' '
            // follows '>', and the line includes those ending characters; for example, "OK\r\n"
            // becomes the line "OK\r\n" and resets mBufferIndex to 0. Each line is awaited before
            // the next byte is handled, and a partial line stays in mBuf until a later call
            // completes it.
            try
            {
                // Any received data postpones the signal-strength ping.
                ResetPingTimer();

                bool bufferFlag = true; // Copy until delimiter

                foreach (var item in data)
                {
                    mBuf[mBufferIndex] = item;
                    var lastChar = Encoding.ASCII.GetString(new[] { mBuf[mBufferIndex] });
                    switch (lastChar[0])
                    {
                        case '\n':
                        case ' ': // '\n' or ' ' near '>' charecter
                            {
                                // Check end of command
                                if ((mLastCharInBuffer == '\r' && lastChar[0] == '\n')
                                    || (mLastCharInBuffer == '>' && lastChar[0] == ' '))
                                {
                                    var lineBytes = new byte[mBufferIndex + 1];

                                    for (int i = 0; i < mBufferIndex + 1; i++)
                                    {
                                        lineBytes[i] = mBuf[i];
                                    }
                                    bufferFlag = false;

                                    var line = Encoding.ASCII.GetString(lineBytes);

                                    // Blank lines and the "ATE\r\r\n" echo are not processed.
                                    if (line != "\r\n" && line != "ATE\r\r\n")
                                    {
                                        mDevice.WriteDebug(DebugLogSourceType.Receive, "Receive", line);
                                        await ProcessCommandAsync(line);
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                // '\n' and ' ' never become the last character, so "\r\n" and "> "
                                // are still detected when they are split across data chunks.
                                mLastCharInBuffer = lastChar[0];
                                break;
                            }
                    }

                    if (bufferFlag)
                    {
                        // Advances the write position, wrapping to 0 at the end of mBuf.
                        if (mBufferIndex < mBuf.Length - 1)
                            mBufferIndex += 1;
                        else
                            mBufferIndex = 0;
                    }
                    else
                    {
                        // After a complete line, the next byte starts a new line at position 0.
                        mBufferIndex = 0;
                        bufferFlag = true;
                    }
                }
            }
            catch (Exception exc)
            {
                NodeObject.DeviceException("[ErrorReceivingMessages] " + exc.Message);
            }
        }


        public async Task ProcessCommandAsync(string command)
        {
            // Branches are tried in order and the first match wins; for example, a line containing
            // both "+CMGL" and "ERROR" is handled as a plain acknowledgement.
            try
            {
                if (command == "OK\r\n" ||
                    command.Contains("ATZ\r") ||
                    command == "ATE0\r\r\n" ||
                    command == "AT\r\r\n" ||
                    command.Contains("+CPMS") ||
                    command.Contains("+CMGL") ||
                    command.Contains("CSMS") ||
                    command == "OK\r\n" ||
                    command.Contains("RING") ||
                    command == "> ")
                {
                    // An OK whose pending packet is the dial command ends the whole call batch. An
                    // OK for the hang-up sent by the call timer ends only this call, so
                    // CheckQueues dials the batch's next number if one is left.
                    if ((await GetLastPacketAsync() as GSMQueueObject)?.Name == "MakeCall" && command == "OK\r\n")
                    {
                        await AckLastPacketAsync();
                        mCallingTimer.Stop();
                        EndCallsForThisEvent();
                    }
                    else if ((await GetLastPacketAsync() as GSMQueueObject)?.Name == "EndCall" && command == "OK\r\n")
                    {
                        await AckLastPacketAsync();
                        mCallingInProgress = false;
                        CheckQueues();
                    }
                    else
                    {
                        // Every other listed reply, including the "> " prompt, just acknowledges
                        // the pending packet.
                        await AckLastPacketAsync();
                    }
                }
                else if (command == "+CPIN: READY\r\n")
                {
                    // A ready SIM marks the connection as established both in the serial client
                    // and on the Messaging device.
                    ConnectionEstablished();
                    mDevice.ConnectionEstablished();
                    await AckLastPacketAsync();
                }
                else if (command.Contains("ERROR"))
                {
                    // The failure is reported for the pending SMS whatever the error code turns
                    // out to be.
                    var obj = await GetLastPacketAsync() as GSMQueueObject;
                    if (obj != null && obj.SMSObject != null)
                        mDevice.OnGSMModemErrorSendingSMS(obj.SMSObject);

                    // The code is read from the three characters before the trailing "\r\n". "+CME
                    // ERROR: 515\r\n" gives 515, and " 10" parses as 10 because leading spaces are
                    // allowed. A bare "ERROR\r\n" yields "ROR", which fails to parse and leaves 0,
                    // so it falls to the default reconnect.
                    int.TryParse(command.Substring(command.Length - 5, 3), out int errCode);
                    switch (errCode)
                    {
                        case 500:// No error
                            {
                                await AckLastPacketAsync();
                                break;
                            }
                        case 10:// Sim not present
                            {
                                await AckLastPacketAsync();
                                mDevice.OnSIMPresent(false);
                                Reconnect("SIM not present.", 30000);
                                break;
                            }
                        case 302: // Unknown error
                            {
                                await AckLastPacketAsync();
                                break;
                            }
                        case 515: // Please wait
                            {
                                await AckLastPacketAsync();
                                break;
                            }
                        default:
                            {
                                // Unlisted codes reconnect without acknowledging the pending
                                // packet.
                                Reconnect("ERROR", 3000);
                                break;
                            }
                    }
                }
                else if (command.Contains("BUSY"))
                {
                    // BUSY ends the whole batch, just like an OK for the dial command.
                    await AckLastPacketAsync();
                    EndCallsForThisEvent();
                }
                else if (command.Contains("+CMGS:"))
                {
                    // Reports the SMS as sent without acknowledging the packet; a later reply line
                    // that reaches an acknowledging branch does that.
                    var obj = await GetLastPacketAsync() as GSMQueueObject;

                    if (obj != null && obj.SMSObject != null)
                        mDevice.OnSMSSent(obj.SMSObject);
                }
                else if (command.Contains("+CMGW:"))
                {
                    // Takes the storage index after the 7-character prefix; for example, "+CMGW:
                    // 4\r\n" gives 4, since int.Parse tolerates the trailing whitespace. It then
                    // queues AT+CMSS for that stored message.
                    var index = int.Parse(command.Substring(7));
                    EnqueueCommand(new GSMQueueObject("+CMGW:", $"AT+CMSS={index}"));
                }
                else if (command.Contains("+CMTI: "))
                {
                    // For +CMTI: "MT",3 followed by "\r\n", the part after the comma is "3\r\n",
                    // which parses as 3; that message is then read and deleted.
                    var data = command.Split(',');
                    var index = int.Parse(data[1]);
                    ReadNewMessage(index);
                }
                else if (command.Contains("+CSQ:"))
                {
                    var data = command.Split(',');
                    // The number between "+CSQ: " and the first comma is scaled from 0–30 to a
                    // percentage: "+CSQ: 18,99" gives 18 / 30 * 100 = 60.
                    var strength = (int)Math.Round(int.Parse(data[0].Substring(6, data[0].Length - 6)) / 30.0 * 100);
                    mDevice.OnSignalStrengthReceived(strength);
                }
                else if (command.Contains("+CMGR:"))
                {
                    var data = command.Split(',');
                    // The second comma field is the sender with its surrounding quotes stripped.
                    // The text arrives as the next line and is handled in the final branch.
                    mIncomingMessage.Number = data[1].Substring(1, data[1].Length - 2);
                    mIncomingMessage.Text = string.Empty;
                    mReceiveFlag = true;
                }
                else if (command.Contains("+CLIP")) // Incomming
                {
                    // Every incoming call is hung up. The caller number is the text inside the
                    // first pair of quotes, and no number is reported when the line has none.
                    EnqueueCommand(new GSMQueueObject("HangUp", "ATH"));
                    var data = command.Split('"');
                    if (data.Length > 1)
                        mDevice.OnIncomingCall(data[1]);
                }
                else
                {
                    if (mReceiveFlag)
                    {
                        // The line minus its last two characters is the message text. If the text
                        // or number is empty, mReceiveFlag stays set and the next unmatched line
                        // is tried instead.
                        mIncomingMessage.Text = command.Substring(0, command.Length - 2);
                        if (mIncomingMessage.Number != string.Empty && mIncomingMessage.Text != string.Empty)
                        {
                            mDevice.OnIncomingSMS(mIncomingMessage);
                            AddMessageToLog(new SMSMessageLog(true, mIncomingMessage));
                            mReceiveFlag = false;
                            mIncomingMessage.Number = string.Empty;
                            mIncomingMessage.Text = string.Empty;
                        }
                    }
                    else
                    {
                        // Any other unmatched line counts as a failure of the pending SMS packet,
                        // if there is one, and is then acknowledged.
                        var obj = await GetLastPacketAsync() as GSMQueueObject;
                        if (obj != null && obj.SMSObject != null)
                            mDevice.OnGSMModemErrorSendingSMS(obj.SMSObject);

                        if (!command.Contains("AT+") && !command.Contains("=") && !command.Contains(mSendText))
                            mDevice.DeviceException("Error processing received command.");
                        
                        await AckLastPacketAsync();
                    }
                }
            }
            catch (Exception exc)
            {
                NodeObject.DeviceException("[ErrorProcessingMessages] " + exc.Message);
            }
        }

        /// <summary>
        /// Acknowledges the packet the base client returns as the last one, if it is a
        /// GSMQueueObject; when there is no such packet, nothing happens.
        /// </summary>
        private async Task AckLastPacketAsync()
        {
            var packetObj = await GetLastPacketAsync() as GSMQueueObject;
            if (packetObj != null)
                await packetObj.OnAckAsync();
        }

        #endregion

        /// <summary>
        /// Also tells the device that the log changed; both outgoing parts from SendSMS and
        /// incoming messages come through here.
        /// </summary>
        public void AddMessageToLog(SMSMessageLog sms)
        {
            mMessages.Add(sms);
            mDevice.OnMessageLogChanged();
        }

        /// <summary>
        /// Returns the live list itself, so later additions appear in it.
        /// </summary>
        public List<SMSMessageLog> GetMessageLog()
        {
            return mMessages;
        }
    }
}
