/*
 * Result codes for a command: 0x00 for Ok, errors from 0x01, then a jump to 0x11 and 0x12 for
 * arming refusals, and 0xFF for accepted.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum CommandResponse
    {
        Ok = 0x00,
        RequestingUserCodeNotFound = 0x01,
        NoAccess = 0x02,
        SelectedUserDoesNotExist = 0x03,
        SelectedUserAlreadyExists = 0x04,
        WrongCodeOrCodeAlreadyExists = 0x05,
        TelephoneCodeAlreadyExists = 0x06,
        ChangedCodeIsTheSame = 0x07,
        OtherError = 0x08,
        CanNotArmButCanUseForceArm = 0x11,
        CanNotArm = 0x12,
        CommandAccepted = 0xFF
    }
}
