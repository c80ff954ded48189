using RenriLia.Matter.Models.Structs.AccessControl;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.AccessControl.Response
{
    /// <summary>
    /// Reply to a fabric restriction review. Token is read from the JSON key "token".
    /// </summary>
    public class ReviewFabricRestrictionsResponseCommand
    {
        [JsonProperty("token")]
        /// <summary>
        /// A unique token to identify the originating ReviewFabricRestrictions command conveying the Admin/Manage context.
        /// </summary>
        public ulong Token { get; set; }
    }
}
