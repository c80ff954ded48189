/*
 * Holds the Descriptor cluster of one endpoint: device types, server and client cluster lists,
 * parts list, semantic tags and endpoint unique ID. Each value is a read-only setting rebuilt from
 * JSON reports in SetAttributeCore, and every setter raises a property change. Lists of structs
 * are built from JSON objects, cluster lists map numbers to ClusterId, and the parts list holds
 * 16-bit endpoint numbers. The cluster itself is marked hidden, and its feature string is derived
 * from FeatureMap.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Descriptor;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.SystemModel;

[Serializable]
public class DescriptorCluster : ClusterBase
{
  /// <summary>
  /// Public, unlike the attribute enums of the other clusters. SetAttributeCore casts the raw ID to
  /// it, and unlisted numbers throw.
  /// </summary>
  public enum AttributeId
  {
    DeviceTypeList = 0x00,
    ServerList = 0x01,
    ClientList = 0x02,
    PartsList = 0x03,
    TagList = 0x04,
    EndpointUniqueId = 0x05,
  }

  [Flags]
  private enum Features
  {
    [Description("Tag List")]
    TAGLIST = 0x01,
  }

  /// <summary>
  /// Marks this cluster as hidden for whatever consumer reads IsHidden.
  /// </summary>
  public override bool IsHidden => true;

  private List<DeviceTypeStruct> _deviceTypeList = [];
  private List<ClusterId> _serverList = [];
  private List<ClusterId> _clientList = [];
  private List<ushort> _partsList = [];
  private List<SemanticTagStruct> _tagList = [];
  private String _endpointUniqueId = String.Empty;

  public DescriptorCluster(List<AttributeValueObject> attributeValueObjects)
    : base(ClusterId.Descriptor, "Descriptor", attributeValueObjects)
  { }

  public DescriptorCluster()
  { }

  #region Attributes

  [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
  public override ushort BOSSupportedClusterRevision => 0x03;

  [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
  public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

  [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
  public override ClusterType ClusterType => ClusterType.Utility;

  [NodeSetting(DisplayName = "Device Type List", ReadOnly = true)]
  public List<DeviceTypeStruct> DeviceTypeList
  {
    get => _deviceTypeList;
    set
    {
      _deviceTypeList = value;
      OnPropertyChanged(nameof(DeviceTypeList));
    }
  }

  [NodeSetting(DisplayName = "Server List", ReadOnly = true)]
  public List<ClusterId> ServerList
  {
    get => _serverList;
    set
    {
      _serverList = value;
      OnPropertyChanged(nameof(ServerList));
    }
  }

  [NodeSetting(DisplayName = "Client List", ReadOnly = true)]
  public List<ClusterId> ClientList
  {
    get => _clientList;
    set
    {
      _clientList = value;
      OnPropertyChanged(nameof(ClientList));
    }
  }

  [NodeSetting(DisplayName = "Parts List", ReadOnly = true)]
  public List<ushort> PartsList
  {
    get => _partsList;
    set
    {
      _partsList = value;
      OnPropertyChanged(nameof(PartsList));
    }
  }

  [NodeSetting(DisplayName = "Tag List", ReadOnly = true)]
  public List<SemanticTagStruct> TagList
  {
    get => _tagList;
    set
    {
      _tagList = value;
      OnPropertyChanged(nameof(TagList));
    }
  }

  [NodeSetting(DisplayName = "Endpoint Unique Id", Description = "Manufacturer specific identifier of the functionality exposed on this endpoint, unique within the device.", ReadOnly = true)]
  public String EndpointUniqueId
  {
    get => _endpointUniqueId;
    set
    {
      _endpointUniqueId = value;
      OnPropertyChanged(nameof(EndpointUniqueId));
    }
  }

  /// <summary>
  /// A plain cast of FeatureMap. Only the tag list bit has a description in FeaturesString.
  /// </summary>
  private Features SupportedFeatures => (Features)FeatureMap;

  #endregion

  protected override void SetAttributeCore(UInt32 attributeId, Object? value)
  {
    AttributeId attribute = (AttributeId)attributeId;
    switch (attribute)
    {
      case AttributeId.DeviceTypeList:
        // Starting from a new list means a report replaces every earlier entry. The change
        // notification fires before the items are added.
        DeviceTypeList = [];
        // A null value leaves the list empty, and an element that is not a JSON object makes the
        // cast throw.
        foreach (JToken element in (JArray?)value ?? [])
        {
          DeviceTypeStruct item = new((JObject)element);
          DeviceTypeList.Add(item);
        }
        break;
      case AttributeId.ServerList:
        ServerList = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          // Any number is stored as a ClusterId, even one with no named member, because enum casts
          // do not check the value.
          ClusterId item = (ClusterId)((JValue)element).Value<uint>();
          ServerList.Add(item);
        }
        break;
      case AttributeId.ClientList:
        ClientList = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          ClusterId item = (ClusterId)((JValue)element).Value<uint>();
          ClientList.Add(item);
        }
        break;
      case AttributeId.PartsList:
        PartsList = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          // Each part is kept as a 16-bit endpoint number read from the JSON value.
          ushort item = ((JValue)element).Value<ushort>();
          PartsList.Add(item);
        }
        break;
      case AttributeId.TagList:
        TagList = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          SemanticTagStruct item = new((JObject)element);
          TagList.Add(item);
        }
        break;
      case AttributeId.EndpointUniqueId:
        // A null value becomes an empty string, so EndpointUniqueId is never null.
        EndpointUniqueId = (String?)value ?? String.Empty;
        break;
      default:
        // Attribute IDs not handled above are reported as an exception rather than ignored.
        throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }
  }
}
