/*
 * Carries the setup PIN, manual code and QR code text for a commissioning window, each a string
 * defaulting to empty. A second model pairs a parse failure reason with the raw TLV value.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class OpenCommissioningWindowData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "setup_pin_code")]
        public string SetupPinCode { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "setup_manual_code")]
        public string SetupManualCode { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "setup_qr_code")]
        public string SetupQrCode { get; set; } = string.Empty;

        #endregion
    }

    #endregion
}


namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    /// <summary>
    /// Its JSON keys are PascalCase, unlike the snake_case keys of its neighbours.
    /// </summary>
    public class ParseErrorObject
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "Reason")]
        public string Reason { get; set; } = string.Empty;

        /// <summary>
        /// Untyped, so any JSON shape under TLVValue is accepted; it is null when absent.
        /// </summary>
        [JsonProperty(PropertyName = "TLVValue")]
        public object? TLVValue { get; set; }

        #endregion
    }

    #endregion
}
