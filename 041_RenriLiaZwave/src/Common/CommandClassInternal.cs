using System;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Zwave.Driver;
using BOSCommon.Node.Attributes;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Common
{
    /// <summary>
    /// Adds no members; exists as a separate base type for internal command classes.
    /// </summary>
    [Serializable]
	public abstract class CommandClassInternal : CommandClass
	{
		protected CommandClassInternal()
		{
		}

		protected CommandClassInternal(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>Attaches the class, which lives in its node's settings, to the node's host.</summary>
		public void InitHost(NodeHost host, HostObject parent)
		{
			Init(host, parent);
		}
	}
}
