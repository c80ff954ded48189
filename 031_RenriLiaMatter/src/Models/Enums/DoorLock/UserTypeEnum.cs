namespace RenriLia.Matter.Models.Enums.DoorLock
{
    /// <summary>
    /// Matter UserTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum UserTypeEnum : byte
    {
        UnrestrictedUser = 0,
        YearDayScheduleUser = 1,
        WeekDayScheduleUser = 2,
        ProgrammingUser = 3,
        NonAccessUser = 4,
        ForcedUser = 5,
        DisposableUser = 6,
        ExpiringUser = 7,
        ScheduleRestrictedUser = 8,
        RemoteOnlyUser = 9,
    }
}
