/*
 * Lists the blocking condition choices: none (0), a blocking value (1) or blocked by output (2).
 */
using BOSCommon.Node;
using BOSCommon.Node.Common;
using TelvaZo.Common;
using System.Diagnostics.CodeAnalysis;

namespace RenriLia.Tasks
{
    public enum BlockingConditionEnum
    {
        None = 0,
        BlockingValue = 1,
        BlockedByOutput = 2
    }
}
