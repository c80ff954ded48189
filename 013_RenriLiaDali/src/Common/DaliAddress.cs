/*
 * Turns a short or group address into the first byte of a DALI frame; addresses above 63 are
 * clamped to 63 so they fit six bits.
 */
namespace RenriLia.Dali.Common
{
    public class DaliAddress
    {
        public byte Address { get; }

        private readonly DeviceAddressType mAddressType;

        public DaliAddress(DeviceAddressType addressType, byte address)
        {
            mAddressType = addressType;
            Address = address;

            if (Address > 63)
                Address = 63;
        }

        public byte GetAddress(SelectionBit selectionBit)
        {
            // E.g. group 63 with Command: 63<<1 = 0x7E, +0x80 = 0xFE, +1 = 0xFF.
            byte addr = (byte)(Address << 1);
            if (mAddressType == DeviceAddressType.Group)
                addr += 0x80;
            if (selectionBit == SelectionBit.Command)
                addr++;
            return addr;
        }
    }
}
