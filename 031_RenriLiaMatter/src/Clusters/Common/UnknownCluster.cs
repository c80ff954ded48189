using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Common;

/// <summary>
/// Cluster implementation for clusters not recognized by the BOS driver.
/// <para>
/// Represents any Matter cluster whose cluster ID has no dedicated implementation
/// in this driver; the device's own cluster ID is kept in <see cref="ActualClusterId"/>.
/// </para>
/// </summary>
[Serializable]
public class UnknownCluster : ClusterBase
{
    /// <summary>
    /// Every unknown cluster shares cluster ID 10000, so Id alone cannot tell two unknown clusters
    /// apart; actualClusterId is the distinguishing value.
    /// </summary>
    public UnknownCluster(List<AttributeValueObject> attributeValueObjects, uint actualClusterId)
        : base((ClusterId)10000, "Unknown Cluster", attributeValueObjects)
    {
        // Set after the base constructor so the raw ID survives even though the base only knows
        // the shared unknown ID.
        ActualClusterId = actualClusterId;
    }

    /// <summary>
    /// Leaves ActualClusterId at 0 until it is assigned through the property setter.
    /// </summary>
    public UnknownCluster() { }

    // ── Identity ──────────────────────────────────────────────────────

    /// <inheritdoc />
    public override bool IsHidden => true;

    /// <inheritdoc />
    public override ushort BOSSupportedClusterRevision => 0x0000;

    /// <inheritdoc />
    public override ClusterType ClusterType => ClusterType.Unknown;

    // ── Unknown cluster field ────────────────────────────────────────

    private uint _actualClusterId;

    /// <summary>
    /// The actual Matter cluster ID reported by the device for clusters not
    /// recognised by the driver. Preserved independently of the base
    /// <see cref="ClusterBase.Id"/>, which always reports the unknown cluster ID.
    /// </summary>
    [NodeSetting(DisplayName = "Unknown Cluster Id", ReadOnly = true)]
    public uint ActualClusterId
    {
        // Reads 0 when nothing has assigned it, which the snapshot then copies as a non-null
        // ActualClusterId.
        get => _actualClusterId;
        set
        {
            _actualClusterId = value;
            // Raised on every assignment, even when the value is unchanged.
            OnPropertyChanged(nameof(ActualClusterId));
        }
    }

    // ── Snapshot ───────────────────────────────────────────────────────

    /// <summary>
    /// Creates a snapshot including the raw Matter cluster ID so the design view
    /// can report it even for clusters not recognised by the driver.
    /// </summary>
    /// <param name="endpointId">The Matter endpoint ID.</param>
    /// <param name="nodeId">The Matter node ID.</param>
    /// <returns>An immutable snapshot with <see cref="ClusterDataSnapshot.ActualClusterId"/> populated.</returns>
    public override ClusterDataSnapshot GetDataSnapshot(ushort endpointId, ulong nodeId)
    {
        // The lists are copied with spread syntax so later changes to this cluster do not alter
        // the snapshot read by the design view; the AttributeValueObject entries themselves are
        // still shared.
        return new ClusterDataSnapshot
        {
            Id = Id,
            EndpointId = endpointId,
            NodeId = nodeId,
            AttributeValueObjects = [.. AttributeValueObjects],
            DeviceClusterRevision = DeviceClusterRevision,
            FeatureMap = FeatureMap,
            AttributeList = [.. AttributeList],
            EventList = [.. EventList],
            AcceptedCommandList = [.. AcceptedCommandList],
            GeneratedCommandList = [.. GeneratedCommandList],
            Name = Name,
            ActualClusterId = ActualClusterId,
        };
    }

    // ── Attribute dispatch ────────────────────────────────────────────

    /// <inheritdoc />
    /// <remarks>
    /// No attributes to dispatch for unknown clusters.
    /// </remarks>
    protected override void SetAttributeCore(uint attributeId, object? value)
    {
    }
}
