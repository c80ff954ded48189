/*
 * Request model holding the byte index of the fabric to remove, so indices run from 0 to 255.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class RemoveFabricCommand
    {
        public RemoveFabricCommand(byte fabricIndex)
        {
            FabricIndex = fabricIndex;
        }
        /// <summary>
        /// Uint8.
        /// </summary>
        public byte FabricIndex { get; set; }
    }
}
