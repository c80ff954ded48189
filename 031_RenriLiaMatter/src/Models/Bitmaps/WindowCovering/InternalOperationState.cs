/*
 * A plain two-bit state from 0 to 3, not flags; each OperationalStatusBitmap field is also two
 * bits wide.
 */
namespace RenriLia.Matter.Models.Bitmaps.WindowCovering
{
    public enum InternalOperationState : byte
    {
        CurrentlyNotMoving = 0,

        CurrentlyOpening = 1,

        CurrentlyClosing = 2,

        Reserved = 3,
    }
}
