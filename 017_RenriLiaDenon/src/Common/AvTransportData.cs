/*
 * Holds a URI and its metadata string as a pair.
 */
namespace RenriLia.Denon.Common
{
    public class AvTransportData
    {
        public string URI { get; set; }
        public string MetaData { get; set; }
    }
}
