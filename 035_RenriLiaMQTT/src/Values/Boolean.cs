/*
 * Turns received messages into a single boolean node value. Plain text is matched against the
 * configured pattern, and the match is compared with two configurable words. JSON and XML payloads
 * both arrive as a JObject and are read by a token path and cast to bool. Each successful parse
 * writes mValue directly and reports it through Host.PropertyChanged. A failed parse is logged and
 * the earlier value is kept. The Value setter is the path for writes from outside, and it only
 * notifies when a Host is present.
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
    DisplayName = "Boolean",
    Icon = "RenriLia.MQTT.Icons.Boolean.svg",
    Info = "Boolean value node.",
    Parents = "RenriLia.MQTT.Subscription, RenriLia.MQTT; RenriLia.MQTT.Folder, RenriLia.MQTT"
  )]
  class Boolean : ReceiverBase
  {
    private bool mValue;

    // *************************************************************************
    //
    public Boolean() : base()
    {

    }

    // *************************************************************************
    //
    public Boolean(SerializationInfo info, StreamingContext ctxt) :
      base(info, ctxt)
    {

    }

    // *************************************************************************
    //
    protected override void OnCreate()
    {
      base.OnCreate();

      // Defaults for the words that OnTextDataReceived compares with the start of the matched
      // text, so a match such as "true" or "trueish" reads as true.
      TrueText = "true";
      FalseText = "false";
    }

    // *************************************************************************
    //
    [NodeSetting(
      DisplayName = "True Text",
      Description = "Textual representation of true value.",
      FilterPropertyName = "ParserType",
      FilterPropertyValue = ParserTypeEnum.Text,
      Category = "\t\tSettings"
    )]
    public string TrueText { get; set; }

    // *************************************************************************
    //
    [NodeSetting(
      DisplayName = "False Text",
      Description = "Textual representation of false value.",
      FilterPropertyName = "ParserType",
      FilterPropertyValue = ParserTypeEnum.Text,
      Category = "\t\tSettings"
    )]
    public string FalseText { get; set; }

    // *************************************************************************
    //
    [NodeValue(
      DisplayName = "Value",
      Description = "Current value."
    )]
    public bool Value
    {
      get
      {
        return mValue;
      }

      set
      {
        // Without a Host there is nothing to notify, so the value is only stored.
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
        // With an empty pattern, text payloads are ignored and the current value is left as it is.
        if (!Regex.IsEmpty)
        {
          // Only the first match in the payload is used, and a null payload throws into the catch
          // below.
          Match match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

          if (match.Success)
          {
            string value = match.Value;

            // FalseText is checked first, so when a match starts with both words it reads as
            // false; StartsWith here is case-sensitive, so "True" does not match "true".
            if (value.StartsWith(FalseText))
            {
              mValue = false;
            }
            else if (value.StartsWith(TrueText))
            {
              mValue = true;
            }
            else
            {
              // Text that starts with neither word changes nothing and sends no notification.
              return;
            }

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
        // The cast runs before the assignment, so a missing token or one that can't become a bool
        // throws, leaves mValue unchanged and is logged.
        mValue = (bool) responseObject.SelectToken(JsonTokenName.ToString());

        // Reached only after a successful cast, so every notification carries a freshly parsed
        // value.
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
        mValue = (bool) responseObject.SelectToken(XmlTokenName.ToString());

        Host.PropertyChanged("Value", mValue);
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }
  }
}
