/*
 * Extends the result base with an integer error code and a details string, so an error reply keeps
 * the shared message_id key.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class ErrorResultMessage : ResultMessageBase
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "error_code")]
        public int ErrorCode { get; set; }

        [JsonProperty(PropertyName = "details")]
        public string Details { get; set; } = string.Empty;

        #endregion
    }

    # endregion
}
