/*
 * Receives raw string messages from the parent BasicDevice and hands them to subclasses in the
 * form chosen by the device's parser type. OnInit finds the parent device and copies its
 * ParserType, OnStart subscribes to the device's DataReceived event, and OnStop unsubscribes. Each
 * message is then passed on as plain text, or converted to a JObject from JSON or XML, through one
 * of three abstract handlers. ConvertSettings upgrades stored settings whose values are plain
 * strings into CMString values.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.ValueTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace RenriLia.Basic.Common
{
    public abstract class ReceiverBase : NodeBase, IConvertSettings
    {
        #region --- Variables ---

        /// <summary>
        /// Set in OnInit; OnStart and OnStop use it, so OnInit must run first.
        /// </summary>
        private BasicDevice mBasic;

        #endregion

        #region --- Abstracts ---

        public abstract void OnTextDataReceived(string response);

        public abstract void OnJsonDataReceived(JObject responseObject);

        public abstract void OnXmlDataReceived(JObject responseObject);

        #endregion

        #region --- Constructors ---

        protected ReceiverBase()
        {
        }

        protected ReceiverBase(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion

        #region --- Properties ---

        [NodeSetting(Hidden = true)]
        public ParserTypeEnum ParserType { get; set; }

        [NodeSetting(DisplayName = "Regex", Description = "Prefix text of the data to be parsed.", Category = "\t\tSettings", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text)]
        public CMString Regex { get; set; }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Json token name.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Json)]
        public CMString JsonTokenName { get; set; }

        [NodeSetting(DisplayName = "Token Name", Category = "\t\tSettings", Description = "Xml token name.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Xml)]
        public CMString XmlTokenName { get; set; }

        #endregion

        #region --- Methods ---

        protected override void OnInit()
        {
            base.OnInit();
            mBasic = (BasicDevice)Host.GetParentObject(typeof(BasicDevice));
            // The parser type follows the parent device, and the value is reported to the host
            // after it changes.
            ParserType = mBasic.ParserType;
            Host.PropertyChanged(nameof(ParserType), ParserType);
        }

        protected override void OnStart()
        {
            // Subscribed only between start and stop, so no messages are handled before the node
            // starts or after it stops.
            mBasic.DataReceived += OnDataReceived;
            base.OnStart();
        }

        protected override void OnStop()
        {
            mBasic.DataReceived -= OnDataReceived;
            base.OnStop();
        }

        private void OnDataReceived(string data)
        {
            try
            {
                // If ParserType matches none of the three values, the message is dropped without
                // any call.
                if (ParserType == ParserTypeEnum.Text)
                {
                    OnTextDataReceived(data);
                }
                else if (ParserType == ParserTypeEnum.Json)
                {
                    // JObject.Parse needs an object at the root, so a top-level array is wrapped;
                    // for example "[1,2]" becomes { "Array":[1,2]} and handlers find the array
                    // under the "Array" token.
                    if (data.StartsWith("["))
                    {
                        data = "{ \"Array\":" + data + "}";
                    }
                    var responseJson = JObject.Parse(data);
                    OnJsonDataReceived(responseJson);
                }
                else if (ParserType == ParserTypeEnum.Xml)
                {
                    var doc = new XmlDocument();
                    // With no resolver, external resources referenced by the XML are not fetched
                    // while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(data);
                    // The XML is converted to JSON text and parsed again, so XML handlers receive
                    // the same JObject form as JSON handlers.
                    var jsonText = JsonConvert.SerializeXmlNode(doc);
                    var xmlJson = JObject.Parse(jsonText);
                    OnXmlDataReceived(xmlJson);
                }
            }
            catch (Exception ex)
            {
                // Parse errors and exceptions thrown by the subclass handlers are reported to the
                // host and not rethrown.
                Host.Exception("Error parsing received data.", ex);
            }
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // A setting is converted only if its value is a plain string; for example "abc"
            // becomes a CMString whose Text is "abc".
            var regexSetting = input.FirstOrDefault(x => x.Name == nameof(Regex));
            if (regexSetting?.Value is string value)
            {
                Regex = new CMString() { Text = value };
                // The new entry is appended and the old one is left in place, so the returned list
                // then holds two entries with this name.
                input.Add(new NodeSettingData { Name = nameof(Regex), Value = Regex });
            }

            var jsonSetting = input.FirstOrDefault(x => x.Name == nameof(JsonTokenName));
            if (jsonSetting?.Value is string json)
            {
                JsonTokenName = new CMString() { Text = json };
                input.Add(new NodeSettingData { Name = nameof(JsonTokenName), Value = JsonTokenName });
            }

            var xmlSetting = input.FirstOrDefault(x => x.Name == nameof(XmlTokenName));
            if (xmlSetting?.Value is string xml)
            {
                XmlTokenName = new CMString() { Text = xml };
                input.Add(new NodeSettingData { Name = nameof(XmlTokenName), Value = XmlTokenName });
            }

            return input;
        }

        #endregion
    }
}
