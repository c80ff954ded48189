namespace RenriLia.Matter.Models.Enums.MediaInput
{
    /// <summary>
    /// Matter InputTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum InputTypeEnum : byte
    {
        Internal = 0,
        Aux = 1,
        Coax = 2,
        Composite = 3,
        HDMI = 4,
        Input = 5,
        Line = 6,
        Optical = 7,
        Video = 8,
        SCART = 9,
        USB = 10,
        Other = 11,
    }
}
