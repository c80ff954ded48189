using System;

namespace BOSCommon.Client.Data
{
    /// <summary>
    /// A server the configurator connects to: its address, port and the login. Profiles are kept
    /// in the configurator's settings (ConfigSettings.Profiles), so the type is serializable.
    /// </summary>
    [Serializable]
    public class ConnectionProfile
    {
        public const int DefaultPort = 80;

        /// <summary>Name shown in the connection list.</summary>
        public string Name { get; set; }

        /// <summary>Host name or IP address of the server.</summary>
        public string Address { get; set; }

        /// <summary>The server's HTTP port (PortSettings.HttpPort).</summary>
        public int Port { get; set; } = DefaultPort;

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>The base address GetServerAddress resolved ("http://host:port/"); not stored.</summary>
        [field: NonSerialized]
        public string CurrentUrl { get; set; }

        /// <summary>Resolves the base address of the server into CurrentUrl.</summary>
        public string GetServerAddress()
        {
            if (string.IsNullOrWhiteSpace(Address))
            {
                throw new InvalidOperationException("The profile has no server address.");
            }

            string address = Address.Trim();
            if (!address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                address = "http://" + address + (Port > 0 ? ":" + Port : "");
            }

            CurrentUrl = address.TrimEnd('/') + "/";
            return CurrentUrl;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Address : Name;
        }
    }
}
