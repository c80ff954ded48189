/*
 * Entry node for smart-home requests. ProcessRequest looks up the node named by request.GroupName
 * through Host.GetNode and hands the request to it if it is a Devices node, returning that node's
 * response. A missing node, or one of another type, yields null.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using SollaRex.Common;
using SollaRex.Common.Data;
using Newtonsoft.Json.Linq;

namespace SollaRex
{
    [NodeInfo(
		DisplayName = "Google Smart Home",
		Icon = "GoogleSmartHome.svg",
		Info = "Google Smart Home service node.",
		SystemNode = true)]
	[Serializable]
	public class GoogleSmartHome : NodeBase
	{
		public GoogleSmartHome()
		{
		}

		public GoogleSmartHome(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}


		/// <summary>
		/// Process request from users.
		/// </summary>
		/// <param name="request">User request.</param>
		/// <returns>Returns object respnse.</returns>
		public object ProcessRequest(Request request)
		{
			var group = Host.GetNode(request.GroupName, true)?.NodeObject as Devices;
			if (group == null)
				return null;

			return group.ProcessRequest(request);
		}
	}
}
