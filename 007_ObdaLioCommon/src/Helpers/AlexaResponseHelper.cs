using System;
using System.Collections.Generic;
using ObdaLio.Common;

namespace ObdaLio.Helpers
{
    /// <summary>Builds the answer to a directive.</summary>
    public static class AlexaResponseHelper
    {
        /// <summary>
        /// A response event (name and namespace as given, e.g. "Response"/"Alexa") for the
        /// directive's endpoint, with its correlation token and an empty context the caller fills
        /// with the endpoint's properties.
        /// </summary>
        public static AlexaResponse CreateAlexaResponse(AlexaDirective directive, string name, string nameSpace)
        {
            var response = new AlexaResponse();
            response.Event.Header = CreateHeader(directive, name, nameSpace);
            response.Event.Endpoint = CopyEndpoint(directive?.Endpoint);
            response.Context = new AlexaContext();
            return response;
        }

        /// <summary>A version 3 event header with a new message id, answering the directive's correlation token.</summary>
        internal static AlexaHeader CreateHeader(AlexaDirective directive, string name, string nameSpace)
        {
            return new AlexaHeader
            {
                Namespace = nameSpace,
                Name = name,
                PayloadVersion = "3",
                MessageId = Guid.NewGuid().ToString(),
                CorrelationToken = directive?.Header?.CorrelationToken
            };
        }

        /// <summary>The endpoint an event is about: id, scope and cookie of the directive's endpoint.</summary>
        internal static AlexaEndpoint CopyEndpoint(AlexaEndpoint endpoint)
        {
            if (endpoint == null)
            {
                return null;
            }
            return new AlexaEndpoint
            {
                EndpointId = endpoint.EndpointId,
                Scope = endpoint.Scope,
                Cookie = endpoint.Cookie == null ? null : new Dictionary<string, string>(endpoint.Cookie)
            };
        }
    }
}
