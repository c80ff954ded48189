using RenriLia.EIB.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using System.Net.Sockets;

namespace RenriLia.EIB.Driver.Falcon.Settings
{
    /// <summary>
    /// EIBLib spefic connection setting
    /// </summary>
    public class EIBLib
    {
        /// <summary>
        /// IP Address used only for IP connecting via EIBLib
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// Config port used only for IP connecting via EIBLib
        /// </summary>
        public int ConfigPort { get; set; }
        /// <summary>
        /// Read port used only for IP connecting via EIBLib
        /// </summary>
        public int ReadPort { get; set; }
        /// <summary>
        /// Write port used only for IP connecting via EIBLib
        /// </summary>
        public int WritePort { get; set; }
        /// <summary>
        /// COM Port number used only for USB connecting via EIBLib
        /// </summary>
        public int COMPortNumber { get; set; }

        /// <summary>
        /// Settings for EIBLib connection
        /// </summary>
        public EIBLib() 
        { 
            // An empty address means no IP endpoint is set yet; the three ports default to
            // consecutive values 50000 to 50002.
            IPAddress = "";
            ConfigPort = 50000;
            ReadPort = 50001;
            WritePort = 50002;
            // Defaults to COM1 when no port has been chosen.
            COMPortNumber = 1;
        }
    }

    /// <summary>
    /// The IP Routing specific connection settings
    /// </summary>
    public class IPRouting
    {
        /// <summary>
        /// The IP Routing interface IP address
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// The IP Routing port number
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// The routers knx address (no needed yet)
        /// </summary>
        public string KNXAddress { get; set; }

        /// <summary>
        /// Settings for IP Routing interface
        /// </summary>
        public IPRouting() { }
    }

    /// <summary>
    /// The IP Tunneling specific connection settings
    /// </summary>
    public class IPTunneling
    {
        /// <summary>
        /// The IP Tunneling interface IP address
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// The IP Tunneling port number
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Does the device have a Network Address Transit (NAT) support
        /// </summary>
        public bool NAT { get; set; }

        /// <summary>
        /// Settings for IP Tunneling interface
        /// </summary>
        public IPTunneling()
        {
            // 3671 is the standard KNXnet/IP port. NAT is off, so the local endpoint is sent as
            // is.
            IPAddress = "";
            Port = 3671;
            NAT = false;
        }
    }

}
