/*
 * Plain exception that derives directly from Exception, offering a message constructor and a
 * parameterless one, with no data.
 */
using System;

namespace RenriLia.Matter.Exceptions
{
    public class MatterUnknownClusterEventException : Exception
    {
        public MatterUnknownClusterEventException(string message) : base(message)
        {
        }

        public MatterUnknownClusterEventException()
        {
        }
    }
}
