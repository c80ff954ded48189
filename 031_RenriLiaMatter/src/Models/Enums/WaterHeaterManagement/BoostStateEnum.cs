
/*
 * Byte-backed boost flag, with Inactive at 0 as the default and Active at 1.
 */
namespace RenriLia.Matter.Models.Enums.WaterHeaterManagement
{
    public enum BoostStateEnum : byte
    {
        Inactive = 0,
        Active = 1,
    }
}
