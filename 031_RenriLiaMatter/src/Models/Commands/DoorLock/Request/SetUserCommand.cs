/*
 * Carries a write to a user record: the operation type, the user index, an optional name, a unique
 * ID, the status, the type and the credential rule. The constructor copies all of them without
 * checks.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetUserCommand
    {
        public SetUserCommand(DataOperationTypeEnum operationType, ushort userIndex, string? userName, uint userUniqueId, UserStatusEnum userStatus, UserTypeEnum userType, CredentialRuleEnum credentialRule)
        {
            OperationType = operationType;
            UserIndex = userIndex;
            // UserName is the only nullable member, so a request can leave the name unset; every
            // other value is a number or an enum.
            UserName = userName;
            UserUniqueId = userUniqueId;
            UserStatus = userStatus;
            UserType = userType;
            CredentialRule = credentialRule;
        }

        public DataOperationTypeEnum OperationType { get; set; }
        public ushort UserIndex { get; set; }
        public string? UserName { get; set; }
        public uint UserUniqueId { get; set; }
        public UserStatusEnum UserStatus { get; set; }
        public UserTypeEnum UserType { get; set; }
        public CredentialRuleEnum CredentialRule { get; set; }
    }
}
