/*
 * Parser node holding a string Value taken from text, JSON or XML data. When an Encoding is
 * chosen, Value is treated as hex bytes that decode into DecodedValue. Incoming data goes through
 * the On*DataReceived overrides: they match a regex or select a token, store the raw value with
 * SetValueFromParser, decode it, and raise DataReceived with the decoded text. Writing
 * DecodedValue runs the other way, encoding its text and rewriting Value as hex.
 * ControlValueChanged passes values on to subnodes. PropertiesSetterActionEnabled decides whether
 * the setters do this conversion or only store the value.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.Tasks.Common;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace RenriLia.Tasks.Parsers;

using BitConverter = System.BitConverter;

[NodeInfo(DisplayName = "String",Icon = "DeviceString.svg", Info = "String value node.", 
	Catergory = "Parsers", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
[Serializable] internal class String : ReceiverBase, IControlNode, IParserNode, IParserNodeTag
{
    #region Node Initialization

    /// <summary>
    /// Raw value; with an Encoding other than None it is expected as a hex string such as "4869".
    /// </summary>
    private string mValue;
    /// <summary>
    /// Raised after each successful parse with the decoded value.
    /// </summary>
    public event DataReceivedDelegate DataReceived;
    /// <summary>
    /// Carries values to subnodes: decoded text after Decode, hex text after a DecodedValue write.
    /// </summary>
    public event ControlValueChangedDelegate ControlValueChanged;
    private string mDecodedValue = "";
    public String()
    {
        // Restricts which value types this receiver reacts to, using the type of Value (string);
        // Value is still null here, so its type is named.
        SetRelevantTypeFilter(typeof(string));
    }

    /// <summary>
    /// Deserialized nodes get the same type filter as new ones.
    /// </summary>
    public String(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
        SetRelevantTypeFilter(typeof(string));
    }
    protected override void OnCreate()
    {
        base.OnCreate();
        mValue = string.Empty;
    }

    private TextEncodingEnum _encoding;

    [NodeSetting(DisplayName = "Encoding", Category = "\t\tSettings")]
    public TextEncodingEnum Encoding
    {
        get => _encoding;
        set
        {
            _encoding = value;
            OnPropertyChanged(nameof(Encoding));
        }
    }

    private ParserTypeEnum _parserType2;

    [NodeSetting(DisplayName = "Parser Type", Category = "Subnode Parsing", Description = "Type of data that will be parsed in subnode.")]
    public ParserTypeEnum ParserType2
    {
        get => _parserType2;
        set
        {
            _parserType2 = value;
            OnPropertyChanged(nameof(ParserType2));
        }
    }
    [NodeValue(DisplayName = "Value", Description = "Current value.")]
    public string Value
    {
	    get => mValue;
        set
        {
            mValue = value;
            OnPropertyChanged(nameof(Value));

            // With setter actions disabled, the value is only stored and announced, with no
            // decoding or function run.
            if (!PropertiesSetterActionEnabled)
                return;

            // Decoding first means DecodedValue and the subnodes are current before
            // ExecuteFunction runs.
            Decode(value);

            ExecuteFunction();
        }
    }

    [NodeValue(DisplayName = "\t\tDecoded Value", Description = "Current decoded internal variable's value.")]
    public string DecodedValue
    {
        get => mDecodedValue;
        set
        {
            // Same store-and-notify-only path as Value when setter actions are disabled.
            if (!PropertiesSetterActionEnabled)
            {
                mDecodedValue = value;
                OnPropertyChanged(nameof(DecodedValue));
                return;
            }

            mDecodedValue = value;
            OnPropertyChanged(nameof(DecodedValue));

            // With no encoding, Value stays as it was and only the decoded side changes.
            if(Encoding == TextEncodingEnum.None)
                return;

            var bytes = EncodeValue(mDecodedValue);
            // BitConverter gives dash-separated uppercase hex; for ASCII "Hi" the bytes 48 69
            // become "4869".
            mValue = BitConverter.ToString(bytes).Replace("-", string.Empty);
            // Value is changed through ValueChanged rather than its setter, which avoids decoding
            // it straight back and running ExecuteFunction.
            ValueChanged(nameof(Value), Value);
            // Subnodes get the hex form here, unlike Decode, which sends them decoded text.
            UpdateSubnodes(mValue);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Saved values go straight into the fields, bypassing the setters, so loading triggers no
        // decoding or notifications.
        mValue = (string)Host.GetSavedValue(nameof(Value), mValue);
        mDecodedValue = (string)Host.GetSavedValue(nameof(DecodedValue), mDecodedValue);
    }
    #endregion

    private void Decode(string value)
    {
	    if (Encoding != TextEncodingEnum.None)
	    {
		    // Value is read as hex pairs; malformed hex gives no bytes, which then decode to "" or
		    // "0" depending on the encoding.
		    byte[] bytes = GetStringBytes(value);
		    mDecodedValue = DecodeValue( bytes);
	    }
	    
	    else
		    mDecodedValue = value;
	    
		// The field was written directly, so the change has to be announced explicitly.
		ForcePropertyChange(nameof(DecodedValue));
        UpdateSubnodes(mDecodedValue);
    }
    /// <summary>
    /// Encodes string to bytes
    /// </summary>
    /// <param name="stringValue"></param>
    /// <returns></returns>
    private byte[] EncodeValue(string stringValue)
    {
        // Any encoding failure ends in an empty byte array rather than an exception.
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
                    
                case TextEncodingEnum.HexToDecBigEndian:
                {
                    try
                    {
						// Parses the text as a decimal Int32 and returns its four bytes most
						// significant first; "258" gives 00 00 01 02, so Value becomes "00000102".
						// Text that is not a number in Int32 range gives no bytes.
						var bytes = BitConverter.GetBytes(Convert.ToInt32(stringValue));
						if (BitConverter.IsLittleEndian)
							Array.Reverse(bytes);
						return bytes;
                    }
                    catch 
                    {
                    }
                    return Array.Empty<byte>();
                }
                    
                case TextEncodingEnum.HexToDecLittleEndian:
                {
                    try
                    {
	                    // Same parse, but least significant byte first: "258" gives 02 01 00 00.
	                    var bytes = BitConverter.GetBytes(Convert.ToInt32(stringValue));
	                    if (!BitConverter.IsLittleEndian)
		                    Array.Reverse(bytes);
	                    return bytes;
                    }
                    catch 
                    {

                    }
                    return Array.Empty<byte>();
                }
                    
	            // None and any other value encode to nothing.
	            default:
                    return Array.Empty<byte>();
            }
        }
        catch
        {
        }

        return Array.Empty<byte>();
    }
    /// <summary>
    /// Decode bytes to string
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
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
                case TextEncodingEnum.HexToDecBigEndian:
                {
					// Up to four bytes are right-aligned in a four-byte buffer and read most
					// significant first. For example, 01 02 becomes 00 00 01 02, which is 258.
					// Inputs longer than four bytes fall through to "0", and an empty input reads
					// as 0.
					byte[] bytesValue = new byte[4];
					try
					{
						int i = 0;
						if (bytes.Length <= 4)
						{
							for (int j = 4 - bytes.Length; j < 4; j++)
							{
								bytesValue[j] = bytes[i];
								i++;
							}
							if (BitConverter.IsLittleEndian)
							{
								Array.Reverse(bytesValue);
							}
							i = BitConverter.ToInt32(bytesValue, 0);
							return i.ToString();
						}
					}
					catch 
					{
					}
					return "0";	
                }
                case TextEncodingEnum.HexToDecLittleEndian:
                {
					// Bytes are left-aligned and read least significant first, so 01 02 becomes 01
					// 02 00 00, which is 513. Inputs longer than four bytes give "0".
					byte[] bytesValue = new byte[4];
					try
					{
						if (bytes.Length <= 4)
						{
							for (int i = 0; i < bytes.Length; i++)
							{
								bytesValue[i] = bytes[i];
							}
							if (!BitConverter.IsLittleEndian)
							{
								Array.Reverse(bytesValue);
							}
							int intValue = BitConverter.ToInt32(bytesValue, 0);
							return intValue.ToString();
						}
					}
					catch 
					{
						
					}
					return "0";
                }
                    
	            default:
                    // Reached for None and unknown encodings; Decode itself never calls this with
                    // None.
                    return "";
            }
        }
        catch
        {
        }
		
			
        return "";
    }

    private void UpdateSubnodes(string value)
    {
        // Nothing happens when no subnode is subscribed.
        ControlValueChanged?.Invoke(value);
    }

    public override void OnTextDataReceived(string data)
    {
        try
        {
            // Regex here is the node's pattern setting, which is why the match call names the
            // framework class in full. Without a pattern, text data is ignored, and only the first
            // match is used.
            if (!Regex.IsEmpty)
            {
                var matches = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());
                if (matches.Success)
                {
                    SetValueFromParser(matches.Value);
				    // SetValueFromParser does not decode, so this call refreshes DecodedValue and
				    // the subnodes before DataReceived reports the decoded text.
				    Decode(Value);
                    DataReceived?.Invoke(DecodedValue);
                }
            }
        }
        catch (Exception e)
        {
            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.DataProcessing,
                "Error parsing received data.",
                e.ToString());
        }
    }

    public override void OnJsonDataReceived(JObject responseObject)
    {
        try
        {
            // A missing token or a null value leaves the node unchanged.
            if ((string)responseObject.SelectToken(JsonTokenName.ToString()) != null)
            {
                var data = (string)responseObject.SelectToken(JsonTokenName.ToString());
                SetValueFromParser(data);
			    Decode(Value);
                DataReceived?.Invoke(DecodedValue);
            }
        }
        catch (Exception e)
        {
            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.DataProcessing,
                "Error parsing received data.",
                e.ToString());
        }
    }

    /// <summary>
    /// XML arrives already converted to a JObject, so the same token lookup applies, with
    /// XmlTokenName as the path.
    /// </summary>
    public override void OnXmlDataReceived(JObject responseObject)
    {
        try
        {
            if ((string)responseObject.SelectToken(XmlTokenName.ToString()) != null)
            {
                var data = (string)responseObject.SelectToken(XmlTokenName.ToString());
                SetValueFromParser(data);
			    Decode(Value);
                DataReceived?.Invoke(DecodedValue);
            }
        }
        catch (Exception e)
        {
            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.DataProcessing,
                "Error parsing received data.",
                e.ToString());
        }
    }

    private byte[] GetStringBytes(string hexValue)
    {
        try
        {
            // Takes every even index as the start of a byte, so "4869" gives 0x48, 0x69. An odd
            // length makes the last Substring throw, and non-hex characters also throw; either way
            // the result is an empty array.
            return Enumerable.Range(0, hexValue.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hexValue.Substring(x, 2), 16))
                .ToArray();
        }
        catch 
        {
	        
        }

        return Array.Empty<byte>();
    }
    private void SetValueFromParser(string newValue)
    {
        try
        {
            // Written to the field so the Value setter's decode and function run are skipped;
            // callers decode separately.
            mValue = newValue;
            ValueChanged(nameof(Value), Value);
            if (!ValueReference.IsEmpty())
            {
                // A linked value reference receives the raw value while holding ValueLock.
                lock (ValueLock)
                {
                    ValueReference.Value = Value;
                }
            }
        }
        catch (Exception e)
        {
            WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.DataProcessing,
                "Error setting value from parser.",
                e.ToString());
        }
    }
}
