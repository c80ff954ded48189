using RenriLia.Matter.Models.Enums.DiagnosticLogs;

namespace RenriLia.Matter.Models.Commands.DiagnosticLogs.Request
{
    /// <summary>
    /// Represents a request to retrieve diagnostic logs, in the "intent" format and a desired transfer protocol.
    /// </summary>
    public class RetrieveLogsRequestCommand
    {
        /// <summary>
        /// Stores the intent, protocol and file designator as given, with no null check on the
        /// designator. The protocol is only what the caller asks for.
        /// </summary>
        public RetrieveLogsRequestCommand(IntentEnum intent, TransferProtocolEnum requestedProtocol, string transferFileDesignator)
        {
            Intent = intent;
            RequestedProtocol = requestedProtocol;
            // The designator string is kept unchanged; an empty string is not rejected.
            TransferFileDesignator = transferFileDesignator;
        }

        /// <summary>
        /// Indicates the intent Enumeration for the log retrieval
        /// </summary>
        public IntentEnum Intent { get; set; }

        /// <summary>
        /// Indicates the transfer protocol for the log retrieval
        /// </summary>
        public TransferProtocolEnum RequestedProtocol { get; set; }

        /// <summary>
        /// Indicates the file or file-directory to retrieve.
        /// </summary>
        public string TransferFileDesignator { get; set; }
    }
}
