/*
 * Parses incoming text, JSON or XML responses into one boolean value, which the node stores and
 * passes on. Text is matched with the configured regular expression, and the match is compared
 * with the configured true and false texts. JSON and XML responses are read from one named token
 * and converted to bool. Every parsed result goes through SetValueFromParser, which stores it,
 * raises the value change and copies it into the linked value reference. Parsing errors are
 * written to the debug log and are not passed to the caller.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using RenriLia.Tasks.Common;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using BOSCommon.Helpers;
using BOSCommon.Log.Data;

namespace RenriLia.Tasks.Parsers
{
	/// <summary>
	/// Boolean parser node
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "Boolean",
			  Icon = "DeviceBoolean.svg",
			  Info = "Boolean value node.",
			  Catergory = "Parsers",
			  Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
	class Boolean : ReceiverBase
	{
		#region Fields

		private bool _value;
		private string _trueText;
		private string _falseText;

		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Boolean()
			: base()
		{
			// Value is a bool, so the type filter is set to bool before any data arrives.
			SetRelevantTypeFilter(Value.GetType());
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		public Boolean(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
			// Repeated after deserialization so a restored node gets the same bool filter.
			SetRelevantTypeFilter(Value.GetType());
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			// Defaults for the text parser; a regex match is compared by prefix against these two
			// texts.
			TrueText = "true";
			FalseText = "false";
		}

		[NodeSetting(DisplayName = "True Text", Description = "Textual representation of true value.", FilterPropertyName = nameof(ParserType), FilterPropertyValue = ParserTypeEnum.RegEx, Category = "\t\tSettings")]
		public string TrueText
		{
			get { return _trueText; }
			set
			{
				_trueText = value;
				OnPropertyChanged(nameof(TrueText));
			}
		}

		[NodeSetting(DisplayName = "False Text", Description = "Textual representation of false value.", FilterPropertyName = nameof(ParserType), FilterPropertyValue = ParserTypeEnum.RegEx, Category = "\t\tSettings")]
		public string FalseText
		{
			get { return _falseText; }
			set
			{
				_falseText = value;
				OnPropertyChanged(nameof(FalseText));
			}
		}

		/// <summary>
		/// Sets/gets value of boolean parser
		/// </summary>
		[NodeValue(DisplayName = "Value", Description = "Current value.")]
		public bool Value
		{
			get { return _value; }
			set
			{
				_value = value;
				OnPropertyChanged(nameof(Value));

				// Only setting Value directly runs the node function, and only when setter actions
				// are enabled.
				if (PropertiesSetterActionEnabled)
				{
					ExecuteFunction();
				}
			}
		}

		/// <summary>Performs task on Node initialization.</summary>
		protected override void OnInit()
		{
			base.OnInit();

			try
			{
				// Restores the last saved value, with the current one as the fallback; if the
				// saved entry is not a bool, the cast throws and is ignored, so _value keeps its
				// old value.
				_value = (bool)Host.GetSavedValue(nameof(Value), _value);
			}
			catch (Exception) { }
		}

		/// <summary>Parses received text data with the regular expression.</summary>
		public override void OnTextDataReceived(string data)
		{
			try
			{
				// With no pattern configured, received text is ignored.
				if (!Regex.IsEmpty)
				{
					System.Text.RegularExpressions.Match match;
					match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());
					if (match.Success)
					{
						string val = match.Value;

						// FalseText is tested first, so a match that starts with both texts counts
						// as false. A match that starts with neither leaves the value as it is;
						// with the defaults, a match of "true1" sets true.
						if (val.StartsWith(FalseText))
						{
							SetValueFromParser(false);
						}
						else if (val.StartsWith(TrueText))
						{
							SetValueFromParser(true);
						}
					}
				}
			}
			catch (Exception exc)
			{
				WriteDebug(DebugLogSourceType.Error, "Error parsing received data.", exc.ToString());
			}
		}

		/// <summary>Parses received JSON data.</summary>
		public override void OnJsonDataReceived(JObject responseObject)
		{
			try
			{
				string tokenName = JsonTokenName.ToString();
				JToken token = responseObject.SelectToken(tokenName);
				// A missing token and a JSON null are both reported as not found; a token that
				// cannot be converted to bool throws in the cast below, and both cases end in the
				// log.
				if (token == null || token.Type == JTokenType.Null)
				{
					throw new InvalidOperationException($"Token '{tokenName}' was not found in received JSON.");
				}
				else
				{
					bool val = (bool)token;
					SetValueFromParser(val);
				}
			}
			catch (Exception exc)
			{
				WriteDebug(DebugLogSourceType.Error, "Error parsing received data.", exc.Message);
			}
		}

		/// <summary>Parses received XML data.</summary>
		public override void OnXmlDataReceived(JObject responseObject)
		{
			try
			{
				// Same steps as the JSON path, but the token named by XmlTokenName is read from
				// the XML response, which arrives already as a JObject.
				string tokenName = XmlTokenName.ToString();
				JToken token = responseObject.SelectToken(tokenName);
				if (token == null || token.Type == JTokenType.Null)
				{
					throw new InvalidOperationException($"Token '{tokenName}' was not found in received XML.");
				}
				else
				{
					bool val = (bool)token;
					SetValueFromParser(val);
				}
			}
			catch (Exception exc)
			{
				WriteDebug(DebugLogSourceType.Error, "Error parsing received data.", exc.Message);
			}
		}

		/// <summary>
		/// Sets the value and executes the function.
		/// </summary>
		/// <param name="newValue">The new parsed value.</param>
		private void SetValueFromParser(bool newValue)
		{
			try
			{
				// Writes the field rather than Value, so the setter's ExecuteFunction call does
				// not run; ValueChanged reports the change instead.
				_value = newValue;
				ValueChanged(nameof(Value), Value);

				// The linked reference is written only when one is set, and the write is done
				// under ValueLock.
				if (!ValueReference.IsEmpty())
				{
					lock (ValueLock)
					{
						ValueReference.Value = Value;
					}
				}
			}
			catch (Exception exc)
			{
				WriteDebug(DebugLogSourceType.Error, "Error setting value from parser.", exc.Message);
			}
		}
	}
}
