/*
 * Routes raw text pushed by a parent parser node to the handler for the configured format: plain
 * text as-is, JSON and XML parsed into a JObject first. OnInit finds the parent and copies its
 * parser type, OnStartAsync subscribes to its DataReceived event and to the optional
 * ValueReference, and OnStopAsync removes both handlers again. When the referenced value changes,
 * the matching property here is updated via SetValue under ValueLock and reported as "Value".
 * ConvertSettings turns older plain-string settings into CMString objects, and
 * SetRelevantTypeFilter limits which objects the ValueReference setting can select.
 */
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.Object.Namespace;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using RenriLia.Tasks.TaskCommands;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;

namespace RenriLia.Tasks.Common
{
    public abstract class ReceiverBase : NodeBase, IConvertSettings
    {
        #region variables
        /// <summary>
        /// Parent found through the host in OnInit, and the source of the DataReceived event
        /// handled by ParseReceivedData.
        /// </summary>
        private IParserNode mParserParent;
        private ParserTypeEnum mParserType;
        /// <summary>
        /// Backing fields for the per-format settings; OnCreate starts all three as empty CMString
        /// objects.
        /// </summary>
        private CMString mRegex;
        private CMString mJsonTokenName;
        private CMString mXmlTokenName;
        private Run mSetFunction;

        private ValueReference mValueReference;

        #endregion

        #region abstract methods
        /// <summary>
        /// Called by ParseReceivedData with the untouched text when ParserType is Text.
        /// </summary>
        public abstract void OnTextDataReceived(string response);
        /// <summary>
        /// Receives the parsed JSON; a top-level array arrives wrapped under an "Array" property.
        /// </summary>
        public abstract void OnJsonDataReceived(JObject responseObject);
        /// <summary>
        /// Receives the XML document after conversion to JSON, so subclasses can read XML and JSON
        /// the same way.
        /// </summary>
        public abstract void OnXmlDataReceived(JObject responseObject);
        #endregion

        /// <summary>
        /// Held while ReferenceValueChanged writes a value and raises the change, so subclasses
        /// locking the same object don't interleave with that write.
        /// </summary>
        protected readonly object ValueLock = new();

        #region constructor
        protected ReceiverBase()
        {
        }

        protected ReceiverBase (SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();

            JsonTokenName = new CMString();
            XmlTokenName = new CMString();
            Regex = new CMString();
        }


        #region properties
        /// <summary>
        /// Copied from the parent parser in OnInit; it picks the branch in ParseReceivedData, and
        /// each token setting below names it as its filter property.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public ParserTypeEnum ParserType
        {
            get => mParserType;
            set
            {
                mParserType = value;
                OnPropertyChanged("ParserType");
            }
        }

        [NodeSetting(DisplayName = "Regex", Description = "Prefix text of the data to be parsed.", Category = "\t\tSettings", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text)]
        public CMString Regex
        {
            get => mRegex;
            set
            {
                mRegex = value;
                OnPropertyChanged("Regex");
            }
        }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Json token name. To access elements in JSON text that represents an array, you should follow this corrected syntax: e.g. If you want to access the test value from [{\"test\":1}] use Array[0].test .", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Json)]
        public CMString JsonTokenName
        {
            get => mJsonTokenName;
            set
            {
                mJsonTokenName = value;
                OnPropertyChanged("JsonTokenName");
            }
        }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Xml token name.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Xml)]
        public CMString XmlTokenName
        {
            get => mXmlTokenName;
            set
            {
                mXmlTokenName = value;
                OnPropertyChanged("XmlTokenName");
            }
        }

        /// <summary>
        /// Executed through ExecuteFunction, which does nothing when this is unset or its reference
        /// is empty.
        /// </summary>
        [NodeSetting(Category = "\tSet Settings", DisplayName = "Set Function", Description = "Set function is executed only, when value is changed from BOS.")]
        public Run SetFunction
        {
            get => mSetFunction;
            set
            {
                mSetFunction = value;
                OnPropertyChanged("SetFunction");
            }
        }

        [NodeSetting(Category = "Reference", DisplayName = "Value Reference", Description = "Once this parser's value changes, we automatically send this value to the selected node (e.g. MQTT value synced with KNX value) and vice versa, when we change the referenced value the parser value also changes if Set Function is set it needs to be executed.")]
        public ValueReference ValueReference
        {
            get => mValueReference;
            set
            {
                mValueReference = value;
                OnPropertyChanged("ValueReference");
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// If the parent lookup or the cast to IParserNode throws, the exception is dropped and
        /// ParserType keeps its current value.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            try
            {
                mParserParent = (IParserNode)Host.GetParentObject(typeof(IParserNode));
                ParserType = mParserParent.ParserType2;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The handler is attached to the ValueReference instance present now; OnStopAsync detaches
        /// from whatever instance is present when it runs.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            mParserParent.DataReceived += ParseReceivedData;
            if (ValueReference != null)
            {
                ValueReference.PropertyChanged += ReferenceValueChanged;
            }
            await base.OnStartAsync();
        }

        protected override async Task OnStopAsync()
        {
            mParserParent.DataReceived -= ParseReceivedData;
            if (ValueReference != null)
            {
                ValueReference.PropertyChanged -= ReferenceValueChanged;
            }
            await base.OnStopAsync();
        }

        protected void ExecuteFunction()
        {
            if (SetFunction != null && SetFunction.Reference != null && !SetFunction.Reference.IsEmpty())
            {
                SetFunction.Execute();
            }
        }

        /// <summary>
        /// Blank input returns at once, and a ParserType outside the three handled values is
        /// ignored. Any failure in parsing or in the subclass handler is caught and logged with the
        /// data.
        /// </summary>
        public void ParseReceivedData(string data)
        {
            if (string.IsNullOrWhiteSpace(data)) return;
            try
            {
                if (ParserType == ParserTypeEnum.Text)
                {
                    OnTextDataReceived(data);
                }
                else if (ParserType == ParserTypeEnum.Json)
                {

                    // JObject.Parse rejects a top-level array, so "[{\"test\":1}]" becomes "{
                    // \"Array\":[{\"test\":1}]}", which is why token names use paths such as
                    // Array[0].test.
                    if (data.StartsWith("["))
                    {
                        data = $@"{{ ""Array"":{data}}}";
                    }

                    // PreprocessJson runs after the wrapping, so it sees the wrapped text.
                    JObject json = JObject.Parse(PreprocessJson(data));
                    OnJsonDataReceived(json);
                }
                else if (ParserType == ParserTypeEnum.Xml)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(data);

                    // SerializeXmlNode turns the whole document, root element included, into a
                    // JSON string that is then parsed.
                    JObject xmlJson = JObject.Parse(JsonConvert.SerializeXmlNode(xmlDoc));
                    OnXmlDataReceived(xmlJson);
                }
            }
            catch (Exception ex)
            {
                // For array input the logged data is the wrapped string, because data was
                // reassigned above.
                WriteDebug(DebugLogSourceType.ExceptionMessage, ex.ToString(), data);
            }
        }

        /// <summary>
        /// For each of the three names, the first matching entry is checked. If its value is a
        /// plain string, the property gets a CMString with that text, and a second entry with the
        /// same name and the new object is appended. The original string entry stays in the list.
        /// Example: {Name="Regex", Value="abc"} sets Regex.Text to "abc" and leaves two "Regex"
        /// entries.
        /// </summary>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            //This is used to compensate the new CMString change. Save the old values to the new property values.

            NodeSettingData regex = input.FirstOrDefault(x => x.Name == "Regex");
            if (regex?.Value is string)
            {
                Regex = new CMString { Text = (string)regex.Value };
                input.Add(new NodeSettingData { Name = "Regex", Value = Regex });
            }

            NodeSettingData jsonTokenName = input.FirstOrDefault(x => x.Name == "JsonTokenName");
            if (jsonTokenName?.Value is string)
            {
                JsonTokenName = new CMString { Text = (string)jsonTokenName.Value };
                input.Add(new NodeSettingData { Name = "JsonTokenName", Value = JsonTokenName });
            }

            NodeSettingData xmlTokenName = input.FirstOrDefault(x => x.Name == "XmlTokenName");
            if (xmlTokenName?.Value is string)
            {
                XmlTokenName = new CMString { Text = (string)xmlTokenName.Value };
                input.Add(new NodeSettingData { Name = "XmlTokenName", Value = XmlTokenName });
            }

            return input;
        }

        /// <summary>
        /// Turns Python-style literals into JSON ones, but only after a space: "{\"a\": None}"
        /// becomes "{\"a\": null}", while "{\"a\":None}" is left unchanged. \b keeps longer words
        /// such as "Nonetheless" from matching.
        /// </summary>
        public static string PreprocessJson(string json)
        {
            json = System.Text.RegularExpressions.Regex.Replace(json, @" \bNone\b", " null");
            json = System.Text.RegularExpressions.Regex.Replace(json, @" \bTrue\b", " true");
            json = System.Text.RegularExpressions.Regex.Replace(json, @" \bFalse\b", " false");

            return json;
        }

        /// <summary>
        /// valueName is looked up as a public property on the runtime type, so a reference value
        /// with no matching property here is ignored. A null current value is never overwritten.
        /// </summary>
        private void ReferenceValueChanged(string deviceName, string valueName, object newValue)
        {
            PropertyInfo property = GetType().GetProperty(valueName);

            if (property != null)
            {
                object propertyValue = property.GetValue(this);

                if (propertyValue != null)
                {
                    // Equals compares boxed values, so an int 5 against a double 5.0 counts as a
                    // change and is written.
                    if (!propertyValue.Equals(newValue))
                    {
                        lock (ValueLock)
                        {
                            SetValue(valueName, newValue);
                            // The change is always raised under the name "Value", whatever
                            // valueName was.
                            ValueChanged("Value", newValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while NodeSettings is null or empty. Otherwise Single throws unless exactly
        /// one setting is named "ValueReference".
        /// </summary>
        protected void SetRelevantTypeFilter(Type type)
        {
            string typeString = Reflector.GetTypeString(type);

            if (NodeSettings?.Count > 0)
            {
                NodeSettingData referenceSetting = NodeSettings.Single(x => x.Name == "ValueReference");
                referenceSetting.Attribute.ObjectReferenceTypeFilter = typeString;
            }
        }
        #endregion
    }
}
