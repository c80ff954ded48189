/*
 * Builds and sends one device command from its settings. GetByteArray turns text (encoded and
 * followed by the NewLine bytes) or hex into a payload and appends an optional CRC or 8-bit
 * checksum; the parent AbstractBasic, found in OnInit, is handed this node to send. Sends come
 * from Send, from triggers, or from a one-shot timer that re-arms itself after each tick; the
 * trigger and timer paths share mSending so a second send is not queued while one is in flight.
 * When the send completes, OnCommandSent clears that flag and pulses CommandSent.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.ValueTypes;
using RenriLia.Basic.Common;
using RenriLia.Tasks.Common;
using System;
using System.Collections.Generic;
using System.Data.HashFunction.CRC;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using TextEncodingEnum = RenriLia.Basic.Common.TextEncodingEnum;

namespace RenriLia.Basic.Commands
{
    [Serializable]
    [NodeInfo(DisplayName = "Command", Icon="Command.svg", Info = "Sends a command to the device.", Description="Command object is used for sending a single code to the device.",
                                 Parents = "RenriLia.Basic.BasicDevice, RenriLia.Basic;" +
                                           "RenriLia.Basic.Folder, RenriLia.Basic; " +
                                           "RenriLia.Basic.Commands.Boolean, RenriLia.Basic; " +
                                           "RenriLia.Basic.Commands.ListState, RenriLia.Basic; " +
                                           "RenriLia.Basic.Commands.MenuState, RenriLia.Basic")]
    public class Command : NodeBase
    {
        /// <summary>
        /// Created in OnInit only when cyclic sending is on with a positive delay, started in
        /// OnStartAsync and disposed in OnStopAsync.
        /// </summary>
        private Timer mSendTimer;
        /// <summary>
        /// Set when a trigger or timer send is queued and cleared by OnCommandSent; Send ignores
        /// it.
        /// </summary>
        bool mSending;
        AbstractBasic mBasicDevice;
        public Command()
        {
        }

        public Command(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Defaults for a new node: NewLine is a hex string of one byte, the cyclic delay is 30
        /// seconds, and a checksum type is preset though no integrity check is chosen.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            TextData = new CMString();
            HexData = new CMString();
            NewLine = "0D";
            CyclicalSendDelay = 30;
            Triggers = new Triggers();
            IntegrityCheck = IntegrityCheckEnum.None;
            ChecksumType = ChecksumEnum.Checksum8Xor;
        }

        private DataTypeEnum _dataType;
        [NodeSetting(DisplayName = "Data type", Description="Type of data.")]
        public DataTypeEnum DataType { get => _dataType; set { _dataType = value; OnPropertyChanged(nameof(DataType)); } }

        private CMString _hexData;
        [NodeSetting(DisplayName = "HEX Data", Description="HEX command data.", FilterPropertyName = "DataType", FilterPropertyValue = DataTypeEnum.HEX)]
        public CMString HexData { get => _hexData; set { _hexData = value; OnPropertyChanged(nameof(HexData)); } }

        private TextEncodingEnum _textEncoding;

        [NodeSetting(DisplayName = "Text Encoding", Description="Text command encoding.", FilterPropertyName = "DataType", FilterPropertyValue = DataTypeEnum.Text)]
        public TextEncodingEnum TextEncoding { get => _textEncoding; set { _textEncoding = value; OnPropertyChanged(nameof(TextEncoding)); } }

        private CMString _textData;

        [NodeSetting(DisplayName = "Text Data", Description="Text command data.", FilterPropertyName = "DataType", FilterPropertyValue = DataTypeEnum.Text)]
        public CMString TextData { get => _textData; set { _textData = value; OnPropertyChanged(nameof(TextData)); } }

        private string _newLine;

        [NodeSetting(DisplayName = "New Line", Description="Text command new line bytes in hex format.", FilterPropertyName = "DataType", FilterPropertyValue = DataTypeEnum.Text)]
        public string NewLine { get => _newLine; set { _newLine = value; OnPropertyChanged(nameof(NewLine)); } }

        private IntegrityCheckEnum _integrityCheck;
        [NodeSetting(DisplayName = "Integrity Check", Description="Calculate and append CRC or checksum.")]
        public IntegrityCheckEnum IntegrityCheck { get => _integrityCheck; set { _integrityCheck = value; OnPropertyChanged(nameof(IntegrityCheck)); } }

        private Triggers _triggers;

        [NodeSetting(DisplayName = "Send Triggers", Description="List of triggers for sending the command.", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor")]
        public Triggers Triggers { get => _triggers; set { _triggers = value; OnPropertyChanged(nameof(Triggers)); } }

        private bool _sendCyclically;

        [NodeSetting(DisplayName = "Send Cyclically",Category = "\t\tSending", Description="Send command cyclically.")]
        public bool SendCyclically { get => _sendCyclically; set { _sendCyclically = value; OnPropertyChanged(nameof(SendCyclically)); } }

        private int _cyclicalSendDelay;

        [NodeSetting(DisplayName = "Cyclical Send Delay",Category = "\t\tSending", Description="Cyclical sending delay (s).", FilterPropertyName = "SendCyclically", FilterPropertyValue = true)]
        public int CyclicalSendDelay { get => _cyclicalSendDelay; set { _cyclicalSendDelay = value; OnPropertyChanged(nameof(CyclicalSendDelay)); } }

        private int _crcHashSizeInBits;
        [NodeSetting(DisplayName = "Hash Size In Bits", Category = "Integrity Check", Description = "Length of the produced CRC value in bits.", FilterPropertyName = "IntegrityCheck", FilterPropertyValue = IntegrityCheckEnum.CRC)]
        public int CRCHashSizeInBits { get => _crcHashSizeInBits; set { _crcHashSizeInBits = value; OnPropertyChanged(nameof(CRCHashSizeInBits)); } }

        private ulong _crcPolynomial;
        [NodeSetting(DisplayName = "Polynomial", Category = "Integrity Check", Description="Divisor to use when calculating the CRC.", FilterPropertyName = "IntegrityCheck", FilterPropertyValue = IntegrityCheckEnum.CRC)]
        public ulong CRCPolynomial { get => _crcPolynomial; set { _crcPolynomial = value; OnPropertyChanged(nameof(CRCPolynomial)); } }

        private ulong _crcInitialValue;

        [NodeSetting(DisplayName = "Initial Value",Category = "Integrity Check", Description = "Value to initialize the CRC register to before calculating the CRC.", FilterPropertyName = "IntegrityCheck", FilterPropertyValue = IntegrityCheckEnum.CRC)]
        public ulong CRCInitialValue { get => _crcInitialValue; set { _crcInitialValue = value; OnPropertyChanged(nameof(CRCInitialValue)); } }

        private ChecksumEnum _checksumType;
        [NodeSetting(DisplayName = "Checksum Type", Category = "Integrity Check", Description = "Type of checksum to be used.", FilterPropertyName = "IntegrityCheck", FilterPropertyValue = IntegrityCheckEnum.Checksum)]
        public ChecksumEnum ChecksumType { get => _checksumType; set { _checksumType = value; OnPropertyChanged(nameof(ChecksumType)); } }

        [NodeValue(DisplayName = "Command Sent", Description = "Always false. Is toggled for a moment after the command is sent.", ReadOnly = true)]
        public bool CommandSent
        {
            // The getter always returns false so the value reads as a pulse: the setter reports
            // true to the node value directly instead of storing it.
            get { return false; }
            set
            {
                // Only with setter actions enabled and value true is the change pushed through the
                // NodeValue; a property change for CommandSent is raised either way.
                if (PropertiesSetterActionEnabled)
                    if (value)
                        NodeValues.Single(x => x.Name == nameof(CommandSent)).ObjectValueChanged(true);
                OnPropertyChanged(nameof(CommandSent));
            }
        }

        [NodeFunction(DisplayName = "Send", Description="Sends the command defined by the Data setting to target device.")]
        public void Send()
        {
            // Manual send: skipped in demo mode but, unlike SendIfConnected, checks neither the
            // connection nor mSending.
            if (!mBasicDevice.DemoMode)
                mBasicDevice.SendCommand(this,null,null);
        }
        
        private void SendIfConnected()
        {
            // If a send is already in flight or the device is offline nothing is queued and
            // mSending is reset, so a flag never cleared by OnCommandSent stops blocking after one
            // skipped attempt.
            if (mBasicDevice.Connected && !mSending)
            {
                mSending = true;
                mBasicDevice.SendCommand(this, null, null);
            }
            else
                mSending = false;
        }
        
        protected override void OnInit()
        {
            base.OnInit();
            mBasicDevice = (AbstractBasic)Host.GetParentObject(typeof(AbstractBasic));

            // The timer exists only if both settings hold at init; a delay of 0 or less means no
            // cyclic sending even when SendCyclically is true.
            if (SendCyclically)
                if (CyclicalSendDelay > 0)
                {
                    // AutoReset false makes each tick fire once; OnSendTimerElased restarts it
                    // after sending, so ticks never overlap. A delay of 30 gives an interval of
                    // 30000 ms.
                    mSendTimer = new Timer {AutoReset = false, Interval = CyclicalSendDelay * 1000 };
                    mSendTimer.Elapsed += OnSendTimerElased;
                }
        }
        
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Triggers are subscribed on start and removed in OnStopAsync, so they cause sends
            // only while the node runs.
            Triggers.Triggered += OnTriggerTriggered;
            if (mBasicDevice.Enabled)
                mSendTimer?.Start();
        }
        
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            Triggers.Triggered -= OnTriggerTriggered;
            if (mSendTimer != null)
            {
                // Removing the handler before stopping keeps a pending tick from restarting the
                // timer; the field is then nulled, so a later OnStartAsync finds no timer to start
                // until OnInit creates one.
                mSendTimer.Elapsed -= OnSendTimerElased;
                mSendTimer.Stop();
                mSendTimer.Dispose();
                mSendTimer = null;
            }
        }

        private void OnTriggerTriggered()
        {
            if (mBasicDevice.Enabled)
                SendIfConnected();
        }

        public void OnSendTimerElased(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // When the device is disabled the timer is not re-armed, so cyclic sending ends at
            // this tick.
            if (mBasicDevice.Enabled)
            {
                SendIfConnected();
                mSendTimer.Start();
            }
        }

        public void OnCommandSent()
        {
            // Called after the queued item is sent; clearing mSending lets the next trigger or
            // timer send through, and setting CommandSent pulses the read-only value.
            mSending = false;
            CommandSent = true;
        }

        public byte[] GetByteArray()
        {
            byte[] result = new byte[1];
            List<byte> data = new List<byte>();

            if (DataType == DataTypeEnum.Text)
            {
                switch (TextEncoding)
                {
                    case TextEncodingEnum.ASCII:
                        result = Encoding.ASCII.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.UTF8:
                        result = Encoding.UTF8.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.UTF7:
                        result = Encoding.UTF7.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.UTF32:
                        result = Encoding.UTF32.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.BigEndianUnicode:
                        result = Encoding.BigEndianUnicode.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.Unicode:
                        result = Encoding.Unicode.GetBytes(TextData.ToString());
                        break;
                    case TextEncodingEnum.Iso88591:
                        result = Encoding.GetEncoding("ISO-8859-1").GetBytes(TextData.ToString());
                        break;
                }

                // The encoded text is followed by the NewLine bytes: TextData AB in ASCII with
                // NewLine 0D gives 41 42 0D.
                var newline = StringToByteArray(NewLine);
                var withNewline = new byte[result.Length + newline.Length];
                System.Buffer.BlockCopy(result, 0, withNewline, 0, result.Length);
                System.Buffer.BlockCopy(newline, 0, withNewline, result.Length, newline.Length);
                data = withNewline.ToList();
            }

            // HEX data replaces the list outright; a data type that is neither Text nor HEX leaves
            // it empty.
            if (DataType == DataTypeEnum.HEX)
            {
                data = StringToByteArray(HexData.ToString()).ToList();
            }

            // The integrity value is computed over the full payload, newline included, and
            // appended after it.
            if (IntegrityCheck == IntegrityCheckEnum.CRC)
            {
                var crc = CalculateCRC(data,CRCHashSizeInBits,CRCPolynomial, CRCInitialValue);
                data.AddRange(crc);
            }
            else if (IntegrityCheck == IntegrityCheckEnum.Checksum)
            {
                // For data 01 02 03, Checksum8Xor gives 00, Checksum8Modulo256 gives 06 and
                // Checksum8_2sComplement gives FA, so the sent bytes are 01 02 03 FA. A
                // ChecksumType matching none of the three appends a zero byte.
                byte Checksum = 0;
                if (ChecksumType == ChecksumEnum.Checksum8Xor)
                    Checksum = ChecksumHelper.CheckSum8Xor(data.ToArray());
                else if (ChecksumType == ChecksumEnum.Checksum8Modulo256)
                    Checksum = ChecksumHelper.CheckSum8Modulo256(data.ToArray());
                else if(ChecksumType == ChecksumEnum.Checksum8_2sComplement)
                    Checksum = ChecksumHelper.CheckSum8Complement2s(data.ToArray());
                data.Add(Checksum);
            }

            return data.ToArray();
        }

        /// <summary>
        /// A format error is reported to the host and yields one zero byte, which is then still
        /// sent. An odd length is handled the same way.
        /// </summary>
        private byte[] StringToByteArray(string hex) {
            try
            {
                // Spaces are removed first, so 0A 1B and 0A1B both give 0A, 1B; each pair starting
                // at an even index is parsed base 16.
                hex = hex.Replace(" ", String.Empty);
                return Enumerable.Range(0, hex.Length)
                                 .Where(x => x % 2 == 0)
                                 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                                 .ToArray();
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentOutOfRangeException)
            {
                mBasicDevice.Host.Exception("[IncorrectFormat]",exception);
                return new byte[1];
            }

        }

        /// <summary>
        /// Only size, polynomial and initial value are configured; other CRC parameters keep the
        /// library's defaults. The hash bytes are appended in the order the library returns them,
        /// and their count follows the hash size, e.g. two bytes for 16 bits.
        /// </summary>
        private byte[] CalculateCRC(List<byte> dataBytes, int hashSizeInBits, ulong polynomial, ulong initialValue)
        {
            var config = new CRCConfig
            {
                HashSizeInBits = hashSizeInBits,
                Polynomial = polynomial,
                InitialValue = initialValue
            };
            var crc = CRCFactory.Instance.Create(config);
            return crc.ComputeHash(dataBytes.ToArray()).Hash;
        }
    }
}
