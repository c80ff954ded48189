// Stands in for Rebex.Elliptic.Curve25519's Rebex.Security.Cryptography.Curve25519 (no net48 package
// here): X25519 (RFC 7748) key agreement by BouncyCastle. Only the members 024 calls.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// One X25519 key pair, made at construction, and the shared secret with a peer's public key.
    /// </summary>
    public class Curve25519
    {
        private readonly X25519PrivateKeyParameters mPrivateKey;

        /// <summary>Creates a fresh random key pair.</summary>
        public Curve25519()
        {
            mPrivateKey = new X25519PrivateKeyParameters(new SecureRandom());
        }

        /// <summary>The 32-byte public key.</summary>
        public byte[] GetPublicKey()
        {
            return mPrivateKey.GeneratePublicKey().GetEncoded();
        }

        /// <summary>
        /// The 32-byte shared secret with the peer's 32-byte public key; throws when the result
        /// is all zeros (a low-order peer key).
        /// </summary>
        public byte[] GetSharedSecret(byte[] otherPublicKey)
        {
            if (otherPublicKey == null || otherPublicKey.Length != X25519PublicKeyParameters.KeySize)
            {
                throw new CryptographicException("The public key must be 32 bytes.");
            }
            var agreement = new X25519Agreement();
            agreement.Init(mPrivateKey);
            var secret = new byte[agreement.AgreementSize];
            try
            {
                agreement.CalculateAgreement(new X25519PublicKeyParameters(otherPublicKey, 0), secret, 0);
            }
            catch (InvalidOperationException ex)
            {
                throw new CryptographicException("Invalid public key.", ex);
            }
            return secret;
        }
    }
}
