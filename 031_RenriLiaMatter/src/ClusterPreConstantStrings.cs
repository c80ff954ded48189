namespace RenriLia.Matter
{
    public static class ClusterPreConstantStrings
    {
        /// <summary>The device name the driver's log entries carry.</summary>
        public const string DriverName = "Matter Driver";
    }
}
