/*
 * Abstract device-node base holding a Z-Wave driver reference, with an empty overridable
 * RegisterZwaveNode hook for receiving a Zwave object.
 */
using BOSCommon.Node.Common;
using RenriLia.Zwave.Driver.Common;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Common
{
	public abstract class ZwaveNode : NodeBaseDeviceDemo
	{
        public IZwaveDriver ZwaveDriver;

		public ZwaveNode()
		{
		}

		public ZwaveNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

        public virtual void RegisterZwaveNode(Zwave zwaveNode)
        {
        }
	}
}
