/*
 * Integer value node that parses a 32-bit integer from responses. In text mode the whole regex
 * match is converted with the invariant culture. JSON and XML responses are read by casting the
 * selected token to int. Any conversion error is logged and keeps the last value. With no OnCreate
 * override, the value starts at 0.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Http.Common;
using RenriLia.Http.Commands;
using Newtonsoft.Json.Linq;
using Regex = System.Text.RegularExpressions.Regex;

namespace RenriLia.Http.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Integer", Parents = "RenriLia.Http.ValueFolder, RenriLia.Http; RenriLia.Http.Commands.HttpCommand, RenriLia.Http", Icon = "RenriLia.Http.Icons.Integer.svg", Info = "Integer value node.")]
    internal class Integer : ReceiverBase
    {
        private int mValue;

        public Integer()
        {
        }

        public Integer(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public int Value
        {
            get { return mValue; }
            set
            {
                if (Host == null)
                {
                    mValue = value;
                    return;
                }
                // The host is notified only when one is attached; otherwise the value is just
                // stored.
                mValue = value;
                Host.PropertyChanged("Value", mValue);
            }
        }

        public override void OnTextDataReceived(string data)
        {
            try
            {
                // Inside the class, Regex still names the inherited CMString setting, because
                // members are found before the using alias. That is why the static Match call is
                // written with its full name.
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());
                    if (match.Success)
                    {
                        var value = match.Value;
                        // The whole match must be an integer: "42" gives 42. "4.5" throws
                        // FormatException and "3000000000" throws OverflowException, and both are
                        // logged.
                        mValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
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
                // A missing token, or one that cannot be converted to int, throws; the catch logs
                // it and the value does not change.
                mValue = (int)responseObject.SelectToken(JsonTokenName.ToString());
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
                // Same conversion as the JSON case, but with the XmlTokenName path.
                mValue = (int)responseObject.SelectToken(XmlTokenName.ToString());
                Host.PropertyChanged("Value", mValue);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }
    }
}
