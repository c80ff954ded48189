/*
 * A single status code, TimeNotAccepted at 2, so the default value 0 matches no member.
 */
namespace RenriLia.Matter.Models.Enums.TimeSync
{
    public enum StatusCodeEnum : byte
    {
        TimeNotAccepted = 2,
    }
}
