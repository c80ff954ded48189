/*
 * Defines one named port value, ControlPort, equal to 21000.
 */
namespace RenriLia.IRTrans.Driver.Common
{
    public enum Port
    {
        ControlPort = 21000
    }
}
