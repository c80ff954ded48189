/*
 * Exception carrying a message and the underlying error, for failed command-argument reads.
 */
using System;

namespace BOSCommon.Drivers.Matter
{
    public class CommandMessageArgumentReadException : Exception
    {
        public CommandMessageArgumentReadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
