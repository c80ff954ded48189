/*
 * Carries the ushort indexes of the content time windows to remove; the constructor keeps the
 * caller's list reference and does not reject an empty list.
 */
using RenriLia.Matter.Models.Structs.ContentControl;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    public class RemoveBlockContentTimeWindowCommand
    {
        public RemoveBlockContentTimeWindowCommand(List<ushort> timeWindowIndexes)
        {
            TimeWindowIndexes = timeWindowIndexes;
        }

        public List<ushort> TimeWindowIndexes { get; set; }
    }
}
