using System;

namespace BOSCommon.ServiceRestart
{
    /// <summary>
    /// The Building node's "System Update" setting. It holds nothing itself: its editor starts the
    /// update through the Building's StartLinuxUpdate function and shows its progress.
    /// </summary>
    [Serializable]
    public class LinuxUpdateManager
    {
        public override string ToString()
        {
            return "Linux system update";
        }
    }
}
