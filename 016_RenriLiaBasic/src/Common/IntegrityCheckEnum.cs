/*
 * Selects the integrity check: None, Checksum or CRC.
 */
namespace RenriLia.Basic.Common
{
    public enum IntegrityCheckEnum
    {
        None, 
        Checksum, 
        CRC 
    }
}
