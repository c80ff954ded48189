/*
 * Request model carrying the update token string and the unsigned 32-bit new version for applying
 * an update.
 */
namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Request
{
    public class ApplyUpdateRequestCommand
    {
        public ApplyUpdateRequestCommand(string updateToken, uint newVersion)
        {
            UpdateToken = updateToken;
            NewVersion = newVersion;
        }
        public string UpdateToken { get; set; }
        public uint NewVersion { get; set; }
    }
}
