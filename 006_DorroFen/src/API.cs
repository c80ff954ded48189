/*
 * Defines a system node whose initialization fills its host with RPC, Alexa, Google Smart Home and
 * HomeKit child nodes, choosing which to add by how many children already exist.
 */
using ObdaLio;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "API", Icon = "Network.svg", Info = "General system settings.", UnsortedNode = true, SystemNode = true)]
    public class API : NodeBase
    {
        public API() : base()
        {
        }

        /// <summary>
        /// Deserialization constructor that hands the stored data to the base class.
        /// </summary>
        public API(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            if (Host.GetChildrenCount() == 0)
            {
                Host.AddSubnode("RPC", new RPC());
                Host.AddSubnode("Alexa", new Alexa());
                Host.AddSubnode("Google Smart Home", new SollaRex.GoogleSmartHome());
                Host.AddSubnode("HomeKit", new ZalraNor.HomeKit());
            }
            // These checks read the updated count in turn: if each AddSubnode adds one child, a
            // host with one child gains Google Smart Home, then RPC, then HomeKit, ending at four.
            if (Host.GetChildrenCount() == 1)
            {
                Host.AddSubnode("Google Smart Home", new SollaRex.GoogleSmartHome());
            }
            if (Host.GetChildrenCount() == 2)
            {
                Host.AddSubnode("RPC", new RPC());
            }
            if (Host.GetChildrenCount() == 3)
            {
                Host.AddSubnode("HomeKit", new ZalraNor.HomeKit());
            }
        }
    }
}
