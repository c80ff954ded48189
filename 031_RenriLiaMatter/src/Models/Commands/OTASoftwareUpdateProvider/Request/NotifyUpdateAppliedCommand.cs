/*
 * Request model reporting an applied update by its token string and an unsigned 32-bit software
 * version.
 */
namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Request
{
    public class NotifyUpdateAppliedCommand
    {
        public NotifyUpdateAppliedCommand(string updateToken, uint softwareVersion)
        {
            UpdateToken = updateToken;
            SoftwareVersion = softwareVersion;
        }
        public string UpdateToken { get; set; }
        public uint SoftwareVersion { get; set; }
    }
}
