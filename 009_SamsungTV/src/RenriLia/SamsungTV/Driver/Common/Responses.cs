/*
 * Reference tokens that the TCP driver compares with the token cut from each reply to decide how
 * to react.
 */
namespace RenriLia.SamsungTV.Driver.Common;

public static class Responses
{
    public static byte[] Allowed = { 0x64, 0x00, 0x01, 0x00 };
    public static byte[] Denied = { 0x64, 0x00, 0x00, 0x00 };
    public static byte[] Timeout = { 0x65, 0x00 };
    public static byte[] Wait = { 0x0a, 0x00, 0x02, 0x00, 0x00, 0x00 };
}
