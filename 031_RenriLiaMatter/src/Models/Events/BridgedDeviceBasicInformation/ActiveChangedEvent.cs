/*
 * Holds an active-changed event with a promised active duration.
 */
namespace RenriLia.Matter.Models.Events.BridgedDeviceBasicInformation;

public class ActiveChangedEvent
{
    // uint32
    public uint PromisedActiveDuration { get; set; }
}
