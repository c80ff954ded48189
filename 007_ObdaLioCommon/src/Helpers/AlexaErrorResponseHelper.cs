using ObdaLio.Common;
using ObdaLio.Common.Enums;

namespace ObdaLio.Helpers
{
    /// <summary>Builds the error answer to a directive.</summary>
    public static class AlexaErrorResponseHelper
    {
        /// <summary>
        /// An Alexa.ErrorResponse for the directive's endpoint with the error type and message; it has
        /// no context, so the endpoint's properties are not added to it.
        /// </summary>
        public static AlexaResponse CreateErrorResponse(AlexaDirective directive, AlexaErrorResponseEnum type, string message)
        {
            var response = new AlexaResponse();
            response.Event.Header = AlexaResponseHelper.CreateHeader(directive, "ErrorResponse", "Alexa");
            response.Event.Endpoint = AlexaResponseHelper.CopyEndpoint(directive?.Endpoint);
            response.Event.Payload = new AlexaPayload { Type = type.ToString(), Message = message };
            return response;
        }
    }
}
