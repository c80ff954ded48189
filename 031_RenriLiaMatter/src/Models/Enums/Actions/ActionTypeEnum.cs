/*
 * Action kinds numbered 0-6 in a byte; the default value 0 is Other.
 */
namespace RenriLia.Matter.Models.Enums.Actions
{
    public enum ActionTypeEnum : byte // Server Max is 0b111111
    {
        Other = 0,
        Scene = 1,
        Sequence = 2,
        Automation = 3,
        Exception = 4,
        Notification = 5,
        Alarm = 6
    }
}
