using System.ComponentModel;
using BOSCommon.Data.Converters;

namespace RenriLia.EIB.Common
{
    /// <summary>
    /// The KNX node's ways to the bus (its Connection Type setting); each names the settings category it shows.
    /// </summary>
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum ConnectionTypes
    {
        [Description("KNX IP")]
        IP,
        [Description("KNXnet/IP (Falcon)")]
        IPTunneling,
        [Description("USB (Falcon)")]
        USB,
        [Description("KNXnet/IP Routing (Falcon)")]
        IPRouting,
        [Description("EIBLib/IP (Falcon)")]
        EIBLib,
        [Description("Serial FT1.2")]
        SerialFt12,
        [Description("Jigsaw")]
        Jigsaw
    }
}
