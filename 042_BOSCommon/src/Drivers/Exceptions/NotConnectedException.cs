using System;

namespace BOSCommon.Drivers.Exceptions
{
    /// <summary>
    /// Thrown when a command is given to a device whose connection is down; the command is refused,
    /// not queued.
    /// </summary>
    [Serializable]
    public class NotConnectedException : Exception
    {
        /// <summary>Path of the device node that refused the command.</summary>
        public string Path { get; }

        public NotConnectedException(string path)
            : this(path, "[DeviceNotConnected]")
        {
        }

        public NotConnectedException(string path, string message)
            : base(path + ": " + message)
        {
            Path = path;
        }
    }
}
