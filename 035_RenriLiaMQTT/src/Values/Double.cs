/*
 * Turns received messages into a double node value. For plain text, the configured pattern picks
 * out the number, the chosen decimal mark is rewritten to a point, and the result is parsed with
 * invariant culture. JSON and XML payloads arrive as a JObject and are cast from the token at
 * their configured path. A successful parse stores mValue and notifies the Host, and a failure is
 * logged with the old value kept. DecimalMark must be set before text is parsed, because its
 * setter fills the string that the replace step uses.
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
    DisplayName = "Double",
    Icon = "RenriLia.MQTT.Icons.Double.svg",
    Info = "Double value node.",
    Parents = "RenriLia.MQTT.Subscription, RenriLia.MQTT; RenriLia.MQTT.Folder, RenriLia.MQTT"
  )]
  class Double : ReceiverBase
  {
    private double mValue;
    private DecimalMarkEnum mDecimalMark;
    /// <summary>
    /// One-character form of DecimalMark used by Replace in OnTextDataReceived; only the
    /// DecimalMark setter assigns it.
    /// </summary>
    private string mDecimalMarkUsed;

    // *************************************************************************
    //
    public enum DecimalMarkEnum
    {
        /// <summary>
        /// Each member's underlying value is the character code of its own mark, but parsing reads
        /// mDecimalMarkUsed, not these numbers.
        /// </summary>
        DecimalPoint = '.',
        DecimalComma = ','
    }

    // *************************************************************************
    //
    public Double() : base()
    {

    }

    // *************************************************************************
    //
    public Double(SerializationInfo info, StreamingContext ctxt) :
      base(info, ctxt)
    {

    }

    // *************************************************************************
    //
    protected override void OnCreate()
    {
      base.OnCreate();

      // Assigns through the property rather than the field so that mDecimalMarkUsed is filled too.
      DecimalMark = DecimalMarkEnum.DecimalPoint;
    }

    // *************************************************************************
    //
    [NodeSetting(
      DisplayName = "Decimal Mark",
      Description = "Choose between decimal comma or decimal point.",
      Category = "\t\tSettings",
      FilterPropertyName = "ParserType",
      FilterPropertyValue = ParserTypeEnum.Text
    )]
    public DecimalMarkEnum DecimalMark
    {
      get
      {
        return mDecimalMark;
      }
      set
      {
        mDecimalMark = value;

        // Any other value cast to the enum leaves mDecimalMarkUsed as it was.
        if (mDecimalMark == DecimalMarkEnum.DecimalComma)
        {
          mDecimalMarkUsed = "," + string.Empty;
        }
        else if (mDecimalMark == DecimalMarkEnum.DecimalPoint)
        {
          mDecimalMarkUsed = "." + string.Empty;
        }
      }
    }

    // *************************************************************************
    //
    [NodeValue(
      DisplayName = "Value",
      Description = "Current value."
    )]
    public double Value
    {
      get
      {
        return mValue;
      }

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

    // *************************************************************************
    //
    public override void OnTextDataReceived(string data)
    {
      try
      {
        // With an empty pattern, text payloads are skipped entirely.
        if (!Regex.IsEmpty)
        {
          Match match = System.Text.RegularExpressions.Regex.Match(data, Regex.ToString());

          if (match.Success)
          {
            // Rewrites the mark to a point for the invariant conversion: with DecimalComma a match
            // of "21,5" becomes "21.5", and with DecimalPoint the replace changes nothing.
            data = match.Value.Replace(mDecimalMarkUsed, "." + string.Empty);

            // Text that is not a number throws FormatException, which the catch logs while the
            // previous mValue is kept.
            mValue = Convert.ToDouble(data, System.Globalization.CultureInfo.InvariantCulture);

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
        // A missing token or one that can't be converted to double throws before assignment, so
        // the last value stays in place.
        mValue = (double)responseObject.SelectToken(JsonTokenName.ToString());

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
        // Same rule as the JSON handler, with the path taken from XmlTokenName.
        mValue = (double)responseObject.SelectToken(XmlTokenName.ToString());

        Host.PropertyChanged("Value", mValue);
      }
      catch (Exception ex)
      {
        WriteDebug(DebugLogSourceType.Exception, "Error parsing received data.", ex.Message);
      }
    }
  }
}
