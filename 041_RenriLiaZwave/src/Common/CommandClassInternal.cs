using System;
using BOSCommon.Legacy;
using BOSCommon.Node.Animation;
using BOSCommon.Node.Common;
using BOSCommon.Node.Controls;
using BOSCommon.Node.Object;
using BOSCommon.XmlData;
using RenriLia.Zwave.Driver;
using BOSCommon.Enums;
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
	}
}
