using System;

namespace BOSCommon.Client.Actions
{
    /// <summary>Client action: put the computer running the Windows client to sleep.</summary>
    [Serializable]
    public class SleepMode
    {
    }
}
