/*
 * Request model holding the single key code to send; the constructor makes the code a required
 * argument.
 */
using RenriLia.Matter.Models.Enums.KeypadInput;

namespace RenriLia.Matter.Models.Commands.KeypadInput.Request
{
    public class SendKeyCommand
    {
        public SendKeyCommand(CecKeyCodeEnum keyCode)
        {
            KeyCode = keyCode;
        }
        public CecKeyCodeEnum KeyCode { get; set; }
    }
}
