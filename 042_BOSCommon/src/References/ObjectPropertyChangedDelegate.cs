namespace BOSCommon.References
{
    /// <summary>
    /// A referenced value changed: the node (its path), the value's name and the new value.
    /// </summary>
    public delegate void ObjectPropertyChangedDelegate(string deviceName, string propertyName, object value);
}
