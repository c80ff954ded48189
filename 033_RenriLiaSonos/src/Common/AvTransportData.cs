/*
 * Holds an AV transport URI together with its metadata string.
 */
namespace RenriLia.Sonos.Common
{
    public class AvTransportData
    {
        public string URI { get; set; }
        public string MetaData { get; set; }
    }
}
