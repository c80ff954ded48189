/*
 * Request model holding the byte value of the mode to change to.
 */
namespace RenriLia.Matter.Models.Commands.ModeBase.Request
{
    public class ChangeToModeCommand
    {
        public ChangeToModeCommand(byte newMode)
        {
            NewMode = newMode;
        }
        public byte NewMode { get; set; }
    }
}
