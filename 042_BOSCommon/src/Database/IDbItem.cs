namespace BOSCommon.Database
{
    /// <summary>
    /// A row kept in a <see cref="DatabaseTable{T, TDb}"/>: the database gives it its ID.
    /// </summary>
    public interface IDbItem
    {
        long ID { get; set; }
    }
}
