/*
 * Lists operating conditions: none (0), a night value (1) or a brightness value (2).
 */
using BOSCommon.Node;
using BOSCommon.Node.Common;
using TelvaZo.Common;
using System.Diagnostics.CodeAnalysis;

namespace RenriLia.Tasks
{
    public enum OperatingConditionEnum
    {
        None = 0,
        NightValue = 1,
        BrightnessValue = 2
    }
}
