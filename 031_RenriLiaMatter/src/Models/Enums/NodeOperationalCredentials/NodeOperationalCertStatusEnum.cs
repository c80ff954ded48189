/*
 * Byte-backed status codes for operational certificate operations, with OK at 0; values 7 and 8
 * are skipped, so InvalidAdminSubject at 6 is followed by FabricConflict at 9.
 */
namespace RenriLia.Matter.Models.Enums.NodeOperationalCredentials
{
    public enum NodeOperationalCertStatusEnum : byte
    {
        OK = 0,
        InvalidPublicKey = 1,
        InvalidNodeOpId = 2,
        InvalidNOC = 3,
        MissingCsr = 4,
        TableFull = 5,
        InvalidAdminSubject = 6,
        FabricConflict = 9,
        LabelConflict = 10,
        InvalidFabricIndex = 11,
    }
}
