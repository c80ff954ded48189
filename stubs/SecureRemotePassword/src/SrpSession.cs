// Stands in for SecureRemotePassword's SrpSession.
namespace SecureRemotePassword
{
    /// <summary>The outcome of a verified exchange, as hex.</summary>
    public class SrpSession
    {
        /// <summary>The shared session key K = H(S).</summary>
        public string Key { get; set; }

        /// <summary>The proof sent to the other side (M2 for the server).</summary>
        public string Proof { get; set; }
    }
}
