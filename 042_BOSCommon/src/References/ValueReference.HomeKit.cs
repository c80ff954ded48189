namespace BOSCommon.References
{
    public partial class ValueReference
    {
        /// <summary>
        /// Writes the referenced value (converted to its type by the node); nothing happens while
        /// the reference is not resolved.
        /// </summary>
        public void SetValue(object value)
        {
            ReferencedHost?.SetValue(PropertyName, value);
        }
    }
}
