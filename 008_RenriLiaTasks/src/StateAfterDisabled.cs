/*
 * Chooses the state after disabling: Unchanged (0), True (1) or False (2).
 */
namespace RenriLia.Tasks
{
    public enum StateAfterDisabled
    {
        Unchanged = 0,
        True = 1,
        False = 2
    }
}
