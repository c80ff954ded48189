/*
 * Holds a network-passphrase reply, an empty string when the key is absent.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.WiFiNetworkManagement;

public class NetworkPassphraseResponseCommand
{
    [JsonProperty("passphrase")]
    public string Passphrase { get; set; } = string.Empty;
}
