/*
 * Byte codes for how many credentials a rule requires: one, two or three.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum CredentialRuleEnum : byte
    {
        Single = 0x00,
        Dual = 0x01,
        Tri = 0x02,
    }
}
