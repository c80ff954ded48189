/*
 * Lists the 8-bit checksum kinds: XOR, modulo 256 and 2's complement.
 */
namespace RenriLia.Basic.Common
{
    public enum ChecksumEnum
    {
        Checksum8Xor,
        Checksum8Modulo256,
        Checksum8_2sComplement
    }
}
