/*
 * Carries a 32-bit stay-active duration and a 32-bit TimeoutMs for a keep-active request, each
 * copied from its constructor argument.
 */
namespace RenriLia.Matter.Models.Commands.BridgeDeviceBasicInformation
{
    public class KeepActiveCommand
    {
        public KeepActiveCommand(
            uint stayActiveDuration,
            uint timeoutMs)
        {
            StayActiveDuration = stayActiveDuration;
            TimeoutMs = timeoutMs;
        }

        public uint StayActiveDuration { get; set; }
        public uint TimeoutMs { get; set; }
    }
}
