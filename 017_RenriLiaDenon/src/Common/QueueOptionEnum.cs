/*
 * Gives names to four queueing choices, valued one to four, so the default value zero matches none
 * of them.
 */
namespace RenriLia.Denon.Common;

public enum QueueOptionEnum
{
    PlayNow = 1,
    PlayNext = 2,
    AddToEnd = 3,
    ReplaceAndPlay = 4
}
