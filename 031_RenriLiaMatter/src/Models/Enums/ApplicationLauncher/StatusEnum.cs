/*
 * Launch results numbered 0-5; only 0 is Success, and the others are non-success outcomes.
 */
namespace RenriLia.Matter.Models.Enums.ApplicationLauncher
{
    public enum StatusEnum : byte
    {
        Success = 0,
        AppNotAvailable = 1,
        SystemBusy = 2,
        PendingUserApproval = 3,
        Downloading = 4,
        Installing = 5,
    }
}
