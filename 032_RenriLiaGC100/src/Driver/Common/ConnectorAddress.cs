/*
 * Value type naming one connector by module address and relay number, as built from statechange
 * replies.
 */
namespace RenriLia.GC100.Driver.Common
{
    public struct ConnectorAddress
    {
        public int ModuleAddress { get; set; }
        public int RelayNumber { get; set; }


        public ConnectorAddress(int module, int relay)
        {
            ModuleAddress = module;
            RelayNumber = relay;
        }
    }
}
