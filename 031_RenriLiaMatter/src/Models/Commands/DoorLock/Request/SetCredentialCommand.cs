/*
 * Carries a credential write: the operation type, which credential, the credential's data as a
 * string, and the index, status and type of the user it belongs to. The constructor copies all six
 * arguments unchanged.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using RenriLia.Matter.Models.Structs.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetCredentialCommand
    {
        public SetCredentialCommand(DataOperationTypeEnum operationType, CredentialStruct credential, string credentialData, ushort userIndex, UserStatusEnum userStatus, UserTypeEnum userType)
        {
            OperationType = operationType;
            Credential = credential;
            // CredentialData is kept as a plain string, with no encoding or length rule applied
            // here.
            CredentialData = credentialData;
            UserIndex = userIndex;
            UserStatus = userStatus;
            UserType = userType;
        }

        public DataOperationTypeEnum OperationType { get; set; }
        public CredentialStruct Credential { get; set; }
        public string CredentialData { get; set; }
        public ushort UserIndex { get; set; }
        public UserStatusEnum UserStatus { get; set; }
        public UserTypeEnum UserType { get; set; }
    }
}
