using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.DoorLock
{
    /// <summary>
    /// The possible values of the DoorState attribute
    /// </summary>
    /// <remarks>
    /// These values indicate if the door is open or closesd and the state of the latch.
    /// The states of these attributes are used in the DoorLockAlarm event as to when a TamperAlarm should
    /// be generated.
    /// </remarks>
    public enum DoorStateEnum : byte
    {
        /// <summary>
        /// The door is currently reporting that it is open.
        /// </summary>
        [Description("Door Open")]
        DoorOpen = 0x00,

        /// <summary>
        /// The door is currently reporting that it is closed.
        /// </summary>
        [Description("Door Closed")]
        DoorClosed = 0x01,

        /// <summary>
        /// The door is reporting that it has detected a jammed state.
        /// </summary>
        [Description("Door Jammed")]
        DoorJammed = 0x02,

        /// <summary>
        /// This DoorState is generated when a door is being forced open without the use of the lock.
        /// The forced open state of the sensor indicates that we move from closed state to an open state without
        /// entering an uknown state(Open/Closed). When this state is reached this must trigger an event.
        /// </summary>
        [Description("Door Forced Open")]
        DoorForcedOpen = 0x03,

        /// <summary>
        /// The Error state of the sensor indicates that the door has entered an unknown state(Opened/Closed).
        /// This could occur when force is applied to the latch mechanism, or the door is given physical stimuli
        /// that is outside of normal operation.
        /// </summary>
        [Description("Door Unspecified Error")]
        DoorUnspecifiedError = 0x04,

        /// <summary>
        /// The Door Ajar state of the sensor occurs when the sensor detects that the door has been opened
        /// for an abnormal amount of time. This can be used to trigger an event, and inform the user that
        /// the door has been left open.
        /// </summary>
        [Description("Door Ajar")]
        DoorAjar = 0x05,
    }
}
