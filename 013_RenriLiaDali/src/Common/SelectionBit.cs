/*
 * Names the two selection bit values: DirectLampPower as 0 and Command as 1.
 */
namespace RenriLia.Dali.Common
{
    public enum SelectionBit
    {
        DirectLampPower = 0,
        Command = 1
    }
}
