/*
 * Byte codes for which side stopped energy transfer: the EV, the EVSE, or other.
 */
namespace RenriLia.Matter.Models.Enums.EnergyEVSE
{
    public enum EnergyTransferStoppedReasonEnum : byte
    {
        EVStopped = 0x00,
        EVSEStopped = 0x01,
        Other = 0x02,
    }
}
