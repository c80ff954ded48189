/*
 * Names port numbers: 4998 for control, 4999 for serial, 0 for none.
 */
namespace RenriLia.GC100.Driver.Common
{
    public enum Port 
    {
        None = 0,
        ControlPort = 4998,
        SerialPort = 4999
    }
}
