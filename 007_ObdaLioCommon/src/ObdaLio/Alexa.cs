/*
 * Routes incoming Alexa directives. Discovery requests return the endpoint list of the named
 * appliance-group node, with the license access ID added as a cookie on each endpoint. Every other
 * directive goes to the Endpoint node whose Guid matches the directive's endpoint ID. Any
 * exception is written to the console and produces null.
 */
using System.Linq;
using System.Runtime.Serialization;
using ObdaLio.Common;
using ObdaLio.Common.Discovery;
using ObdaLio.Common.Enums;
using ObdaLio.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCloud.Data;
using DiscoveryResponse = ObdaLio.Common.Discovery.DiscoverResponse;

namespace ObdaLio;

[Serializable]
[NodeInfo(DisplayName = "Alexa", SystemNode = true, Info = "Alexa service node.", Icon = "Alexa.svg")]
public class Alexa : NodeBase
{
    public Alexa() {}
    
    public Alexa(SerializationInfo info, StreamingContext ctxt): base(info, ctxt) {}

    public object AlexaRequest(AlexaRequest request)
    {
        try
        {
            if(request.Directive.Header.Namespace == "Alexa.Discovery" && request.Directive.Header.Name == "Discover")
                return GetAlexaEndpoints(request.Directive.Header.ApplianceGroup);
            else
                return HandleRequest(request);
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine(e);
        }
        // Reached only after a caught exception.
        return null;
    }

    private DiscoveryResponse GetAlexaEndpoints(string applianceGroup)
    {
        DiscoveryResponse endpoints = (Host.GetNode(applianceGroup, true)?.NodeObject as Endpoints)?.GetEndpoints();
        var license = (License2)Host.MainNode.CallFunction("GetLicense", null);
        endpoints.Event.Payload.Endpoints.ToList().ForEach(x => x.Cookie.Add("AccessId", license.AccessID));
        return endpoints;
    }

    private AlexaResponse HandleRequest(AlexaRequest alexaRequest)
    {
        var endpointId = alexaRequest.Directive.Endpoint.EndpointId;
        // SingleOrDefault throws when two descendants share the Guid; that also ends in null.
        var endpoint = Host.GetDescendantsOfType("ObdaLio.Endpoint, ObdaLio").SingleOrDefault(x => x.Guid.ToString() == endpointId);
        if(endpoint == null) return AlexaErrorResponseHelper.CreateErrorResponse(alexaRequest.Directive, AlexaErrorResponseEnum.NO_SUCH_ENDPOINT, "Endpoint does not exist.");
        
        return ((Endpoint)endpoint.NodeObject).HandleRequest(alexaRequest);
    }
}
