/*
 * Boolean value node placed under a value folder or an HTTP command, holding a bool parsed from
 * responses. In text mode the regex match is compared by prefix against FalseText and then
 * TrueText. JSON and XML responses are read by casting the selected token to bool. Each successful
 * parse writes the backing field and notifies the host, while a failed parse is logged and keeps
 * the previous value.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Http.Common;
using RenriLia.Http.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Http.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Boolean", Parents = "RenriLia.Http.ValueFolder, RenriLia.Http; RenriLia.Http.Commands.HttpCommand, RenriLia.Http", Icon = "RenriLia.Http.Icons.Boolean.svg", Info = "Boolean value node.")]
    internal class Boolean : ReceiverBase
    {
        /// <summary>
        /// The receive handlers write this field directly and then notify the host themselves,
        /// rather than going through the Value setter.
        /// </summary>
        private bool mValue;

        public Boolean()
        {
        }

        public Boolean(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // The default texts are compared case-sensitively with StartsWith, so "True" would not
            // match "true".
            TrueText = "true";
            FalseText = "false";
        }

        [NodeSetting(DisplayName = "True Text", Description = "Textual representation of true value.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text, Category = "\t\tSettings")]
        public string TrueText { get; set; }

        [NodeSetting(DisplayName = "False Text", Description = "Textual representation of false value.", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text, Category = "\t\tSettings")]
        public string FalseText { get; set; }

        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public bool Value
        {
            get { return mValue; }
            set
            {
                // With no host there is nothing to notify, so the value is only stored.
                if (Host == null)
                {
                    mValue = value;
                    return;
                }
                mValue = value;
                Host.PropertyChanged("Value", mValue);
            }
        }

        public override void OnTextDataReceived(string data)
        {
            try
            {
                // With an empty Regex setting, text responses are ignored and the value does not
                // change.
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());
                    if (match.Success)
                    {
                        // Only the matched part is tested, so the pattern must cover the true or
                        // false text itself. For example, the data "state=true;" with the pattern
                        // "(true|false)" gives "true", which sets the value to true.
                        var value = match.Value;
                        // FalseText is checked first. If the match starts with neither text, the
                        // method returns without changing the value or notifying the host.
                        if (value.StartsWith(FalseText))
                            mValue = false;
                        else if (value.StartsWith(TrueText))
                            mValue = true;
                        else
                            return;
                        Host.PropertyChanged("Value", mValue);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }

        public override void OnJsonDataReceived(JObject responseObject)
        {
            try
            {
                // A missing token, or one that cannot be converted to bool, throws; the catch logs
                // it and the old value stays.
                mValue = (bool)responseObject.SelectToken(JsonTokenName.ToString());
                Host.PropertyChanged("Value", mValue);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }

        public override void OnXmlDataReceived(JObject responseObject)
        {
            try
            {
                // Same conversion as the JSON case, but the path comes from XmlTokenName.
                mValue = (bool)responseObject.SelectToken(XmlTokenName.ToString());
                Host.PropertyChanged("Value", mValue);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }
    }
}
