using System;

namespace BOSCommon.Client.Actions
{
    /// <summary>Client action: turn off the computer running the Windows client.</summary>
    [Serializable]
    public class Shutdown
    {
    }
}
