/*
 * Off-state choices applied when a remote computer is switched off.
 */
namespace RenriLia.Computer.Common
{
    public enum PowerOffMode
    {
        Sleep = 0,
        Shutdown = 1,
    }
}
