/*
 * Holds the text of received messages as a string node value. For plain text it stores the first
 * match of the configured pattern as it is. For JSON and XML it stores the token at the configured
 * path, but only when that token casts to a non-null string. Each stored value is reported through
 * Host.PropertyChanged, and exceptions are logged with the earlier value kept.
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
    DisplayName = "String",
    Icon = "RenriLia.MQTT.Icons.String.svg",
    Info = "String value node.",
    Parents = "RenriLia.MQTT.Subscription, RenriLia.MQTT; RenriLia.MQTT.Folder, RenriLia.MQTT"
  )]
  class String : ReceiverBase
  {
    private string mValue;

    // *************************************************************************
    //
    public String() : base()
    {

    }

    // *************************************************************************
    //
    public String(SerializationInfo info, StreamingContext ctxt) :
      base(info, ctxt)
    {

    }

    // *************************************************************************
    //
    protected override void OnCreate()
    {
      base.OnCreate();

      // Starts as an empty string rather than null, so Value is a string before any message has
      // arrived.
      mValue = "";
    }

    // *************************************************************************
    //
    [NodeValue(
      DisplayName="Value",
      Description="Current value."
    )]
    public string Value
    {
      get
      {
        return mValue;
      }

      set
      {
        // Without a Host the value is only stored, and null is accepted here.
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
            // The matched substring is stored verbatim with no trimming; a pattern that matches an
            // empty span stores "".
            mValue = match.Value;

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
        // A missing token or a JSON null casts to null and is skipped, keeping the last value;
        // object or array tokens make the cast throw into the catch. The token is looked up a
        // second time for the assignment.
        if ((string)responseObject.SelectToken(JsonTokenName.ToString()) != null)
        {
          mValue = (string)responseObject.SelectToken(JsonTokenName.ToString());

          Host.PropertyChanged("Value", mValue);
        }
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
        // Same null rule as the JSON handler, using the XML token path.
        if ((string)responseObject.SelectToken(XmlTokenName.ToString()) != null)
        {
          mValue = (string)responseObject.SelectToken(XmlTokenName.ToString());

          Host.PropertyChanged("Value", mValue);
        }
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }
  }
}
