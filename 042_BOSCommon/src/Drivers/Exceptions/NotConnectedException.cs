using System;

namespace BOSCommon.Drivers.Exceptions
{
    /// <summary>
    /// Thrown when a command is given to a device whose connection is down; the command is refused,
    /// not queued. Callers log <see cref="Text"/> against <see cref="Path"/>.
    /// </summary>
    [Serializable]
    public class NotConnectedException : Exception
    {
        /// <summary>Path of the device node that refused the command.</summary>
        public string Path { get; }

        /// <summary>The reason, e.g. "[DeviceNotConnected]".</summary>
        public string Text { get; }

        public NotConnectedException(string path)
            : this(path, "[DeviceNotConnected]")
        {
        }

        public NotConnectedException(string path, string text)
            : base(path + ": " + text)
        {
            Path = path;
            Text = text;
        }
    }
}
