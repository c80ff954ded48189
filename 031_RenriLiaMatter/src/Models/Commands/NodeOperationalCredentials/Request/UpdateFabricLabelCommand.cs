/*
 * Request model carrying the new fabric label string, set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class UpdateFabricLabelCommand
    {
        public UpdateFabricLabelCommand(string label)
        {
            Label = label;
        }
        /// <summary>
        /// Utf8s
        /// </summary>
        public string Label { get; set; }
    }
}
