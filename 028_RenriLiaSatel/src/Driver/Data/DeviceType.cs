/*
 * Device kinds as byte codes: Partition to Telephone are 0 to 7, then Object jumps to 15 and the
 * rest run up to 19.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum DeviceType : byte
    {
        Partition = 0,
        Zone,
        User,
        ExpanderLCD,
        Output,
        ZonePartition,
        Timer,
        Telephone,
        Object = 15,
        PartitionObject,
        OutputDuration,
        PartitionObjectOptions,
        PartitionObjectOptionsDeps
    }
}
