/*
 * Byte result codes for a key press: success, unsupported key, or a key that is invalid in the
 * current state.
 */
namespace RenriLia.Matter.Models.Enums.KeypadInput
{
    public enum StatusEnum : byte
    {
        Success = 0x00,
        UnsupportedKey = 0x01,
        InvalidKeyInCurrentState = 0x02,
    }
}
