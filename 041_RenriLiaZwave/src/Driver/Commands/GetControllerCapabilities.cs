/*
 * Asks the controller for its capability byte and turns it into readable text. The reply's byte at
 * offset 4 is tested against the ControllerCapabilities flags, the text is handed to the device,
 * and the item is resumed.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class GetControllerCapabilities : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.GetControllerCapabilities; } }

        public enum ControllerCapabilities
        {
            IsSecondary = 0x01,
            OnOtherNetwork = 0x02,
            NodeidServerPresent = 0x04,
            IsRealPrimary = 0x08,
            IsSUC = 0x10
        }
        public GetControllerCapabilities()
        {
            Data = CreateRequestBytes(Command);
        }

        public override async Task CheckResponseAsync(byte[] data)
        {

            var result = "";
            // Example: 0x14 sets NodeidServerPresent and IsSUC and gives "SIS Controller - SUC
            // Controller", while 0x01 gives "No SIS on this network - Secondary controller".
            var capabilities = data[4];

            // IsSecondary is reported only in the branch without NodeidServerPresent, and
            // IsRealPrimary only in the branch with it.
            if ((capabilities & (int)ControllerCapabilities.NodeidServerPresent) != 0)
            {
                result += "SIS Controller";
                if ((capabilities & (int)ControllerCapabilities.IsSUC) != 0)
                {
                    result += " - SUC Controller";
                }

                if ((capabilities & (int)ControllerCapabilities.OnOtherNetwork) != 0)
                {
                    result += " - Using home ID from another network.";
                }

                if ((capabilities & (int)ControllerCapabilities.IsRealPrimary) != 0)
                {
                    result += " - Was primary before SIS was added.";
                }
            }
            else
            {
                result += "No SIS on this network";

                result += ((capabilities & (int)ControllerCapabilities.IsSecondary) != 0) ? " - Secondary controller" : " - Primary controller";
                if ((capabilities & (int)ControllerCapabilities.IsSUC) != 0)
                {
                    result += " - SUC Controller";
                }
                if ((capabilities & (int)ControllerCapabilities.OnOtherNetwork) != 0)
                {
                    result += " - Using home ID from another network.";
                }

            }
            // If Device is null the text is dropped, but the item is still resumed.
            ZwaveDriver.Device?.OnControllerCapabilitiesReceive(result);
            await ResumeAsync();
        }
        
    }
}
