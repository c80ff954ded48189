/*
 * List kinds numbered 0-2; the default value 0 is Other.
 */
namespace RenriLia.Matter.Models.Enums.Actions
{
    public enum EndpointListTypeEnum : byte
    {
        Other = 0,
        Room = 1,
        Zone = 2
    }
}
