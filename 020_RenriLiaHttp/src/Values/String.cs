/*
 * String value node that stores text taken from responses. In text mode it keeps the whole regex
 * match. For JSON and XML it keeps the string form of the selected token, but only when that token
 * converts to a non-null string. Updates notify the host, and exceptions are logged without
 * changing the value.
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
    [NodeInfo(DisplayName = "String", Parents = "RenriLia.Http.ValueFolder, RenriLia.Http; RenriLia.Http.Commands.HttpCommand, RenriLia.Http", Icon = "RenriLia.Http.Icons.String.svg", Info = "String value node.")]
    internal class String : ReceiverBase
    {
        private string mValue;

        public String()
        {
        }

        public String(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // A new node starts with an empty string instead of null.
            mValue = "";
        }

        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public string Value
        {
            get { return mValue; }
            set
            {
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
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());
                    if (match.Success)
                    {
                        // The whole match is stored, not a capture group. For example, the pattern
                        // "\d+ms" on "took 35ms" stores "35ms".
                        mValue = match.Value;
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
                // A missing token or a JSON null converts to null, so the value and the host are
                // both left alone. An object or array token cannot be converted to string and
                // throws, which the catch logs.
                if ((string)responseObject.SelectToken(JsonTokenName.ToString()) != null)
                {
                    // The token is looked up a second time here, using the same path as in the
                    // null check.
                    mValue = (string)responseObject.SelectToken(JsonTokenName.ToString());
                    Host.PropertyChanged("Value", mValue);
                }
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
                // Same null guard as the JSON case, using the XmlTokenName path.
                if ((string)responseObject.SelectToken(XmlTokenName.ToString()) != null)
                {
                    mValue = (string)responseObject.SelectToken(XmlTokenName.ToString());
                    Host.PropertyChanged("Value", mValue);
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }
    }
}
