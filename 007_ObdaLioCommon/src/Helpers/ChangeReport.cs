using System;
using System.Collections.Generic;
using System.Linq;
using ObdaLio.Common;
using ObdaLio.Helpers.Common;

namespace ObdaLio.Helpers
{
    /// <summary>
    /// Alexa ChangeReport of an endpoint: the properties that changed (taken at construction, the
    /// caller's list is cleared afterwards) and, as context, the endpoint's other properties.
    /// </summary>
    public class ChangeReport : Report
    {
        public const string Path = "api/Alexa/ChangeReport";

        private readonly AlexaResponse mReport;

        public ChangeReport(Endpoint endpoint, List<AlexaProperty> changedProperties) : base(endpoint)
        {
            List<AlexaProperty> changed = changedProperties.ToList();
            mReport = new AlexaResponse();
            mReport.Event.Header = AlexaResponseHelper.CreateHeader(null, "ChangeReport", "Alexa");
            mReport.Event.Endpoint = new AlexaEndpoint { EndpointId = endpoint.Host.Guid.ToString() };
            mReport.Event.Payload.Change = new AlexaChange
            {
                Cause = new AlexaCause { Type = "PHYSICAL_INTERACTION" },
                Properties = changed
            };
            mReport.Context = new AlexaContext
            {
                Properties = endpoint.GetAvailableInterfaces()
                    .SelectMany(x => x.GetProperties())
                    .Where(x => !changed.Any(c => c.Namespace == x.Namespace && c.Name == x.Name && c.Instance == x.Instance))
                    .ToList()
            };
        }

        public override void SendReport(string email = null)
        {
            Post(Path, email, mReport);
        }
    }
}
