/*
 * Zone states are stored as character codes, so Open is 79 ('O') and casting that character gives
 * Open.
 */
namespace RenriLia.Paradox.Driver.Data
{
    public enum ZoneStatus
    {
        Closed = (int)'C',
        Open = (int)'O',
        Tampered = (int)'T',
        FireLoopTrouble = (int)'F'
    }
}
