/*
 * Status codes start at 0x02, so 0 and 1 have no member.
 */
namespace RenriLia.Matter.Models.Enums.AdministratorCommissioning
{
    public enum StatusCodeEnum : byte
    {
        Busy = 0x02,
        PAKEParameterError = 0x03,
        WindowNotOpen = 0x04
    }
}
