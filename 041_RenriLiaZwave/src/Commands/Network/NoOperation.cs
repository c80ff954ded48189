/*
 * A command class with ID 0 that ignores every incoming status report; Check binds it to a node
 * and sends that node an empty Set packet.
 */
using System;
using RenriLia.Zwave.Common;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Network
{
    [Serializable]
    public class NoOperation : CommandClass
    {
        public override byte CommandClassId
        {
            get
            {
                return 0;
            }
        }

        public NoOperation()
        {
        }

        public NoOperation(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public override void OnStatusReceived(byte[] data)
        {
        }

        public void Check(Node node)
        {
            // Node must be assigned first because SetCommand builds the packet and sends it
            // through Node.
            Node = node;
            SetCommand();
        }
    }
}
