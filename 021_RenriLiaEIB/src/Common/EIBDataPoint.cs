/*
 * Represents one KNX group-address data point as a node. It decodes telegrams passed to
 * OnDataReceived into ValueObject, sends value changes through the parent KNX object and answers
 * read requests on its address. Subclasses supply the encoding through GetReceivedValue and
 * GetSendData, and StatusFieldZ8 adds five status flags. OnInit must run before any sending: it
 * restores the saved value, finds the parent KNX and subscribes to its connect event, which then
 * runs the configured on-connect action. OnStartAsync and OnStopAsync arm and tear down two
 * one-shot timers for cyclical sending and reading. Every arming goes through Schedule, which
 * shares a lock and a stopped flag with OnStopAsync and spreads nodes over the seconds of the
 * minute by group address.
 */
using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using RenriLia.EIB.Driver.Common;
using Knx.Falcon;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

using BOSCommon.Node.Attributes;

namespace RenriLia.EIB.Common
{
    /// <summary>
    /// Concrete subclasses need a public parameterless constructor, because the deserialization
    /// constructor builds a fresh instance with Activator.CreateInstance to take its default value.
    /// </summary>
    public abstract class EIBDataPoint : NodeBase
    {
        /// <summary>
        /// Parent connection, set in OnInit. While it is null, OnDataSend does nothing, the cyclic
        /// callbacks treat the node as disconnected and Schedule falls back to the system clock.
        /// </summary>
        public KNX KNX;
        /// <summary>
        /// Status addresses as split from StatusAddress, kept untrimmed. Only the first entry is
        /// read and polled, but any entry can update the value.
        /// </summary>
        private string[] mStatusAddressList;

        object _valueObject;

        /// <summary>
        /// Set by OnStopAsync and cleared by OnStartAsync. While it is set, Schedule arms no timer,
        /// so a callback running during stop cannot restart the cycle.
        /// </summary>
        bool _cyclicStopped;

        // Created lazily: a node without cyclical sending or reading never creates one.
        ITimer _cyclicSendTimer;
        ITimer _cyclicReadTimer;

        /// <summary>Guards the timers above and the stopped flag.</summary>
        private readonly object _cyclicLock = new object();

        public abstract void SetValueType(int typeNumber);

        /// <summary>
        /// Sending to and writing from the bus start enabled, reading from the bus starts disabled,
        /// and both cyclical delays start at 5 minutes.
        /// </summary>
        protected EIBDataPoint()
        {
            this.ValueObject = new object();
            this.TransferFlag = true;
            this.WriteFlag = true;
            this.CyclicalSendingDelay = 5;
            this.CyclicalReadingDelay = 5;
        }


        protected EIBDataPoint(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // A new node's value of the type (the Value getters cast it): OnInit takes the saved one on the server, while the
            // configurator's copy of the server's node runs no OnInit.
            this.ValueObject = ((EIBDataPoint)Activator.CreateInstance(GetType())).ValueObject;
        }

        /// <summary>
        /// Setting this raises a change for ValueObject only, while DataChanged also forces one for
        /// Value.
        /// </summary>
        public virtual object ValueObject
        {
            get { return _valueObject; }
            set { _valueObject = value; OnPropertyChanged("ValueObject"); }
        }

        public virtual bool ShortData
        {
            get { return false; }
        }

        /// <summary>
        /// Called just before DataChanged when a telegram arrives on one of the status addresses;
        /// the base does nothing.
        /// </summary>
        public virtual void StatusValueReceived()
        {
            return;
        }

        string _address;

        [NodeSettingAttribute(DisplayName = "Address",
            Category = "\tAddress",
            Description = "KNX group address.",
            Validator = "EIB.AddressValidator",
            Editor = "Devices.EIB.StatusAddressPicker")]
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                // CyclicReadAddress falls back to Address when no status address is set, so its
                // change is signalled too.
                OnPropertyChanged("CyclicReadAddress");
                OnPropertyChanged("Address");
            }
        }

        [NodeSettingAttribute(DisplayName = "Status Address",
            Category = "\tAddress",
            Description = "KNX status group address (optional). This address is used for receiving status values. Status address can be imported form another KNX data point node. Multiple status addresses can be entered separated by comma. When using the status address the value of the node will be updated only when a value from a StatusAddress is received. Boolean DPT will read the status address if the status is not received after 3 seconds. ",
            Validator = "EIB.StatusAddressValidator", Editor = "Devices.EIB.StatusAddressPicker")]

        public string StatusAddress
        {
            get
            {
                if (mStatusAddressList != null) return string.Join(",", mStatusAddressList);
                return "";
            }
            set
            {               
                // Splitting on commas turns "1/1/1,1/1/2" into two entries. Null keeps the
                // previous list. An empty string gives one empty entry that the getter joins back
                // to "", so it still counts as no status address.
                if(value != null) mStatusAddressList = value.Split(',');
                OnPropertyChanged("CyclicReadAddress");
                OnPropertyChanged("StatusAddress");
            }
        }

        bool fTransferFlag;

        [NodeSetting(DisplayName = "Transfer", Category = "Communication", Description = "The value is sent to KNX.")]
        public bool TransferFlag
        {
            get
            {
                return fTransferFlag;
            }
            set
            {
                fTransferFlag = value;
                OnPropertyChanged("TransferFlag");
            }
        }

        bool fWriteFlag;

        [NodeSetting(DisplayName = "Write", Category = "Communication", Description = "The value can be written from KNX.")]
        public bool WriteFlag
        {
            get
            {
                return fWriteFlag;
            }
            set { fWriteFlag = value; OnPropertyChanged("WriteFlag"); }
        }

        bool fReadFlag;

        [NodeSetting(DisplayName = "Read", Category = "Communication", Description = "The value can be read from KNX.")]
        public bool ReadFlag
        {
            get
            {
                return fReadFlag;
            }
            set { fReadFlag = value; OnPropertyChanged("ReadFlag"); }
        }


        OnConnectedActionEnum fOnConnectedAction;

        [NodeSetting(DisplayName = "On Connected", Category = "Action", Description = "Read or write current value when device is connected.")]
        public OnConnectedActionEnum OnConnectedAction
        {
            get
            {
                return fOnConnectedAction;
            }
            set
            {
                fOnConnectedAction = value;
                OnPropertyChanged("OnConnectedAction");
            }
        }


        bool fSendValueCyclically;

        [NodeSetting(DisplayName = "Send Value Cyclically", Category = "Action", Description = "Send current object's value cyclically.")]
        public bool SendValueCyclically
        {
            get
            {
                return fSendValueCyclically;
            }
            set
            {
                fSendValueCyclically = value;
                OnPropertyChanged("SendValueCyclically");
            }
        }

        int cyclicalSendingDelay;

        [NodeSetting(DisplayName = "Cyclical Sending Delay [min]",
            Category = "Action", Description = "Minutes from the last value on the address to the next cyclical send. Each data point sends at its own second of the minute.",
            FilterPropertyName = "SendValueCyclically", FilterPropertyValue = true)]
        public int CyclicalSendingDelay
        {
            get
            {
                return cyclicalSendingDelay;
            }
            set
            {
                // The derived CyclicSendingInterval is signalled as well. A value of zero or below
                // stops ScheduleCyclicSend from arming the timer.
                cyclicalSendingDelay = value; OnPropertyChanged("CyclicSendingInterval");
                OnPropertyChanged("CyclicalSendingDelay");
            }
        }

        bool fReadValueCyclically;

        [NodeSetting(DisplayName = "Read Value Cyclically", Category = "Status", Description = "Read the object's value from KNX cyclically.")]
        public bool ReadValueCyclically
        {
            get
            {
                return fReadValueCyclically;
            }
            set
            {
                fReadValueCyclically = value;
                OnPropertyChanged("ReadValueCyclically");
            }
        }

        int cyclicalReadingDelay;
        [NodeSetting(DisplayName = "Cyclical Reading Delay [min]",
            Category = "Status", Description = "Minutes from the last value received to the next cyclical read. Each data point reads at its own second of the minute.",
            FilterPropertyName = "ReadValueCyclically", FilterPropertyValue = true)]
        public int CyclicalReadingDelay
        {
            get
            {
                return cyclicalReadingDelay;
            }
            set
            {
                // The derived CyclicReadingInterval is signalled as well. A value of zero or below
                // stops ScheduleCyclicRead from arming the timer.
                cyclicalReadingDelay = value; OnPropertyChanged("CyclicReadingInterval");
                OnPropertyChanged("CyclicalReadingDelay");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Restores the persisted value and falls back to the default built by the constructor.
            ValueObject = Host.GetSavedValue("Value", ValueObject);
            KNX = (KNX)Host.GetParentObject(typeof(KNX));
            // OnConnectedAction runs on every connect of the parent, not only the first;
            // OnStopAsync removes this handler.
            KNX.ConnectEvent += OnConnected;
        }

        private void OnConnected()
        {
            // ReadFromStatusAddress reads only the first status address. WriteToAddress goes
            // through OnDataSend with all its flag and demo-mode checks.
            switch (OnConnectedAction)
            {
                case OnConnectedActionEnum.None:
                    break;
                case OnConnectedActionEnum.ReadFromAddress:
                    ReadValueFromAddress();
                    break;
                case OnConnectedActionEnum.ReadFromStatusAddress:
                    ReadValueFromStatusAddress();
                    break;
                case OnConnectedActionEnum.WriteToAddress:
                    WriteCurrentValue();
                    break;
                default:
                    break;
            }
        }


        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Cleared before scheduling, otherwise Schedule would return at once after a previous
            // stop.
            lock (_cyclicLock) _cyclicStopped = false;

            // A zero delay arms each timer for the next occurrence of its address's second slot,
            // at most about a minute away. Each call returns early if its feature is off or it has
            // no address.
            ScheduleCyclicSend(TimeSpan.Zero);
            ScheduleCyclicRead(TimeSpan.Zero);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            KNX.ConnectEvent -= OnConnected;

            // Taking the lock that Schedule uses orders the stop against a callback that is
            // re-arming. Nulling the timers lets a later start create fresh ones.
            lock (_cyclicLock)
            {
                _cyclicStopped = true;

                _cyclicSendTimer?.Dispose();
                _cyclicSendTimer = null;

                _cyclicReadTimer?.Dispose();
                _cyclicReadTimer = null;
            }
        }


        public void OnDataReceived(KNXReturnData retData)
        {
            try
            {
                // Writes and responses on a monitored address restart the cyclical countdowns.
                if (retData.MessageType == KNXMessageType.Write || retData.MessageType == KNXMessageType.Response)
                {
                    RestartCyclicCountdowns(retData.Address);
                }

                // A read request on the node's own Address is answered with the current value as a
                // read response, provided ReadFlag is set.
                if (ReadFlag && retData.MessageType == KNXMessageType.Read &&
                    !String.IsNullOrEmpty(Address) && AddressEquals(retData.Address, Address))
                {
                    OnDataSend(ValueObject, true);
                }
                else if (String.IsNullOrEmpty(StatusAddress))
                {
                    // With no status address, writes and responses on Address update the value
                    // when WriteFlag is set; other message types and addresses change nothing.
                    if (!String.IsNullOrEmpty(Address) && AddressEquals(retData.Address, Address) &&
                        (WriteFlag && (retData.MessageType == KNXMessageType.Write || retData.MessageType == KNXMessageType.Response)))
                    {
                        object value = GetReceivedValue(retData.Data);
                        DataChanged(value);
                    }
                }
                else
                {
                    // With status addresses set, only telegrams on one of them update the value;
                    // traffic on Address is then used only for read requests and the countdown
                    // restart. The first matching entry wins.
                    foreach (string statusAddress in mStatusAddressList)
                    {
                        if (AddressEquals(retData.Address, statusAddress) && WriteFlag &&
                            (retData.MessageType == KNXMessageType.Write || retData.MessageType == KNXMessageType.Response))
                        {
                            object value = GetReceivedValue(retData.Data);
                            StatusValueReceived();
                            DataChanged(value);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Decoding errors from the subclass are reported to the host instead of
                // propagating to the caller.
                Host.Exception("Error converting received value.", ex);
            }
        }

        /// <summary>
        /// Every incoming bus value and every local echo from OnDataSend passes through here, so an
        /// override sees both.
        /// </summary>
        public virtual void DataChanged(object newValue)
        {
            ValueObject = newValue;
            ForcePropertyChange("Value");
        }


        /// <summary>
        /// readResponse selects a read response instead of a group write. Either successful send
        /// pushes the cyclical send out by the full interval.
        /// </summary>
        public void OnDataSend(object value, bool readResponse = false)
        {
            if (KNX == null)
            {
                return;
            }

            // Applies the value locally when bus writes or transfer are off, or in demo mode. In
            // demo mode this is the only effect, because the next check returns.
            if (!WriteFlag || !TransferFlag || KNX.DemoMode)
            {
                // If the Write access from has been denied then put the same value in our
                // value to match the device.
                DataChanged(value);
            }

            if (KNX.DemoMode)
            {
                return;
            }

            // If value is to be not written to KNX then do not send a message.
            // Also if application transfer is turned off it is only put locally when we receive
            // the value from KNX and send a update to the user application on wall panel.

            if (!String.IsNullOrEmpty(Address))
            {
                // Read responses ignore TransferFlag, so a node with transfer off still answers
                // reads from the bus.
                if (readResponse)
                {
                    KNX.WriteResponseToBus(this, value);

                    // A poll answer counts as delivery: push the cyclical send out.
                    ScheduleCyclicSend(CyclicSendingInterval);
                }
                else if (TransferFlag)
                {
                    KNX.WriteDataToBus(this, value);
                    ScheduleCyclicSend(CyclicSendingInterval);
                }
            }
            else
            {
                // With no address nothing is sent, and the host gets a report without an exception
                // object.
                Host.Exception("Address is empty.", null);
            }
        }

        /// <summary>
        /// The default decoding yields null, which DataChanged would store as the value.
        /// </summary>
        public virtual object GetReceivedValue(byte[] data)
        {
            return null;
        }

        public virtual byte[] GetSendData(object value)
        {
            return null;
        }

        /// <summary>
        /// Returns null when the subclass has no encoding for the value; otherwise it wraps the
        /// encoded bytes in a GroupValue.
        /// </summary>
        public virtual GroupValue GetGroupValue(object value)
        {
            if (GetSendData(value) == null)
            {
                return null;
            }
            return new GroupValue(GetSendData(value));
        }


        #region Cyclical send/read scheduling


        /// <summary>
        /// Delays are whole minutes: a delay of 5 gives 00:05:00.
        /// </summary>
        private TimeSpan CyclicSendingInterval
        {
            get { return TimeSpan.FromMinutes(CyclicalSendingDelay); }
        }

        private TimeSpan CyclicReadingInterval
        {
            get { return TimeSpan.FromMinutes(CyclicalReadingDelay); }
        }

        /// <summary>
        /// Address the cyclical read polls (the status address, when one is set).
        /// </summary>
        private string CyclicReadAddress
        {
            get
            {
                // With status addresses, the first entry is used: "1/1/5,1/1/6" gives "1/1/5".
                return String.IsNullOrEmpty(StatusAddress) ? Address : mStatusAddressList[0];
            }
        }

        /// <summary>
        /// Traffic on Address postpones the next cyclic send, and traffic on the read address
        /// postpones the next cyclic read, each by its full interval. As a result, only quiet
        /// addresses get cyclic telegrams. With no status address, both checks test Address.
        /// </summary>
        private void RestartCyclicCountdowns(string receivedAddress)
        {
            if (!String.IsNullOrEmpty(Address) && AddressEquals(receivedAddress, Address))
            {
                ScheduleCyclicSend(CyclicSendingInterval);
            }

            if (!String.IsNullOrEmpty(CyclicReadAddress) && AddressEquals(receivedAddress, CyclicReadAddress))
            {
                ScheduleCyclicRead(CyclicReadingInterval);
            }
        }

        /// <summary>
        /// Arms the cyclical send timer for the given delay, aligned to the data
        /// point's address: each node fires at its own second of the minute so
        /// that hundreds of nodes sharing a CyclicalSendingDelay do not all write
        /// on the same tick.
        /// </summary>
        private void ScheduleCyclicSend(TimeSpan after)
        {
            // When sending is off, the delay is not positive or the address is empty, any timer
            // that is already armed is left untouched.
            if (!SendValueCyclically || CyclicalSendingDelay <= 0 || String.IsNullOrEmpty(Address))
            {
                return;
            }

            Schedule(ref _cyclicSendTimer, OnCyclicSend, Address, after);
        }

        /// <summary>
        /// Arms the cyclical read timer for the given delay, aligned to the read
        /// address's own second of the minute, same scheme as the send timer.
        /// </summary>
        private void ScheduleCyclicRead(TimeSpan after)
        {
            if (!ReadValueCyclically || CyclicalReadingDelay <= 0 || String.IsNullOrEmpty(CyclicReadAddress))
            {
                return;
            }

            Schedule(ref _cyclicReadTimer, OnCyclicRead, CyclicReadAddress, after);
        }

        /// <summary>
        /// Computes the address-aligned due time and arms the timer, creating it
        /// on first use.
        /// </summary>
        private void Schedule(ref ITimer timer, TimerCallback callback, string address, TimeSpan after)
        {
            // Uses the parent's TimeProvider when there is a parent, otherwise the system clock.
            TimeProvider provider = KNX?.TimeProvider ?? TimeProvider.System;
            DateTimeOffset now = provider.GetUtcNow();
            DateTimeOffset target = now + after;

            // Align to the address's slot within the minute.
            int offset = AddressHelper.StringToGroup(address) % 60;
            // Take a group value of 2563, so the offset is 43. With now at 10:00:50.3 and after at
            // 5 minutes, the target is 10:05:50.3. The slot 10:05:43 lies before 10:05:50, so the
            // check below moves it to 10:06:43, and dueIn becomes 6 min 52.7 s.
            DateTimeOffset due = new DateTimeOffset(target.Year, target.Month, target.Day,
                target.Hour, target.Minute, 0, target.Offset).AddSeconds(offset);

            // A slot earlier than the target's whole second moves to the next minute.
            if (due < target.AddTicks(-(target.Ticks % TimeSpan.TicksPerSecond)))
            {
                // A slot equal to the target's second stays in the same minute. With offset 50 and
                // a zero delay at 10:00:50.3, due is 10:00:50, which is already past, so dueIn
                // below becomes zero and the timer fires at once.
                due = due.AddMinutes(1);
            }

            // A past due time is clamped to zero, because ITimer.Change rejects negative delays
            // other than infinite.
            TimeSpan dueIn = due > now ? due - now : TimeSpan.Zero;

            lock (_cyclicLock)
            {
                // The stopped check sits inside the lock, so OnStopAsync, which disposes the
                // timers under the same lock, cannot be followed by a re-arm.
                if (_cyclicStopped)
                {
                    return;
                }

                // The timer is created with both times infinite, so it stays idle until Change.
                // The infinite period makes each arming fire once; the next run is armed again
                // through ScheduleCyclicSend or ScheduleCyclicRead.
                timer ??= provider.CreateTimer(callback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                timer.Change(dueIn, Timeout.InfiniteTimeSpan);
            }
        }

        private void OnCyclicSend(object state)
        {
            try
            {
                // When connected, OnDataSend performs the write and itself re-arms the send timer
                // with the full interval after a send, so this path returns without scheduling.
                if (KNX?.Connected ?? false)
                {
                    OnDataSend(ValueObject, false);
                    
                    return;
                }
            }
            catch (Exception ex)
            {
                Host?.Exception("Cyclic sending failed.", ex);
            }

            // Not connected or the send failed: check back in a second.
            ScheduleCyclicSend(TimeSpan.FromSeconds(1));
        }

        private void OnCyclicRead(object state)
        {
            // After a poll the next read is one full interval away; disconnection or an exception
            // shortens the retry to one second.
            TimeSpan next = CyclicReadingInterval;

            try
            {
                if (KNX?.Connected ?? false)
                {
                    // Polls the first status address when one is set, otherwise Address.
                    if (!String.IsNullOrEmpty(StatusAddress))
                        PollValueFromStatusAddress();
                    else
                        PollValueFromAddress();
                }
                else
                {
                    next = TimeSpan.FromSeconds(1);
                }
            }
            catch (Exception ex)
            {
                Host?.Exception("Cyclic reading failed.", ex);
                next = TimeSpan.FromSeconds(1);
            }

            // Unlike the send callback, the read callback always re-arms itself here, subject to
            // the checks in ScheduleCyclicRead.
            ScheduleCyclicRead(next);
        }

        #endregion


        [NodeFunctionAttribute(DisplayName = "Read Value From Address", Description = "Reads group address from KNX.")]
        public void ReadValueFromAddress()
        {
            if (!String.IsNullOrEmpty(Address))
            {
                // These node functions use ReadDataFromBus and need KNX to be set. The Poll
                // methods below check for a connected KNX first and use PollDataFromBus.
                KNX.ReadDataFromBus(this, Address);
            }
        }

        [NodeFunctionAttribute(DisplayName = "Read Value From Status Address", Description = "Reads status group address from KNX.")]
        public void ReadValueFromStatusAddress()
        {
            if (!String.IsNullOrEmpty(StatusAddress))
            {
                // Only the first status address is read.
                KNX.ReadDataFromBus(this, mStatusAddressList[0]);
            }
        }

        [NodeFunctionAttribute(DisplayName = "Write Current Value", Description = "Writes current value to KNX.")]
        public void WriteCurrentValue()
        {
            OnDataSend(ValueObject, false);
        }

        /// <summary>
        /// Does nothing when there is no parent, no connection or no address.
        /// </summary>
        public void PollValueFromAddress()
        {

            if ((KNX?.Connected ?? false) && !String.IsNullOrEmpty(Address))
            {
                KNX.PollDataFromBus(this, Address);
            }
        }

        public void PollValueFromStatusAddress()
        {
            if ((KNX?.Connected ?? false) && !String.IsNullOrEmpty(StatusAddress))
            {
                // Since StatusAddress is non-empty here, CyclicReadAddress is the first status
                // address.
                KNX.PollDataFromBus(this, CyclicReadAddress);
            }

        }

        /// <summary>
        /// Compares parsed group numbers rather than strings, so two spellings that AddressHelper
        /// parses to the same group still match.
        /// </summary>
        private bool AddressEquals(string address1, string address2)
        {
            ushort addr1 = AddressHelper.StringToGroup(address1);
            ushort addr2 = AddressHelper.StringToGroup(address2);
            if (addr1 == addr2) return true;
            return false;
        }
    }

    /// <summary>
    /// Adds five bool flags that subclasses read from and write into a status byte through
    /// ParseStatusField and GetStatusFieldByte.
    /// </summary>
    public abstract class StatusFieldZ8 : EIBDataPoint
    {
        bool _outofservice, _fault, _overridden, _inalarm, _alarmunack;

        protected StatusFieldZ8()
            : base()
        {
        }

        protected StatusFieldZ8(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeValueAttribute(DisplayName = "Out Of Service")]
        public bool OutOfService
        {
            get { return _outofservice; }
            set { _outofservice = value; OnPropertyChanged("OutOfService"); }
        }

        [NodeValueAttribute(DisplayName = "Fault")]
        public bool Fault
        {
            get { return _fault; }
            set { _fault = value; OnPropertyChanged("Fault"); }
        }

        [NodeValueAttribute(DisplayName = "Overridden")]
        public bool Overridden
        {
            get { return _overridden; }
            set { _overridden = value; OnPropertyChanged("Overridden"); }
        }

        [NodeValueAttribute(DisplayName = "In Alarm")]
        public bool InAlarm
        {
            get { return _inalarm; }
            set { _inalarm = value; OnPropertyChanged("InAlarm"); }
        }

        [NodeValueAttribute(DisplayName = "Alarm Unacknowledged")]
        public bool AlarmUnAck
        {
            get { return _alarmunack; }
            set { _alarmunack = value; OnPropertyChanged("AlarmUnAck"); }
        }

        /// <summary>
        /// Bit 0 maps to OutOfService and so on up to bit 4 for AlarmUnAck; bits 5 to 7 are
        /// ignored. For 0x0A, Fault and InAlarm become true and the other three false, and each
        /// setter raises its own change.
        /// </summary>
        public void ParseStatusField(byte statusByte)
        {

            bool outofservice = (statusByte & 0x01) > 0;
            bool fault = (statusByte & 0x02) > 0;
            bool overridden = (statusByte & 0x04) > 0;
            bool inalarm = (statusByte & 0x08) > 0;
            bool alarmunack = (statusByte & 0x10) > 0;

            OutOfService = outofservice;
            Fault = fault;
            Overridden = overridden;
            InAlarm = inalarm;
            AlarmUnAck = alarmunack;
        }

        /// <summary>
        /// Inverse of ParseStatusField for the five flags, with bits 5 to 7 always zero: parsing
        /// 0xFF and then calling this gives 0x1F.
        /// </summary>
        public byte GetStatusFieldByte()
        {
            byte statusByte = 0;
            if(OutOfService) statusByte = (byte)(statusByte | 0x01);
            if (Fault) statusByte = (byte)(statusByte | 0x02);
            if (Overridden) statusByte = (byte)(statusByte | 0x04);
            if (InAlarm) statusByte = (byte)(statusByte | 0x08);
            if (AlarmUnAck) statusByte = (byte)(statusByte | 0x10);
            return statusByte;
        }
    }
}
