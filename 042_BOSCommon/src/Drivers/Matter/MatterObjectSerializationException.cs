/*
 * Exception carrying a message and the underlying error, for failed object serialization.
 */
using System;

namespace BOSCommon.Drivers.Matter
{
    public class MatterObjectSerializationException : Exception
    {
        public MatterObjectSerializationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
