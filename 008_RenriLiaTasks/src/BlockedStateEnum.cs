/*
 * Names the two blocking states, storing BlockOn as 0 and BlockOff as 1.
 */
using BOSCommon.Interfaces;

namespace RenriLia.Tasks
{
    public enum BlockedStateEnum
    {
        BlockOn = 0,
        BlockOff = 1
    }
}
