/*
 * Lists serializable task item kinds, from commands to object references.
 */
using BOSCommon.Interfaces;
using System;

namespace RenriLia.Tasks.Common
{
    [Serializable]
    public enum TaskClipboardEnum
    {
        Command,
        Condition,
        TriggerCondition,
        CMObjectReference
    }
}
