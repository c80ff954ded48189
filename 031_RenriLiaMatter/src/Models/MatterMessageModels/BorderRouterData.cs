/*
 * Maps a border router record from JSON whose keys are camelCase rather than the snake_case used
 * by most neighbouring models. Every string defaults to empty and the address list to an empty
 * list, so keys missing from the message leave empty values rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class BorderRouterData
    {
        #region PUBLIC PROPERTIES

        /// <summary>
        /// Kept as the hex text received; nothing here converts it to a number.
        /// </summary>
        [JsonProperty(PropertyName = "extAddressHex")]
        public string ExtAddressHex { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "extendedPanIdHex")]
        public string ExtendedPanIdHex { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "networkName")]
        public string NetworkName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "vendorName")]
        public string VendorName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "modelName")]
        public string ModelName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "addresses")]
        public List<string> Addresses { get; set; } = new List<string>();

        #endregion
    }

    #endregion
}
