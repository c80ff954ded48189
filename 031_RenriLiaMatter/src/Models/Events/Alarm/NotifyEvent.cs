/*
 * Holds an alarm notification as four values of a caller-chosen bitmap type; default! starts each
 * at that type's default.
 */
namespace RenriLia.Matter.Models.Events.Alarm;

public class NotifyEvent<TAlarmBitmap>
{
    public TAlarmBitmap Active { get; set; } = default!;
    public TAlarmBitmap Inactive { get; set; } = default!;
    public TAlarmBitmap State { get; set; } = default!;
    public TAlarmBitmap Mask { get; set; } = default!;
}
