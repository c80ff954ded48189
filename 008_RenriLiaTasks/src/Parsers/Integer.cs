/*
 * Reads a 32-bit integer from text, JSON or XML data and holds it as the node's Value. Text uses
 * the first match of the Regex setting with Convert.ToInt32, while JSON and XML use a token path
 * and Newtonsoft's explicit int conversion. Each handler passes the number to SetValueFromParser,
 * which stores it, raises ValueChanged and copies it to ValueReference under ValueLock. Errors in
 * any handler are logged and not rethrown.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Tasks.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace RenriLia.Tasks.Parsers
{
    [Serializable]
    [NodeInfo(DisplayName = "Integer", Icon = "DeviceInteger.svg", Info = "Integer value node.", Catergory = "Parsers", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
    class Integer : ReceiverBase
    {
        /// <summary>
        /// The filter type comes from the default _value, so it is Int32 before any data arrives.
        /// </summary>
        public Integer() => SetRelevantTypeFilter(Value.GetType()); //in all parsers in constructor set proper relevant type filter

        public Integer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) => SetRelevantTypeFilter(Value.GetType());//in all parsers in constructor set proper relevant type filter

        #region Private fields
        private int _value;
        #endregion

        #region Value Setting/Reading
        [NodeValue(DisplayName = "Value", Description = "Current value.")]
        public int Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged();

                // The change notice is raised first; only ExecuteFunction waits on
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
                // Restores the persisted value; if the saved object is not an int, the cast fails
                // silently and _value keeps its current value.
                _value = (int)Host.GetSavedValue("Value", _value);
            }
            catch (Exception)
            {

            }
        }

        #region Parser logic
        public override void OnTextDataReceived(string data)
        {
            try
            {
                if (!Regex.IsEmpty)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

                    if (match.Success)
                    {
                        var numStr = match.Value;
                        // The match must be a plain integer in invariant form: '42' and '-7'
                        // parse, while '4.2' or '1,000' throw FormatException. Values beyond the
                        // int range throw OverflowException. Both are logged below with the full
                        // exception text.
                        var intVal = Convert.ToInt32(numStr, CultureInfo.InvariantCulture);

                        SetValueFromParser(intVal);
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

                // A token that cannot be converted to int makes this cast throw, and the error is
                // logged with the exception message.
                var intVal = (int)token;
                SetValueFromParser(intVal);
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

                // Same conversion as the JSON handler, so the selected XML value must hold
                // something convertible to int.
                var intVal = (int)token;
                SetValueFromParser(intVal);
            }
            catch (Exception ex)
            {

                WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Protocol, "Error parsing received data.", ex.Message);
            }
        }


        private void SetValueFromParser(int newValue)
        {
            try
            {
                _value = newValue;

                // Parser updates notify through ValueChanged without running ExecuteFunction,
                // unlike the Value setter.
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
    }
}
