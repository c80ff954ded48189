/*
 * Driver error codes with fixed numeric values from 0 to 14; no member uses 12, so casting 12
 * gives an unnamed ErrorCode.
 */
namespace RenriLia.GC100.Driver.Common
{
    public enum ErrorCode
    {
        None = 0,
        Timeout = 1,
        InvalidModuleAddressDuringGerVersion = 2,
        InvalidModuleAddress = 3,
        InvalidConnectorAddress = 4,
        Connector1AddressSensorIn = 5,
        Connector2AddressSensorIn = 6,
        Connector3AddressSensorIn = 7,
        EvenOffsetTransition = 8,
        MaximumTransitionsExceeded = 9,
        OddTransitions = 10,
        NotARelay = 11,
        StateRequestedOfIROut = 13,
        UnsupportedCommand = 14
    }
}
