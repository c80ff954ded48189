namespace RenriLia.Matter.Models.Enums.ContentLauncher
{
    /// <summary>
    /// Matter ParameterEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum ParameterEnum : byte
    {
        Actor = 0,
        Channel = 1,
        Character = 2,
        Director = 3,
        Event = 4,
        Franchise = 5,
        Genre = 6,
        League = 7,
        Popularity = 8,
        Provider = 9,
        Sport = 10,
        SportsTeam = 11,
        Type = 12,
        Video = 13,
        Season = 14,
        Episode = 15,
        Any = 16,
    }
}
