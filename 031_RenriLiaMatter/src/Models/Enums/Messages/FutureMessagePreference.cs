/*
 * Five byte-backed preference levels for future messages, numbered from Allowed at 0 to Banned at
 * 4.
 */
namespace RenriLia.Matter.Models.Enums.Messages
{
    public enum FutureMessagePreference : byte
    {
        Allowed = 0,
        Increased = 1,
        Reduced = 2,
        Disallowed = 3,
        Banned = 4,
    }
}
