/*
 * Lists text encodings plus two hex-to-decimal byte orders; Raw is an alias sharing None's value
 * 0.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace RenriLia.Tasks.Common
{
    public enum TextEncodingEnum
    {
        None,
        UTF8,
        UTF7,
        UTF32,
        ASCII,
        Unicode,
        BigEndianUnicode,
        Iso88591,
        HexToDecBigEndian,
        HexToDecLittleEndian,
        Raw = None
    }
}
