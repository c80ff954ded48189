/*
 * A concrete short-address lamp with only DaliLamp's on, off and query functions; discovery
 * creates one of these for each address that answers the device-type query with a nonzero value.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;

namespace RenriLia.Dali.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "On/Off Lamp", Icon = "Dali.svg", Parents = "RenriLia.Dali.Dali, RenriLia.Dali")]
    public class OnOffLamp : Common.DaliLamp
    {
        public OnOffLamp()
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public OnOffLamp(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
    }
}
