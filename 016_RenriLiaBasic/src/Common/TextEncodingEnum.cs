/*
 * Text encodings a setting can select, plus a Hexadecimal option.
 */
namespace RenriLia.Basic.Common
{
    public enum TextEncodingEnum
    {
        UTF8, 
        UTF7, 
        UTF32, 
        ASCII, 
        Unicode, 
        BigEndianUnicode, 
        Iso88591, 
        Hexadecimal 
    }
}
