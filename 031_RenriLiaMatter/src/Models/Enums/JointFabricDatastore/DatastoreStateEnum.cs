/*
 * Byte codes for datastore states: pending, committed, or pending deletion.
 */
namespace RenriLia.Matter.Models.Enums.JointFabricDatastore
{
    public enum DatastoreStateEnum : byte
    {
        Pending = 0x00,
        Committed = 0x01,
        DeletePending = 0x02,
    }
}
