namespace RenriLia.Matter.Models.Enums.DiagnosticLogs
{
    /// <summary>
    /// The intent decides the shape of the requested log. CrashLogs differs from the other two in
    /// being stored on-network rather than off-network.
    /// </summary>
    public enum IntentEnum : byte
    {
        /// <summary>
        /// Off-network Logs. Optimize log size for human readability and fault isolation.
        /// </summary>
        EndUserSupport = 0x00,
        /// <summary>
        /// Off-network Logs. Optimize for network diagnostics, fail-safe design, and
        /// transmission efficiency. Typically, the fail-safe and transmission efficiency
        /// priority is for the most recent network.
        /// </summary>
        NetworkDiag = 0x01,
        /// <summary>
        /// On-network. Crash Logs which should be protected, no action when it is overflowed,
        /// independent buffer for each log type
        /// </summary>
        CrashLogs = 0x02,
    }
}
