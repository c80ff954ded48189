/*
 * Byte-backed change indications, running from OK at 0 through Warning at 1 to Critical at 2.
 */
namespace RenriLia.Matter.Models.Enums.ResourceMonitoring
{
    public enum ChangeIndicationEnum : byte
    {
        OK = 0,
        Warning = 1,
        Critical = 2,
    }
}
