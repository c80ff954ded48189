/*
 * Mirrors the Binding cluster of one endpoint and lets the node UI view and edit its targets.
 * GetBindingInfos resolves each stored target against the server's known nodes and endpoints to
 * build a readable description. SyncBindingInfos first tries to ensure an ACL entry for every
 * target, logging failures without stopping. It then writes the whole supplied list to the binding
 * attribute. Bind leaves both ACL setup and binding to one server call, and SetAttributeCore
 * rebuilds the local Binding list from incoming reports.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Binding;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.Matter.Clusters.Utility.SystemModel;

[Serializable]
public class BindingCluster : ClusterBase
{
    /// <summary>
    /// Numeric form of this cluster's ID, exposed as a constant for code that compares raw IDs.
    /// </summary>
    public const uint CLUSTER_ID_UINT = (uint)ClusterId.Binding;

  private enum AttributeId
  {
    /// <summary>
    /// Used both to dispatch incoming reports and to build the attribute path in SyncBindingInfos.
    /// </summary>
    Binding = 0x0000
  }

  private List<TargetStruct> _binding = [];

  public BindingCluster(List<AttributeValueObject> attributeValueObjects)
     : base(ClusterId.Binding, "Binding", attributeValueObjects)
  { }

  public BindingCluster()
  { }

  #region Attributes

  [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
  public override ushort BOSSupportedClusterRevision => 0x01;

  [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
  public override ClusterType ClusterType => ClusterType.Utility;

  /// <summary>
  /// The value is a fixed label; what this setting contributes is the attached ConfigControl.
  /// </summary>
  [NodeSetting(DisplayName = "Bindings", Description = "List of node bindings", ConfigControl = "Devices.Matter.BindingPanel")]
  public string Bindings => "Bindings";

  [NodeValue(Hidden = true)]
  public List<TargetStruct> Binding
  {
    get => _binding;
    set
    {
      _binding = value;
      OnPropertyChanged(nameof(Binding));
    }
  }

  #endregion

  [NodeFunction(Hidden = true)]
  public List<BindingInfo> GetBindingInfos()
  {
    List<BindingInfo> bindingInfos = [];
    foreach (TargetStruct targetStruct in Binding)
    {
      // A target whose node the server does not know yields null here. SingleOrDefault throws if
      // two endpoints of the node share the target ID.
      MatterNode? node = MatterServer.MatterNodes.FirstOrDefault(node => node.Id == targetStruct.Node);
      MatterEndpoint? endpoint = node?.Endpoints.SingleOrDefault(endpoint => endpoint.Id == targetStruct.Endpoint);

      // Missing names fall back to translated placeholders, giving for example "Unknown node name
      // / Unknown endpoint name" for an unknown node.
      string nodeDescription = $"{node?.Host.Name ?? Translate("Unknown node name")} / {endpoint?.Host.Name ?? Translate("Unknown endpoint name")}";
      BindingInfo bindingInfo = new(targetStruct.Node, targetStruct.Endpoint)
      {
        NodeDescription = nodeDescription
      };
      bindingInfos.Add(bindingInfo);
    }

    return bindingInfos;
  }

  [NodeFunction(Hidden = true)]
  public void SyncBindingInfos(List<BindingInfo> bindingInfos)
  {
    foreach (BindingInfo bindingInfo in bindingInfos)
    {
      // Each target's ACL attempt is isolated, so one failure is logged as a warning and the loop
      // goes on to the write below.
      try
      {
        MatterServer.EnsureAclEntry(MatterNode.Id, MatterEndpoint.Id, bindingInfo.NodeId, bindingInfo.EndpointId);
      }
      catch (Exception ex)
      {
        MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to ensure ACL entry for binding (BindingNode: {MatterNode.Id}, TargetNode: {bindingInfo.NodeId})", ex);
      }
    }

    // The path is endpoint/cluster/attribute, so endpoint 1 gives "1/" followed by the Binding
    // cluster number and "/0".
    string attributePath = $"{MatterEndpoint.Id}/{(uint)ClusterId.Binding}/{(uint)AttributeId.Binding}";
    // The local Binding list is not touched here; it changes only when SetAttributeCore receives
    // the attribute.
    MatterServer.WriteAttribute(MatterNode.Id, attributePath, bindingInfos);
  }

  [NodeFunction(DisplayName = "Bind", Hidden = true)]
  public void Bind(ulong targetNodeId, ushort targetEndpointId)
  {
    MatterServer.SetAclAndBind(MatterNode.Id, MatterEndpoint.Id, targetNodeId, targetEndpointId);
  }

  protected override void SetAttributeCore(UInt32 attributeId, Object? value)
  {
    // The raw ID is compared against cast enum values, and any other number throws in the default
    // branch.
    switch (attributeId)
    {
      case (uint)AttributeId.Binding:
        Binding = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          TargetStruct item = new((JObject)element);
          Binding.Add(item);
        }
        break;
      default:
        throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }
  }
}
