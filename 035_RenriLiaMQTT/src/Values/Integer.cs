/*
 * Turns received messages into an int node value. For text, the first match of the configured
 * pattern is converted with invariant culture. For JSON and XML, the payload arrives as a JObject
 * and the token at the configured path is cast. A successful parse stores the value and notifies
 * the Host, and a failed one is logged without changing the value.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using Newtonsoft.Json.Linq;

using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;

using RenriLia.MQTT.Common;
using RenriLia.Tasks.Common;

namespace RenriLia.MQTT.Values
{
  [Serializable]
  [NodeInfo(
    DisplayName = "Integer",
    Icon = "RenriLia.MQTT.Icons.Integer.svg",
    Info = "Integer value node.",
    Parents = "RenriLia.MQTT.Subscription, RenriLia.MQTT; RenriLia.MQTT.Folder, RenriLia.MQTT"
  )]
  class Integer : ReceiverBase
  {
    /// <summary>
    /// There is no OnCreate override here, so a new node starts at 0.
    /// </summary>
    private int mValue;

    // *************************************************************************
    //
    public Integer() : base()
    {

    }

    // *************************************************************************
    //
    public Integer(SerializationInfo info, StreamingContext ctxt) :
      base(info, ctxt)
    {

    }

    // *************************************************************************
    //
    [NodeValue(
      DisplayName="Value",
      Description="Current value."
    )]
    public int Value
    {
      get
      {
        return mValue;
      }

      set
      {
        // Without a Host the value is stored and nothing is notified.
        if (Host == null)
        {
          mValue = value;
          return;
        }

        mValue = value;

        Host.PropertyChanged("Value", mValue);
      }
    }

    // *************************************************************************
    //
    public override void OnTextDataReceived(string data)
    {
      try
      {
        if (!Regex.IsEmpty)
        {
          Match match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

          if (match.Success)
          {
            string value = match.Value;

            // The whole match must be an integer: "42" gives 42, while "4.2" throws
            // FormatException and a number beyond the int range throws OverflowException; both are
            // logged and mValue is left untouched.
            mValue = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);

            Host.PropertyChanged("Value", mValue);
          }
        }
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }

    // *************************************************************************
    //
    public override void OnJsonDataReceived(JObject responseObject)
    {
      try
      {
        // A missing or non-convertible token throws before mValue is written.
        mValue = (int)responseObject.SelectToken(JsonTokenName.ToString());

        Host.PropertyChanged("Value", mValue);
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }

    // *************************************************************************
    //
    public override void OnXmlDataReceived(JObject responseObject)
    {
      try
      {
        mValue = (int)responseObject.SelectToken(XmlTokenName.ToString());

        Host.PropertyChanged("Value", mValue);
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }
  }
}
