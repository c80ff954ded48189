namespace BOSCommon.Interfaces
{
    /// <summary>A node that can say it is hidden from the user (e.g. a device's internal parts).</summary>
    public interface IHideable
    {
        bool IsHidden { get; }
    }
}
