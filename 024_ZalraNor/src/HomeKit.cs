/*
 * Declares a serializable system node with no behaviour of its own beyond its default and
 * deserialization constructors.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace ZalraNor;

[NodeInfo(DisplayName = "HomeKit", Icon = "HomeKit.svg", Info = "HomeKit service node.", SystemNode = true)]
[Serializable]
public class HomeKit : NodeBase
{
    public HomeKit()
    {
    }

    public HomeKit(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }
}
