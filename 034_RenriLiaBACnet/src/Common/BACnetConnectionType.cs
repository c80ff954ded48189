/*
 * Lists the ways a BACnet link can be made, each shown in settings by its Description text.
 */
using BOSCommon.Data.Converters;
using System.ComponentModel;

namespace RenriLia.BACnet.Common
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum BACnetConnectionType
    {
        [Description("UDP/IP")] IPUDP,
        [Description("MSTP over Serial")] MSTP,
        [Description("PTP over Serial")] PTP,
        [Description("Jigsaw Pro")] JigsawPro
    }
}
