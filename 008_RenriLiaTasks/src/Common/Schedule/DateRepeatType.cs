/*
 * Lists date repeat units; None is an alias sharing Never's value 0.
 */
using BOSCommon.Interfaces;

namespace RenriLia.Tasks.Common.Schedule
{
    public enum DateRepeatType
    {
        Never, 
        Hours, 
        Days, 
        Weeks, 
        Months, 
        Years,
        None = Never
    }
}
