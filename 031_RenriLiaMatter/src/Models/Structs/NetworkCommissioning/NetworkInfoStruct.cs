/*
 * Holds one network entry, a network ID string and a connected flag, as read-only node settings.
 * The JObject constructor passes its data to the base ParseAttributes. SetAttribute maps numeric
 * attribute IDs onto the two properties, and each setter raises change notifications. NetworkID
 * also serves as the Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.NetworkCommissioning;

[Serializable]
public class NetworkInfoStruct : StructBase
{
    #region Constructors

    public NetworkInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public NetworkInfoStruct()
    {
    }

    #region Serialization

    // This method is called by the serializer to deserialize the object
    public NetworkInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion

    #endregion

    private string _networkID = string.Empty;
    private bool _connected;

    /// <summary>
    /// Emulates actual struct summary
    /// </summary>
    protected override string Summary => NetworkID;

    [NodeSetting(DisplayName = "Network ID", ReadOnly = true)]
    public string NetworkID
    {
        get => _networkID;
        // NetworkID is the Summary, so its setter notifies Summary as well as itself; the
        // Connected setter does not.
        set { _networkID = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(NetworkID)); }
    }

    [NodeSetting(DisplayName = "Connected", ReadOnly = true)]
    public bool Connected
    {
        get => _connected;
        set { _connected = value; OnPropertyChanged(nameof(Connected)); }
    }

    /// <summary>
    /// The members have implicit values: NetworkID is 0 and Connected is 1.
    /// </summary>
    private enum AttributeId : uint
    {
        NetworkID,
        Connected

    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        var attribute = (AttributeId)attributeId;

        switch (attribute)
        {
            case AttributeId.NetworkID:
                // A null value becomes an empty string, so NetworkID stays non-null; a value that
                // is not a string makes the cast throw.
                NetworkID = (string?)value ?? string.Empty;
                break;
            case AttributeId.Connected:
                // Convert.ToBoolean turns null into false.
                Connected = Convert.ToBoolean(value);
                break;
        }
    }
}
