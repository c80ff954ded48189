/*
 * Capability record for one endpoint, filled from a capability report; Complete marks that its
 * report has arrived.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.Zwave.Commands.Encapsulation.Settings
{
    [Serializable]
    public class MultiInstanceVelueEndpoint
    {
        public bool Complete;
        public int EndPoint;
        public byte GenericClass;
        public byte SpecificClass;
        public List<byte> Classes;
    }
}
