/*
 * Plain exception deriving directly from Exception, with message and parameterless constructors
 * and no added state.
 */
using System;

namespace RenriLia.Matter.Exceptions
{
    public class MatterUnknownEventException : Exception
    {
        public MatterUnknownEventException(string message) : base(message)
        {
        }

        public MatterUnknownEventException()
        {
        }
     }
}
