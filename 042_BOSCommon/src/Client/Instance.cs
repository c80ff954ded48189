namespace BOSCommon.Client
{
    /// <summary>The running program as the connection code asks about it: Instance.AssemblyInfo, Instance.VersionComparer.</summary>
    public static class Instance
    {
        public static AssemblyInfo AssemblyInfo { get; } = new AssemblyInfo();

        public static VersionComparer VersionComparer { get; } = new VersionComparer();
    }
}
