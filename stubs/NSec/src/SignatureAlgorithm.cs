// Stands in for NSec.Cryptography's SignatureAlgorithm (NSec needs libsodium and has no net48 build).
// Only the members 024 calls.
namespace NSec.Cryptography
{
    /// <summary>
    /// A digital signature algorithm; only Ed25519 is served.
    /// </summary>
    public abstract class SignatureAlgorithm
    {
        private static readonly Ed25519 sEd25519 = new Ed25519();

        /// <summary>Ed25519 (RFC 8032, pure).</summary>
        public static Ed25519 Ed25519 => sEd25519;

        /// <summary>Signs data with the private key.</summary>
        public abstract byte[] Sign(Key key, byte[] data);

        /// <summary>True when signature is publicKey's valid signature of data.</summary>
        public abstract bool Verify(PublicKey publicKey, byte[] data, byte[] signature);

        internal abstract int PublicKeySize { get; }

        internal abstract int PrivateKeySize { get; }

        internal abstract byte[] CreatePrivateKey();

        internal abstract byte[] GetPublicKey(byte[] privateKey);
    }
}
