using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using ObdaLio.Common.Discovery;

namespace ObdaLio
{
    /// <summary>
    /// A group of Alexa endpoints under the Alexa node. A user is given access to one group
    /// (User.AccessAlexa); a Discover request for the group lists every endpoint below it, in its
    /// folders too.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Endpoints",
        Icon = "Alexa.svg",
        Info = "Group of Alexa endpoints.",
        Parents = "ObdaLio.Alexa, ObdaLio")]
    public class Endpoints : NodeBase
    {
        public Endpoints()
        {
        }

        public Endpoints(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>The Discover answer: one entry per endpoint of the group, in tree order.</summary>
        public DiscoverResponse GetEndpoints()
        {
            var response = new DiscoverResponse();
            response.Event.Payload.Endpoints = Host.GetDescendantsNodeObjectsOfType<Endpoint>()
                .Select(x => x.GetDiscoveryEndpoint())
                .ToList();
            return response;
        }
    }
}
