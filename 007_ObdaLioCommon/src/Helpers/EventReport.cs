using System;
using ObdaLio.Common;
using ObdaLio.Helpers.Common;

namespace ObdaLio.Helpers
{
    /// <summary>An event of an endpoint sent to Alexa at once, such as a doorbell press.</summary>
    public class EventReport : Report
    {
        public const string Path = "api/Alexa/EventReport";

        private readonly AlexaResponse mReport;

        /// <summary>The event nameSpace.name ("Alexa.DoorbellEventSource", "DoorbellPress") with its cause type.</summary>
        public EventReport(Endpoint endpoint, string nameSpace, string name, string cause) : base(endpoint)
        {
            mReport = new AlexaResponse();
            mReport.Event.Header = AlexaResponseHelper.CreateHeader(null, name, nameSpace);
            mReport.Event.Endpoint = new AlexaEndpoint { EndpointId = endpoint.Host.Guid.ToString() };
            mReport.Event.Payload.Cause = new AlexaCause { Type = cause };
            mReport.Event.Payload.Timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.ffZ");
        }

        public override void SendReport(string email = null)
        {
            Post(Path, email, mReport);
        }
    }
}
