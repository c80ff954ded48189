/*
 * Extends the result base with the reply payload as an unparsed JToken, which is null when the
 * message carries no result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class SuccessResultMessage : ResultMessageBase
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "result")]
        public JToken? Result { get; set; }

        #endregion
    }

    #endregion
}
