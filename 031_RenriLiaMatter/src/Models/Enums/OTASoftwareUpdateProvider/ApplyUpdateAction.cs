/*
 * Three byte-backed update-apply actions, with Proceed as the default value 0.
 */
namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider
{
    public enum ApplyUpdateAction : byte
    {
        Proceed = 0,
        AwaitNextAction = 1,
        Discontinue = 2,
    }
}
