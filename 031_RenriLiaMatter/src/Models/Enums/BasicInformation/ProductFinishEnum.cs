/*
 * Finish kinds numbered 0-5; the default 0 is Other.
 */
namespace RenriLia.Matter.Models.Enums.BasicInformation
{
    public enum ProductFinishEnum : byte
    {
        Other = 0,
        Matte = 1,
        Satin = 2,
        Polished = 3,
        Rugged = 4,
        Fabric = 5
    }
}
