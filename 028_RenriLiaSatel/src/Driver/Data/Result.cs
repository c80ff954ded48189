/*
 * One value: CommandResponse, with code 0xEF.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum Result
    {
        CommandResponse = 0xef
    }
}
