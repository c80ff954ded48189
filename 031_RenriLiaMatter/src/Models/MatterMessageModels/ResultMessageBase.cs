/*
 * Base for result replies, holding only the message id string under message_id; the error and
 * success results extend it.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class ResultMessageBase
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "message_id")]
        public string MessageId { get; set; } = string.Empty;

        #endregion
    }

    # endregion
}
