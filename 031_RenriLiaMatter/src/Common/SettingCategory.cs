namespace RenriLia.Matter.Common
{
    /// <summary>Categories of the clusters' settings.</summary>
    public static class SettingCategory
    {
        public const string Info = "Info";
    }
}
