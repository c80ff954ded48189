/*
 * Request model holding an SSID, its credentials and a breadcrumb; the constructor parameter sSID
 * is stored in the SSID property.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class AddOrUpdateWiFiNetworkCommand
    {
        public AddOrUpdateWiFiNetworkCommand(string sSID, string credentials, ulong breadcrumb)
        {
            SSID = sSID;
            Credentials = credentials;
            Breadcrumb = breadcrumb;
        }
        public string SSID { get; set; }
        public string Credentials { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
