// Stands in for Knx.Falcon.Configuration's connector parameters (only the members 021 calls).
using System;
using System.Net;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Knx.Falcon.KnxnetIp;

namespace Knx.Falcon.Configuration
{
    /// <summary>Where and how a <see cref="Sdk.KnxBus"/> reaches the bus.</summary>
    public abstract class ConnectorParameters
    {
        /// <summary>
        /// Parameters from a connection string "Type=...;Key=value;...". USB strings name a device of
        /// <see cref="Sdk.KnxBus.GetAttachedUsbDevices"/>.
        /// </summary>
        public static ConnectorParameters FromConnectionString(string connectionString)
        {
            string type = null;
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Type", StringComparison.OrdinalIgnoreCase))
                {
                    type = pair[1].Trim();
                }
            }
            // Only Type=Usb becomes parameters here, and every other type throws. The library also
            // parses connection strings for its IP connector types.
            if (string.Equals(type, "Usb", StringComparison.OrdinalIgnoreCase))
            {
                return new UsbConnectorParameters(connectionString);
            }
            throw new ArgumentException($"Unknown connection string '{connectionString}'.", nameof(connectionString));
        }
    }

    /// <summary>A USB interface (HID); none can be opened here.</summary>
    public sealed class UsbConnectorParameters : ConnectorParameters
    {
        public UsbConnectorParameters(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }
    }

    /// <summary>A KNXnet/IP server reached by unicast (tunnelling), with optional KNX IP Secure hashes.</summary>
    public abstract class IpUnicastConnectorParameters : ConnectorParameters
    {
        protected IpUnicastConnectorParameters(string hostAddress, int ipPort, IpProtocol protocol, bool useNat)
        {
            HostAddress = hostAddress;
            IpPort = ipPort;
            Protocol = protocol;
            UseNat = useNat;
        }

        public string HostAddress { get; }

        public int IpPort { get; }

        public IpProtocol Protocol { get; }

        public bool UseNat { get; }

        public byte[] DeviceAuthenticationCodeHash { get; set; }

        public byte[] UserPasswordHash { get; set; }

        /// <summary>KNX IP Secure: PBKDF2-HMAC-SHA256 of the password, 65536 rounds, 16 bytes.</summary>
        public static byte[] GetUserPasswordHash(SecureString password) => Hash(password, "user-password.1.secure.ip.knx.org");

        public static byte[] GetDeviceAuthenticationCodeHash(SecureString code) => Hash(code, "device-authentication-code.1.secure.ip.knx.org");

        private static byte[] Hash(SecureString secret, string salt)
        {
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secret);
            try
            {
                byte[] text = Encoding.UTF8.GetBytes(Marshal.PtrToStringUni(ptr));
                using var pbkdf2 = new Rfc2898DeriveBytes(text, Encoding.ASCII.GetBytes(salt), 65536, HashAlgorithmName.SHA256);
                return pbkdf2.GetBytes(16);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }

    /// <summary>A tunnelling connection to a KNXnet/IP server.</summary>
    public sealed class IpTunnelingConnectorParameters : IpUnicastConnectorParameters
    {
        public IpTunnelingConnectorParameters(string hostAddress, int ipPort, IpProtocol protocol, bool useNat)
            : base(hostAddress, ipPort, protocol, useNat)
        {
        }
    }

    /// <summary>KNXnet/IP routing: ROUTING_INDICATIONs to and from a (multicast) group.</summary>
    public sealed class IpRoutingConnectorParameters : ConnectorParameters
    {
        public IpRoutingConnectorParameters(IPAddress multicastAddress, IndividualAddress individualAddress, IPAddress localEndpoint)
        {
            MulticastAddress = multicastAddress;
            IndividualAddress = individualAddress;
            LocalEndpoint = localEndpoint;
        }

        public IPAddress MulticastAddress { get; }

        public IndividualAddress IndividualAddress { get; }

        public IPAddress LocalEndpoint { get; }

        public int IpPort { get; set; } = 3671;
    }

    /// <summary>An eibd/knxd server; its protocol is not spoken here.</summary>
    public sealed class EiblibConnectorParameters : ConnectorParameters
    {
        public EiblibConnectorParameters(string hostAddress, int configPort, int readPort, int writePort, byte portNumber, bool useSecure)
        {
            HostAddress = hostAddress;
            ConfigPort = configPort;
            ReadPort = readPort;
            WritePort = writePort;
            PortNumber = portNumber;
        }

        public string HostAddress { get; }

        public int ConfigPort { get; }

        public int ReadPort { get; }

        public int WritePort { get; }

        public byte PortNumber { get; }
    }
}
