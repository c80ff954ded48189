/*
 * Error codes for server results, grouped by gaps in their values: 0-9 are general, 10-11 relate
 * to updates, and 100 and above cover ICD and OTA.
 */
namespace RenriLia.Matter.Common
{
    public enum MatterServerErrorCode
    {
        UnknownError = 0,
        NodeCommissionFailed = 1,
        NodeInterviewFailed = 2,
        NodeNotReady = 3,
        NodeNotResolving = 4,
        NodeNotExists = 5,
        VersionMismatch = 6,
        SDKStackError = 7,
        InvalidArguments = 8,
        InvalidCommand = 9,

        UpdateCheckError = 10,
        UpdateError = 11,

        IcdMultiAdmin = 100,

        OtaUploadError = 101,
    }
}
