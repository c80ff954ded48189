/*
 * Output kinds numbered 0-5; Other is the last value.
 */
namespace RenriLia.Matter.Models.Enums.AudioOutput
{
    public enum OutputTypeEnum : byte
    {
        HDMI = 0,
        BT = 1,
        Optical = 2,
        Headphone = 3,
        Internal = 4,
        Other = 5
    }
}
