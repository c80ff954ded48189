/*
 * Lists schedule repeat patterns; values follow declaration order, so Custom is 2.
 */
using BOSCommon.Interfaces;

namespace RenriLia.Tasks.Common.Schedule
{
    public enum RepeatType
    {
        Daily,
        Weekly,
        Custom,
        Monthly,
        EveryNDays
    }
}
