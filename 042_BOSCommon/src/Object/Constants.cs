namespace BOSCommon.Object
{
    /// <summary>
    /// Values shared by settings attributes, e.g. the ObjectReferenceTypeFilter of a reference
    /// setting: the value types (type name, assembly; each ended by ';') the configurator offers.
    /// </summary>
    public static class Constants
    {
        /// <summary>Integer values.</summary>
        public const string INT_OBJECT_REF_TYPE_FILTER = "System.Int32, System.Private.CoreLib;";

        /// <summary>Boolean values.</summary>
        public const string BOOL_OBJECT_REF_TYPE_FILTER = "System.Boolean, System.Private.CoreLib;";
    }
}
