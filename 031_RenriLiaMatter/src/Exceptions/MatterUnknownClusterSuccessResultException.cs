/*
 * Plain exception that derives directly from Exception, offering a message constructor and a
 * parameterless one, adding no fields.
 */
using System;

namespace RenriLia.Matter.Exceptions
{
    public class MatterUnknownClusterSuccessResultException : Exception
    {
        public MatterUnknownClusterSuccessResultException(string message) : base(message)
        {
        }

        public MatterUnknownClusterSuccessResultException()
        {
        }
    }
}
