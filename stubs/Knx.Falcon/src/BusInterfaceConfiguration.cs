// Stands in for Knx.Falcon.Sdk's bus interface configuration (only the members 021 calls).
namespace Knx.Falcon.Sdk
{
    /// <summary>The addresses a bus interface uses on the bus.</summary>
    public class BusInterfaceConfiguration
    {
        public IndividualAddress IndividualAddress { get; set; }

        public DomainAddress DomainAddress { get; set; }
    }
}
