namespace RenriLia.Matter.Common
{
    public static class Constants
    {
        /// <summary>Categories of the clusters' settings.</summary>
        public static class Categories
        {
            public const string Info = SettingCategory.Info;
        }
    }
}
