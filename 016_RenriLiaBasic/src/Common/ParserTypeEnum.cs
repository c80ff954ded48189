/*
 * Parser kinds Text, Json and Xml, with fixed values 0 to 2.
 */
namespace RenriLia.Basic.Common
{
    public enum ParserTypeEnum
    {
        Text = 0, 
        Json = 1, 
        Xml = 2
    }
}
