/*
 * Reads a double from text, JSON or XML data according to a chosen decimal mark, and holds it as
 * the node's Value. Text is matched with the Regex setting, while JSON and XML values are found by
 * token path. Strings are normalized to invariant form before double.Parse. SetValueFromParser
 * stores the result, raises ValueChanged and copies it to ValueReference under ValueLock. The
 * Value setter instead runs ExecuteFunction when setter actions are enabled.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Tasks.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace RenriLia.Tasks.Parsers
{
    [Serializable]
    [NodeInfo(DisplayName = "Double", Icon = "DeviceDouble.svg", Info = "Double value node.", Catergory = "Parsers", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
    class Double : ReceiverBase
    {
        /// <summary>
        /// The members carry the character codes of their marks, but NormalizeNumber compares the
        /// members themselves and never uses those numbers.
        /// </summary>
        public enum DecimalMarkEnum
        {
            DecimalPoint = '.',
            DecimalComma = ','
        }

        public Double() => SetRelevantTypeFilter(Value.GetType()); //in all parsers in constructor set proper relevant type filter

        public Double(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) => SetRelevantTypeFilter(Value.GetType());//in all parsers in constructor set proper relevant type filter

        #region Private fields
        private double _value;
        private DecimalMarkEnum _decimalMark;
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();
            // New nodes start with a decimal point.
            DecimalMark = DecimalMarkEnum.DecimalPoint;
        }

        #region Settings
        [NodeSetting(DisplayName = "Decimal Mark", Description = "Choose between decimal comma or decimal point.", Category = "\t\tSettings")]
        public DecimalMarkEnum DecimalMark
        {
            get => _decimalMark;
            set
            {
                _decimalMark = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Value Setting/Reading
        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged();

                // The notice is raised before this check, so only ExecuteFunction depends on
                // PropertiesSetterActionEnabled.
                if (!PropertiesSetterActionEnabled)
                    return;

                ExecuteFunction();
            }
        }
        #endregion

        protected override void OnInit()
        {
            base.OnInit();

            try
            {
                // Restores the persisted value; if the cast fails, the error is swallowed and the
                // current _value stays.
                _value = (double)Host.GetSavedValue("Value", _value);
            }
            catch
            {
            }
        }
        #region Parsing
        public override void OnTextDataReceived(string data)
        {
            try
            {
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

                    if (match.Success)
                    {
                        // Only the whole first match is parsed; for example, a
                        // digits-and-separators pattern on 'T=21,5C' yields '21,5', which gives
                        // 21.5 under DecimalComma.
                        var numStr = match.Value;
                        var dVal = ParseToDouble(numStr);

                        SetValueFromParser(dVal);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.ToString());
            }
        }

        public override void OnJsonDataReceived(JObject responseObject)
        {
            try
            {
                var tokenName = JsonTokenName.ToString();
                var token = responseObject.SelectToken(tokenName);

                if (token == null || token.Type == JTokenType.Null)
                {
                    throw new InvalidOperationException($"Token '{tokenName}' was not found in received JSON.");
                }

                var numStr = token.ToString();
                // JSON numbers are read directly and skip normalization; only string tokens go
                // through the decimal-mark rules.
                var dVal = (token.Type == JTokenType.Float || token.Type == JTokenType.Integer) ? token.Value<double>() : ParseToDouble(numStr);

                SetValueFromParser(dVal);
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.Message);
            }
        }

        public override void OnXmlDataReceived(JObject responseObject)
        {
            try
            {
                var tokenName = XmlTokenName.ToString();
                var token = responseObject.SelectToken(tokenName);

                if (token == null || token.Type == JTokenType.Null)
                {
                    throw new InvalidOperationException($"Token '{tokenName}' was not found in received XML.");
                }

                var numStr = token.ToString();
                // XML values are always parsed as text under the decimal-mark rules.
                var dVal = ParseToDouble(numStr);

                SetValueFromParser(dVal);
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.Message);
            }
        }

        private void SetValueFromParser(double newValue)
        {
            try
            {
                _value = newValue;

                // Parser updates raise ValueChanged but, unlike the setter, do not run
                // ExecuteFunction.
                ValueChanged(nameof(Value), Value);

                if (!ValueReference.IsEmpty())
                {
                    lock (ValueLock)
                    {
                        ValueReference.Value = Value;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error setting value from parser.", ex.Message);
            }
        }
        #endregion

        #region Helpers
        private string NormalizeNumber(string raw)
        {
            // Null, empty or blank input is returned unchanged, so double.Parse throws and the
            // calling handler logs the error.
            if (string.IsNullOrWhiteSpace(raw))
                return raw;

            char use   = DecimalMark == DecimalMarkEnum.DecimalComma ? ',' : '.';
            char other = DecimalMark == DecimalMarkEnum.DecimalComma ? '.' : ',';

            var sb = new StringBuilder(raw.Length);

            foreach (char c in raw)
            {
                // Drops the other mark and all whitespace, treating them as group separators, and
                // turns the chosen mark into '.'. With DecimalComma, '1.234,5' becomes '1234.5';
                // with DecimalPoint, '1,234.5' becomes '1234.5'.
                if (c == other || Char.IsWhiteSpace(c))
                    continue;

                sb.Append(c == use ? '.' : c);
            }

            return sb.ToString();
        }

        private double ParseToDouble(string raw)
        {
            // Parses the normalized string with the invariant culture, where '.' is the decimal
            // mark; NumberStyles.Float also accepts a sign and an exponent such as '1e3'.
            return double.Parse(
                NormalizeNumber(raw),
                NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture
            );
        }
        #endregion
    }
}
