/*
 * Window states numbered 0-2; the default 0 is WindowNotOpen.
 */
namespace RenriLia.Matter.Models.Enums.AdministratorCommissioning
{
    public enum CommissioningWindowStatusEnum : byte
    {
        WindowNotOpen = 0,
        EnhancedWindowOpen = 1,
        BasicWindowOpen = 2,
    }
}
