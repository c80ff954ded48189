/*
 * Request model with the NOC and ICAC values for an update; ICACValue is declared nullable, so it
 * may be null after construction.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class UpdateNOCCommand
    {
        public UpdateNOCCommand(string nOcValue, string iCacValue)
        {
            NOCValue = nOcValue;
            ICACValue = iCacValue;
        }

        /// <summary>
        /// Octstr.
        /// </summary>
        public string NOCValue { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string? ICACValue { get; set; }
    }
}
