// Stands in for SecureRemotePassword's SrpEphemeral.
namespace SecureRemotePassword
{
    /// <summary>An ephemeral key pair of one exchange, as hex.</summary>
    public class SrpEphemeral
    {
        /// <summary>The public value (B for the server), padded to the length of N.</summary>
        public string Public { get; set; }

        /// <summary>The secret exponent (b for the server).</summary>
        public string Secret { get; set; }
    }
}
