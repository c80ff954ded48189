/*
 * Plain exception that derives directly from Exception, offering a message constructor and a
 * parameterless one, adding no fields.
 */
using System;

namespace RenriLia.Matter.Exceptions
{
    public class MatterUnknownClusterErrorResultException : Exception
    {
        public MatterUnknownClusterErrorResultException(string message) : base(message)
        {
        }

        public MatterUnknownClusterErrorResultException()
        {
        }
    }
}
