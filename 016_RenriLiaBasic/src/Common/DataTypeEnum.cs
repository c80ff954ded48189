/*
 * Chooses whether data is handled as Text or as HEX.
 */
namespace RenriLia.Basic.Common
{
    public enum DataTypeEnum
    {
        Text, 
        HEX 
    }
}
