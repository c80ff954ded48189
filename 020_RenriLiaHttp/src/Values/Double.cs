/*
 * Double value node that parses a floating-point number from responses. In text mode the regex
 * match has the configured decimal mark replaced with a point and is then parsed with the
 * invariant culture. JSON and XML responses are read by casting the selected token to double.
 * DecimalMark and mDecimalMarkUsed must stay in step, because the setter derives the string that
 * the text parser replaces.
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

namespace RenriLia.Http.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Double", Parents = "RenriLia.Http.ValueFolder, RenriLia.Http; RenriLia.Http.Commands.HttpCommand, RenriLia.Http", Icon = "RenriLia.Http.Icons.Double.svg", Info = "Double value node.")]
    internal class Double : ReceiverBase
    {
        /// <summary>
        /// The enum values are the character codes of the marks themselves.
        /// </summary>
        public enum DecimalMarkEnum
        {
            DecimalPoint = '.',
            DecimalComma = ',',
        }

        private double mValue;
        private DecimalMarkEnum mDecimalMark;
        /// <summary>
        /// The one-character string that the text parser replaces with '.'. It is set only by the
        /// DecimalMark setter.
        /// </summary>
        private string mDecimalMarkUsed;

        public Double()
        {
        }

        public Double(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Assigned through the property rather than the field so that mDecimalMarkUsed is
            // filled in too; Replace throws if it is null.
            DecimalMark = DecimalMarkEnum.DecimalPoint;
        }

        [NodeSetting(DisplayName = "Decimal Mark", Description = "Choose between decimal comma or decimal point.", Category = "\t\tSettings", FilterPropertyName = "ParserType", FilterPropertyValue = ParserTypeEnum.Text)]
        public DecimalMarkEnum DecimalMark
        {
            get { return mDecimalMark; }
            set
            {
                mDecimalMark = value;

                if (mDecimalMark == DecimalMarkEnum.DecimalComma)
                    mDecimalMarkUsed = "," + string.Empty;
                else if (mDecimalMark == DecimalMarkEnum.DecimalPoint)
                    mDecimalMarkUsed = "." + string.Empty;
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public double Value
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
                        // Only the chosen mark is replaced. With DecimalComma, the match "21,5"
                        // becomes "21.5". With DecimalPoint, the call replaces '.' with '.' and
                        // leaves the text as it is.
                        data = match.Value.Replace(mDecimalMarkUsed, "." + string.Empty);
                        // The invariant culture always reads '.' as the decimal point, so "21.5"
                        // parses to 21.5 whatever the machine culture is. Text that is not a
                        // number throws, and the catch logs it.
                        mValue = Convert.ToDouble(data, CultureInfo.InvariantCulture);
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
                // A missing token, or one that cannot be converted to double, throws; the catch
                // logs it and mValue is left unchanged.
                mValue = (double)responseObject.SelectToken(JsonTokenName.ToString());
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
                // Same as the JSON case, but the lookup uses XmlTokenName.
                mValue = (double)responseObject.SelectToken(XmlTokenName.ToString());
                Host.PropertyChanged("Value", mValue);
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.BosAction, "Error parsing received data.", ex.Message);
            }
        }
    }
}
