/*
 * Carries the list of DST offset entries for a set-DST-offset request, held by reference.
 */
using RenriLia.Matter.Models.Structs.TimeSync;

namespace RenriLia.Matter.Models.Commands.TimeSync.Request;

public class SetDSTOffsetCommand
{
    public SetDSTOffsetCommand(List<DSTOffsetStruct> dStOffset)
    {
        DSTOffset = dStOffset;
    }

    public List<DSTOffsetStruct> DSTOffset { get; set; } = null!;
}
