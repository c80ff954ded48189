namespace RenriLia.Matter
{
    /// <summary>Attribute ids of the (Bridged Device) Basic Information cluster read from cluster snapshots.</summary>
    public static class BasicInformationAttributeEnum
    {
        public const uint VendorName = 1;
        public const uint ProductName = 3;
        public const uint Location = 6;
        public const uint HardwareVersionString = 8;
        public const uint SoftwareVersionString = 10;
        public const uint ProductUrl = 13;
        public const uint ProductLabel = 14;
        public const uint SerialNumber = 15;
        public const uint Reachable = 17;
    }
}
