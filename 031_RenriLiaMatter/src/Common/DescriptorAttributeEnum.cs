namespace RenriLia.Matter
{
    /// <summary>Attribute ids of the Descriptor cluster read from cluster snapshots.</summary>
    public static class DescriptorAttributeEnum
    {
        public const uint DeviceTypeList = 0;
        public const uint TagList = 4;
    }
}
