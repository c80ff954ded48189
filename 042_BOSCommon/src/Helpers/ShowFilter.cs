namespace BOSCommon.Helpers
{
    /// <summary>
    /// Which members of a node the configurator's object picker lists (for a setting's
    /// ObjectListShowFilter): values, functions, readable or writable properties, and so on.
    /// </summary>
    public enum ShowFilter
    {
        SHOW_ALL,
        Normal,
        Common,
        WriteableProperty,
        Exclude,
        Both,
        Values,
        ValueObject,
        Properties,
        FieldPropertiesOnly,
        ReadableProperty,
        ReadableWriteableProperty,
        ReadableAndWriteableProperty,
        Writable,
        WritableValue,
        OutputValueOrIOAndNonCSharp,
        Function,
        Actions,
        Instances,
        ISetPropertyValueTask,
    }
}
