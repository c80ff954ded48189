/*
 * Lists the control services that a single byte from the TP-UART can be mapped to.
 */
namespace RenriLia.EIB.Driver.TPUART
{
    public enum TPUARTControlServicesEnum
    {
        None,
        ResetIndication,
        StateIndication,
        DataConfirmSuccess,
        DataConfirmFail,
    }
}
