/*
 * Holds a string variable that can be read as hex-encoded bytes and decoded into DecodedValue with
 * the selected encoding. Writing Value, with setter actions enabled, pushes it to every linked
 * reference and decodes it; writing DecodedValue encodes it back into a hex Value and pushes that
 * out. OnInit folds the single Reference into the References list and restores saved values,
 * OnStartAsync subscribes to each listed reference and OnStopAsync unsubscribes. Changes from a
 * reference arrive through Reference_PropertyChanged, and the mLock flag keeps this node's own
 * writes to its references from echoing back. Child nodes receive values through DataReceived and
 * ControlValueChanged.
 */
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.References.Common;
using RenriLia.Tasks.Common;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;

namespace RenriLia.Tasks.Variable
{
    using BitConverter = System.BitConverter;

    /// <summary>
    /// String object.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "String",
        Icon = "String.svg",
        Info = "Object used for storing string type values.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Catergory = "Variables")]
    public class String : NodeBase, IParserNode, IParserNodeTag, IControlNode
    {
        #region ProtectedMembers

        /// <summary>
        /// Set while this node writes to its references; Reference_PropertyChanged returns at once
        /// while it is set, which breaks the write-then-notify loop.
        /// </summary>
        private bool mLock = false;

        #endregion

        #region DataMembers

        /// <summary>
        /// Raw value; when Encoding is not Raw it is read as a hex string such as "0A1B".
        /// </summary>
        private string mValue = "";
        private ParserTypeEnum mParserType;
        private TextEncodingEnum mEncoding;
        /// <summary>
        /// Text form of mValue under Encoding, kept in step by Decode and by the DecodedValue
        /// setter.
        /// </summary>
        private string mDecodedValue = "";
        /// <summary>
        /// Single reference that OnInit moves into mReferences; at run time only the list is
        /// followed.
        /// </summary>
        private ValueReference mReference;
        private List<ValueReference> mReferences;

        #endregion

        #region InternalMembers

        #endregion

        #region PublicEvents

        public event DataReceivedDelegate? DataReceived;
        public event ControlValueChangedDelegate? ControlValueChanged;

        #endregion

        #region PublicMembers

        [NodeSetting(DisplayName = "Parser Type",
            Category = "Parsing",
            Description = "If you want to parse string value, select parser type and add parser node under this string node.")]
        public ParserTypeEnum ParserType2
        {
            get => mParserType;
            set
            {
                mParserType = value;
                OnPropertyChanged(nameof(ParserType2));
            }
        }

        [NodeSetting(DisplayName = "Encoding",
            Category = "Parsing",
            Description = "If a string is encoded, you can decoded it by selecting encoding type. Decoded value can be found in Values tab -> Decoded Value.")]
        public TextEncodingEnum Encoding
        {
            get => mEncoding;
            set
            {
                mEncoding = value;
                OnPropertyChanged(nameof(Encoding));
            }
        }

        [NodeSetting(DisplayName = "Reference",
            Category = "Operation",
            Description = "Optional reference to another object value.",
            ObjectReferenceTypeFilter = "System.String, System.Private.CoreLib",
            Hidden = true)]
        public ValueReference Reference
        {
            get => mReference;
            set
            {
                mReference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }

        [NodeSetting(DisplayName = "References",
            Description = "Optional reference values.",
            ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor",
            ObjectListShowFilter = ShowFilter.Both,
            ObjectListTypeFilter = "System.String, System.Private.CoreLib")]
        public List<ValueReference> References
        {
            get => mReferences;
            set
            {
                mReferences = value;
                OnPropertyChanged(nameof(References));
            }
        }

        [NodeValue(DisplayName = "Value",
            Description = "Current internal variable's value.")]
        [Browsable(false)]
        public string Value
        {
            get => mValue;
            set
            {
                // Without setter actions only the field and the change notification are updated,
                // so nothing propagates. Otherwise references get the value first, then Decode
                // recomputes DecodedValue and hands the decoded text to subnodes.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged(nameof(Value));
                }
                else
                {
                    mValue = value;
                    OnPropertyChanged(nameof(Value));
                    UpdateReferences(value);
                    Decode(value);
                }
            }
        }

        [NodeValue(DisplayName = "Decoded Value",
            Description = "Current decoded internal variable's value.")]
        [Browsable(false)]
        public string DecodedValue
        {
            get => mDecodedValue;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mDecodedValue = value;
                    OnPropertyChanged(nameof(DecodedValue));
                }
                else
                {
                    mDecodedValue = value;
                    OnPropertyChanged(nameof(DecodedValue));
                    // Reverse direction: with HexToDecBigEndian, decoded "256" becomes bytes 00 00
                    // 01 00; BitConverter.ToString gives "00-00-01-00", hence the dash removal,
                    // leaving Value "00000100".
                    if (Encoding != TextEncodingEnum.Raw)
                    {
                        var rawValue = EncodeValue(mDecodedValue);
                        mValue = BitConverter.ToString(rawValue).Replace("-", string.Empty);
                    }
                    else
                    {
                        // With Raw both values hold the same string.
                        mValue = mDecodedValue;
                    }

                    // mValue was written directly, so the Value setter's propagation does not run;
                    // references and subnodes get the raw value here, then ValueChanged is called
                    // for Value.
                    UpdateValues(mValue);
                    ValueChanged(nameof(Value), mValue);
                }
            }
        }

        #endregion

        #region Constructors

        public String() : base()
        {
        }

        public String(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region StatusPublishMembers

        #endregion

        #region BaseMethods

        protected override void OnCreate()
        {
            base.OnCreate();

            // New nodes start with empty strings, an empty Reference and an empty list, so OnInit
            // and the reference loops have objects to work on.
            mValue = "";
            mDecodedValue = "";
            Reference = new ValueReference();
            References = new List<ValueReference>();
        }

        /// <summary>
        /// Reads the string as hex digit pairs, e.g. "0A1B" gives {0x0A, 0x1B}. An odd length fails
        /// on the last Substring and a non-hex character fails Convert.ToByte; either exception is
        /// swallowed and an empty array is returned.
        /// </summary>
        private byte[] GetStringBytes(string hexValue)
        {
            try
            {
                return Enumerable.Range(0, hexValue.Length)
                    .Where(x => x % 2 == 0)
                    .Select(x => Convert.ToByte(hexValue.Substring(x, 2), 16))
                    .ToArray();
            }
            catch
            {
            }
            return [];
        }

        /// <summary>
        /// Called by the DecodedValue setter: references first, then subnodes.
        /// </summary>
        private void UpdateValues(string value)
        {
            UpdateReferences(value);
            UpdateSubnodes(value);
        }

        private void UpdateReferences(string value)
        {
            // The lock spans the whole loop so notifications raised by each reference write are
            // ignored by Reference_PropertyChanged.
            mLock = true;

            foreach (var reference in mReferences)
                reference.Value = value;

            mLock = false;
        }

        /// <summary>
        /// Both events carry the same string.
        /// </summary>
        private void UpdateSubnodes(string value)
        {
            DataReceived?.Invoke(value);
            ControlValueChanged?.Invoke(value);
        }

        /// <summary>
        /// Non-Raw values are treated as hex, turned into bytes and decoded. An invalid hex string
        /// yields an empty byte array, which decodes to "" for the text encodings and to "0" for
        /// the HexToDec ones.
        /// </summary>
        private void Decode(string value)
        {
            if (Encoding != TextEncodingEnum.Raw)
            {
                var bytes = GetStringBytes(value);
                mDecodedValue = DecodeValue(bytes);
            }
            else
            {
                mDecodedValue = value;
            }

            // The field was set directly, so the DecodedValue notification is forced here;
            // subnodes then get the decoded text rather than the raw value.
            ForcePropertyChange(nameof(DecodedValue));
            UpdateSubnodes(mDecodedValue);
        }

        /// <summary>
        /// Turns text into bytes for the DecodedValue setter. Any exception, and any Encoding not
        /// listed such as Raw, gives an empty array.
        /// </summary>
        private byte[] EncodeValue(string stringValue)
        {
            try
            {
                switch (Encoding)
                {
                    case TextEncodingEnum.ASCII:
                        return System.Text.Encoding.ASCII.GetBytes(stringValue);
                    case TextEncodingEnum.UTF8:
                        return System.Text.Encoding.UTF8.GetBytes(stringValue);
                    case TextEncodingEnum.UTF7:
                        return System.Text.Encoding.UTF7.GetBytes(stringValue);
                    case TextEncodingEnum.UTF32:
                        return System.Text.Encoding.UTF32.GetBytes(stringValue);
                    case TextEncodingEnum.Unicode:
                        return System.Text.Encoding.Unicode.GetBytes(stringValue);
                    case TextEncodingEnum.BigEndianUnicode:
                        return System.Text.Encoding.BigEndianUnicode.GetBytes(stringValue);
                    case TextEncodingEnum.Iso88591:
                        return System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(stringValue);
                    // Parses the decimal text as a 32-bit integer and emits it most significant
                    // byte first, e.g. "256" becomes 00 00 01 00; non-numeric or out-of-range text
                    // gives an empty array.
                    case TextEncodingEnum.HexToDecBigEndian:
                        try
                        {
                            int number = Convert.ToInt32(stringValue);
                            byte[] numberBytes = BitConverter.GetBytes(number);

                            if (BitConverter.IsLittleEndian) // if little endian we can reverse the byte order
                                Array.Reverse(numberBytes);

                            return numberBytes;
                        }
                        catch
                        {
                        }

                        return [];
                    // Same parse, least significant byte first, e.g. "256" becomes 00 01 00 00.
                    case TextEncodingEnum.HexToDecLittleEndian:
                        try
                        {
                            int number = Convert.ToInt32(stringValue);
                            byte[] numberBytes = BitConverter.GetBytes(number);

                            if (!BitConverter.IsLittleEndian) // if not little endian we can reverse the byte order
                                Array.Reverse(numberBytes);

                            return numberBytes;
                        }
                        catch
                        {
                        }

                        return [];

                }
            }
            catch
            {
            }

            return [];
        }

        /// <summary>
        /// Inverse of EncodeValue for the bytes GetStringBytes produced; exceptions and unlisted
        /// encodings return an empty string.
        /// </summary>
        private string DecodeValue(byte[] bytes)
        {
            try
            {
                switch (Encoding)
                {
                    case TextEncodingEnum.ASCII:
                        return System.Text.Encoding.ASCII.GetString(bytes);
                    case TextEncodingEnum.UTF8:
                        return System.Text.Encoding.UTF8.GetString(bytes);
                    case TextEncodingEnum.UTF7:
                        return System.Text.Encoding.UTF7.GetString(bytes);
                    case TextEncodingEnum.UTF32:
                        return System.Text.Encoding.UTF32.GetString(bytes);
                    case TextEncodingEnum.Unicode:
                        return System.Text.Encoding.Unicode.GetString(bytes);
                    case TextEncodingEnum.BigEndianUnicode:
                        return System.Text.Encoding.BigEndianUnicode.GetString(bytes);
                    case TextEncodingEnum.Iso88591:
                        return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
                    // Up to four bytes are right-aligned into a four-byte big-endian integer, e.g.
                    // 01 00 becomes 00 00 01 00, which is 256. The result is signed, so FF FF FF
                    // FF reads as -1. More than four bytes falls through to "0".
                    case TextEncodingEnum.HexToDecBigEndian:
                        try
                        {
                            byte[] bytesArray = new byte[4];
                            if (bytes.Length <= 4)
                            {
                                var count = 0;
                                for (var i = (4 - bytes.Length); i < 4; i++)
                                {
                                    bytesArray[i] = bytes[count];
                                    count++;
                                }

                                if (BitConverter.IsLittleEndian) // if little endian we can reverse the byte order
                                    Array.Reverse(bytesArray);

                                var number = BitConverter.ToInt32(bytesArray, 0);
                                return number.ToString();
                            }
                        }
                        catch
                        {
                        }

                        return "0";
                    // Bytes are left-aligned as little-endian, e.g. 01 00 becomes 01 00 00 00,
                    // which is 1; more than four bytes gives "0".
                    case TextEncodingEnum.HexToDecLittleEndian:
                        try
                        {
                            byte[] bytesArray = new byte[4];
                            if (bytes.Length <= 4)
                            {
                                for (var i = 0; i < bytes.Length; i++)
                                {
                                    bytesArray[i] = bytes[i];
                                }

                                if (!BitConverter.IsLittleEndian) // if not little endian we can reverse the byte order
                                    Array.Reverse(bytesArray);

                                var number = BitConverter.ToInt32(bytesArray, 0);
                                return number.ToString();
                            }
                        }
                        catch
                        {
                        }

                        return "0";
                }
            }
            catch
            {
            }

            return "";
        }

        protected override void OnInit()
        {
            base.OnInit();

            // A configured single Reference is cloned, initialised against this host, appended to
            // References and cleared. This leaves it empty after each init, and only the list is
            // subscribed at start.
            if (!mReference.IsEmpty())
            {
                var cloneReference = (ValueReference)mReference.Clone();
                ((HostObject)cloneReference).Init(Host, null);
                mReferences.Add(cloneReference);
                mReference.Clear();
            }

            // Saved values replace the configured ones; the current field value serves as the
            // default.
            mValue = (string?)Host.GetSavedValue(nameof(Value), mValue);
            mDecodedValue = (string?)Host.GetSavedValue(nameof(DecodedValue), mDecodedValue);
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Subscribes after base start; OnStopAsync removes the same handler from each list
            // entry.
            foreach (var reference in mReferences)
            {
                reference.PropertyChanged += Reference_PropertyChanged;
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            foreach (var reference in mReferences)
            {
                reference.PropertyChanged -= Reference_PropertyChanged;
            }
        }

        /// <summary>
        /// Handles a change from any linked reference. The lock makes it ignore notifications
        /// caused by its own writes, both those from UpdateReferences and those from the loop
        /// below.
        /// </summary>
        private void Reference_PropertyChanged(string deviceName, string propertyName, object? value)
        {
            if (mLock)
                return;

            mLock = true;

            // Only a differing string goes further. Value is updated through the field plus
            // ForcePropertyChange, so the setter's propagation does not run, and Decode then
            // refreshes DecodedValue and subnodes.
            if (mValue != (string?)value)
            {
                mValue = (string?)value;
                Host.ForcePropertyChange(nameof(Value));
                Decode(mValue);

                // The new value is copied to every other reference, skipping the one whose
                // ObjectName matches the sender and any reference already holding the same string.
                foreach (var r in mReferences)
                {
                    if (deviceName != r.ObjectName)
                    {
                        if ((string?)r.Value != (string?)value)
                        {
                            r.Value = value;
                        }
                    }
                }
            }

            mLock = false;
        }

        #endregion
    }
}
