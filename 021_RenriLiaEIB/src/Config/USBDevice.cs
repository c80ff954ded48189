using System.Text.Json.Serialization;
using Knx.Falcon;

namespace RenriLia.EIB.Config
{
    /// <summary>
    /// USBDevice class
    /// </summary>
    [Serializable]
    public class USBDevice
    {
        /// <summary>
        /// Gets device name
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Gets device connection string
        /// </summary>
        public string ConnectionString { get; }

        /// <summary>
        /// Gets value that represents KNX medium
        /// </summary>
        public KnxMediumType KNXMedium { get; }

        /// <summary>
        /// Gets device individual address
        /// </summary>
        public string IndividualAddress { get; }

        /// <summary>
        /// Gets device domain address
        /// </summary>
        public string DomainAddress { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="USBDevice"/> class
        /// </summary>
        public USBDevice()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="USBDevice"/> class
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <param name="connectionString">Connection string</param>
        /// <param name="knxMedium">Value that represents KNX medium</param>
        /// <param name="individualAddress">Individual address</param>
        /// <param name="domainAddress">Domain address</param>
        [JsonConstructor]
        public USBDevice(string deviceName, string connectionString, KnxMediumType knxMedium, string individualAddress, string domainAddress)
        {
            DeviceName = deviceName;
            ConnectionString = connectionString;
            KNXMedium = knxMedium;
            IndividualAddress = individualAddress;
            DomainAddress = domainAddress;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return DeviceName;
        }
    }
}
