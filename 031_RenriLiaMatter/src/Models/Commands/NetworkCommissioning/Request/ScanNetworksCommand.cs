/*
 * Request model holding the SSID string to scan for and a breadcrumb, both set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class ScanNetworksCommand
    {
        public ScanNetworksCommand(string sSID, ulong breadcrumb)
        {
            SSID = sSID;
            Breadcrumb = breadcrumb;
        }
        public string SSID { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
