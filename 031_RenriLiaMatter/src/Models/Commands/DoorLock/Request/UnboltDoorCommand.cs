/*
 * Carries an unbolt request's PIN. The constructor parameter has the same name as the property,
 * which is why the assignment uses this.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class UnboltDoorCommand
    {
        public UnboltDoorCommand(string PINCode)
        {
            this.PINCode = PINCode;
        }

        public string PINCode { get; set; }
    }
}
