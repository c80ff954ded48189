/*
 * Declares enums shared by the common MQTT code: the protocol version, the message quality of
 * service with display descriptions, and the kind of payload parser.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Dynamic;
using BOSCommon.Data.Converters;
using BOSCommon.Resources;
using BOSCommon.Streams;
using MQTTnet.Protocol;

#pragma warning disable CA1050 // Declare types in namespaces

namespace RenriLia.MQTT.Common
{
    public enum MQTTVersionEnum
    {
        /// <summary>
        /// Values 3, 4 and 5 match the MQTT protocol level numbers for 3.1, 3.1.1 and 5.0; 0 lies
        /// outside them.
        /// </summary>
        Unknown = 0,
        V310 = 3,
        V311 = 4,
        V500 = 5
    }

    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum QualityOfServiceEnum
    {
        [Description("At Most Once")]
        AtMostOnce = 0,
        [Description("At Least Once")]
        AtLeastOnce = 1,
        [Description("Exactly Once")]
        ExactlyOnce = 2
    }

    public enum ParserTypeEnum
    {
        Json,
        Xml,
        Text,
        Converted
    }
}
