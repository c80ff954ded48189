/*
 * Plain exception deriving directly from Exception, with message and parameterless constructors
 * and no added state.
 */
using System;

namespace RenriLia.Matter.Exceptions
{
    public class MatterUnknownAttributeException : Exception
    {
        public MatterUnknownAttributeException(string message) : base(message)
        {
        }

        public MatterUnknownAttributeException()
        {
        }
    }
}
