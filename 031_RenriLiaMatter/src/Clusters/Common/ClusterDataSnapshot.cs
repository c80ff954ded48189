using System;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Common;

/// <summary>
/// Lightweight immutable snapshot of cluster state for thread-safe reading from design views.
/// Contains just the attribute data needed for UI display without depending on live cluster objects.
/// </summary>
/// <remarks>
/// This snapshot is immutable (init-only properties) and contains no MatterNode/MatterEndpoint references,
/// making it safe to create on config thread (at save time) and read from UI thread (for display) without synchronization.
/// 
/// CRITICAL: This class intentionally has NO references to MatterNode, MatterEndpoint, or MatterServer objects
/// to avoid threading violations when accessed from WPF design view.
/// </remarks>
public class ClusterDataSnapshot
{
    /// <summary>
    /// Gets the BOS cluster ID.
    /// </summary>
    public required ClusterId Id { get; init; }

    /// <summary>
    /// Gets the endpoint ID.
    /// </summary>
    public required ushort EndpointId { get; init; }

    /// <summary>
    /// Gets the node ID.
    /// </summary>
    public required ulong NodeId { get; init; }

    /// <summary>
    /// Gets the solidified list of attribute value objects from the device.
    /// </summary>
    public required List<AttributeValueObject> AttributeValueObjects { get; init; } = [];

    /// <summary>
    /// Gets the device cluster revision number.
    /// </summary>
    public ushort DeviceClusterRevision { get; init; }

    /// <summary>
    /// Gets the feature map bits.
    /// </summary>
    public uint FeatureMap { get; init; }

    /// <summary>
    /// Gets the solidified attribute list.
    /// </summary>
    public List<uint> AttributeList { get; init; } = [];

    /// <summary>
    /// Gets the solidified event list.
    /// </summary>
    public List<uint> EventList { get; init; } = [];

    /// <summary>
    /// Gets the solidified accepted commands list.
    /// </summary>
    public List<uint> AcceptedCommandList { get; init; } = [];

    /// <summary>
    /// Gets the solidified generated commands list.
    /// </summary>
    public List<uint> GeneratedCommandList { get; init; } = [];

    /// <summary>
    /// Gets the cluster name.
    /// </summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// For unknown/extended clusters: the raw Matter cluster ID from the source device.
    /// Null for fully recognized clusters.
    /// </summary>
    public uint? ActualClusterId { get; init; }

    // ── Attribute Accessors ───────────────────────────────────────────

    /// <summary>
    /// Gets an attribute value of type <typeparamref name="T"/> by its attribute ID, or returns a default value if not found or conversion fails.
    /// </summary>
    /// <typeparam name="T">The type to convert the attribute value to.</typeparam>
    /// <param name="attributeId">The Matter attribute ID to look up.</param>
    /// <param name="defaultValue">Value to return if attribute not found or conversion fails.</param>
    /// <returns>Converted value of type <typeparamref name="T"/>, or <paramref name="defaultValue"/> if not found.</returns>
    public T GetAttribute<T>(uint attributeId, T defaultValue)
    {
        // A stored null, a missing ID and a failed conversion all yield defaultValue; callers
        // cannot tell a stored value equal to the default from a missing one.
        return TryGetAttributeValue(attributeId, out T? result) ? result : defaultValue;
    }

    /// <summary>
    /// Gets an attribute value of type <typeparamref name="T"/> by its attribute ID, or <c>null</c> if not found or conversion fails.
    /// Convenience overload for reference types.
    /// </summary>
    /// <typeparam name="T">The reference type to convert the attribute value to.</typeparam>
    /// <param name="attributeId">The Matter attribute ID to look up.</param>
    /// <returns>Converted value of type <typeparamref name="T"/>, or <c>null</c> if not found.</returns>
    public T? GetAttribute<T>(uint attributeId) where T : class
    {
        // Value types are excluded by the class constraint, so null here always means not found,
        // null or not convertible.
        return TryGetAttributeValue(attributeId, out T? result) ? result : null;
    }

    /// <summary>
    /// Attempts to find an attribute by ID and convert its value to type <typeparamref name="T"/>.
    /// </summary>
    private bool TryGetAttributeValue<T>(uint attributeId, out T? result)
    {
        // Callers see default(T) whenever the method returns false, so result must be assigned on
        // every path.
        result = default;

        // Only the first entry with a matching ID is read; any later duplicates with the same ID
        // are ignored.
        AttributeValueObject? attr = AttributeValueObjects.FirstOrDefault(x => x.AttributeId == attributeId);
        // A present attribute holding null counts as not found, the same as a missing one.
        if (attr?.Value == null)
        {
            return false;
        }

        try
        {
            // A direct type match returns the stored object itself, skipping conversion; this is
            // also the only route for types that do not implement IConvertible.
            if (attr.Value is T castResult)
            {
                result = castResult;
                return true;
            }
            
            // Covers numeric widening and narrowing, e.g. a long 5 read as ushort gives 5; a value
            // out of range, such as 70000 read as ushort, throws OverflowException and is reported
            // as not found.
            result = (T)Convert.ChangeType(attr.Value, typeof(T));
            return true;
        }
        catch
        {
            // Every conversion failure (invalid cast, format or overflow) is swallowed so that
            // display code never throws on an unexpected device value.
            return false;
        }
    }
}
