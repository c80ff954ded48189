/*
 * Action states numbered 0-3; the default value is Inactive.
 */
namespace RenriLia.Matter.Models.Enums.Actions
{
    public enum ActionStateEnum : byte
    {
        Inactive = 0,
        Active = 1,
        Paused = 2,
        Disabled = 3
    }
}
