namespace RenriLia.Matter.Common
{
    public static class Constants
    {
        /// <summary>The argument of a device command naming the command.</summary>
        public const string CommandName = BOSCommon.Drivers.Matter.CommandMessage.COMMAND_NAME_STR;

        /// <summary>Categories of the clusters' settings.</summary>
        public static class Categories
        {
            public const string Info = SettingCategory.Info;
        }
    }
}
