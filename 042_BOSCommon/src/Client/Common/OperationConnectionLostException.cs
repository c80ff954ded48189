using System;

namespace BOSCommon.Client.Common
{
    /// <summary>The connection to the server broke while it was still working on the call (a backup); its outcome is unknown.</summary>
    public class OperationConnectionLostException : Exception
    {
        public OperationConnectionLostException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
