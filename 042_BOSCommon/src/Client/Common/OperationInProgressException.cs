using System;

namespace BOSCommon.Client.Common
{
    /// <summary>The server refused the call: it is still busy with another backup, export or restore.</summary>
    public class OperationInProgressException : Exception
    {
        public OperationInProgressException(string message) : base(message)
        {
        }
    }
}
