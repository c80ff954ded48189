/*
 * Typed model of the registration message, used to read the fixed registration text, put a stored
 * client key into it and write it back out. HelloData is the outer message and Payload holds the
 * pairing options and key. Manifest and Signed carry permission lists and identity fields, and
 * Signature holds a signature string with its version. By default Json.NET ignores text members
 * that have no property here, so a round trip through these classes drops them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.LGTV.Driver.Json.JsonHello
{
    public class HelloData
    {
        [JsonProperty(PropertyName = "id")] public string ID { get; set; }

        [JsonProperty(PropertyName = "payload")]
        public Payload Payload { get; set; }

        [JsonProperty(PropertyName = "type")] public string Type { get; set; }
    }

    public class Manifest
    {
        [JsonProperty(PropertyName = "appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty(PropertyName = "manifestVersion")]
        public int ManifestVersion { get; set; }

        [JsonProperty(PropertyName = "permissions")]
        public List<string> Permissions { get; set; }

        [JsonProperty(PropertyName = "signatures")]
        public List<Signature> Signatures { get; set; }

        [JsonProperty(PropertyName = "signed")]
        public Signed Signed { get; set; }
    }

    public class Payload
    {
        [JsonProperty(PropertyName = "forcePairing")]
        public bool ForcePairing { get; set; }

        [JsonProperty(PropertyName = "manifest")]
        public Manifest Manifest { get; set; }

        [JsonProperty(PropertyName = "pairingType")]
        public string PairingType { get; set; }

        /// <summary>
        /// Written as client-key. When the device has a stored key it is set here before sending,
        /// and the receive path looks for this same member name in replies.
        /// </summary>
        [JsonProperty(PropertyName = "client-key")]
        public string ClientKey { get; set; }
    }

    public class Signature
    {
        /// <summary>
        /// Named Signature2 because C# does not allow a member to share its enclosing class's name;
        /// the JSON name stays signature.
        /// </summary>
        [JsonProperty(PropertyName = "signature")]
        public string Signature2 { get; set; }

        [JsonProperty(PropertyName = "signatureVersion")]
        public int SignatureVersion { get; set; }
    }

    public class Signed
    {
        [JsonProperty(PropertyName = "appId")] public string AppId { get; set; }

        [JsonProperty(PropertyName = "created")]
        public string Created { get; set; }

        [JsonProperty(PropertyName = "permissions")]
        public List<string> Permissions { get; set; }

        [JsonProperty(PropertyName = "serial")]
        public string Serial { get; set; }

        [JsonProperty(PropertyName = "vendorId")]
        public string VendorId { get; set; }
    }
}
