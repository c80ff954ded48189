/*
 * Header names shared across interfaces for state queries, state reports, plain and error
 * responses, and change reports.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaGeneralConstants
    {
        public const string ReportState = "ReportState";
        public const string StateReport = "StateReport";
        public const string Response = "Response";
        public const string ErrorResponse = "ErrorResponse";
        public const string ChangeReport = "ChangeReport";
    }
}
