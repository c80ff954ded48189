/*
 * Chooses between heating and cooling, valued 0 and 1 by declaration order.
 */
namespace RenriLia.Tasks.Common
{
    public enum ThermostateMode
    {
        Heating,
        Cooling
    }
}
