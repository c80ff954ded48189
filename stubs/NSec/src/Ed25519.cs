// Stands in for NSec.Cryptography's Ed25519: signatures by BouncyCastle's Ed25519 (RFC 8032).
using System;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace NSec.Cryptography
{
    /// <summary>
    /// Ed25519: 32-byte private keys (the seed), 32-byte public keys, 64-byte signatures.
    /// </summary>
    public sealed class Ed25519 : SignatureAlgorithm
    {
        /// <summary>
        /// Signs and verifies through BouncyCastle's Ed25519Signer and derives public keys from the
        /// 32-byte seed. Data is a byte array here, so null data throws, where NSec's span
        /// parameter treats null as empty.
        /// </summary>
        internal Ed25519()
        {
        }

        internal override int PublicKeySize => Ed25519PublicKeyParameters.KeySize;

        internal override int PrivateKeySize => Ed25519PrivateKeyParameters.KeySize;

        public override byte[] Sign(Key key, byte[] data)
        {
            if (key == null || !ReferenceEquals(key.Algorithm, this))
            {
                throw new ArgumentException("The key is not an Ed25519 key.", nameof(key));
            }
            var signer = new Ed25519Signer();
            signer.Init(true, new Ed25519PrivateKeyParameters(key.PrivateKeyBytes, 0));
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        public override bool Verify(PublicKey publicKey, byte[] data, byte[] signature)
        {
            if (publicKey == null || !ReferenceEquals(publicKey.Algorithm, this))
            {
                throw new ArgumentException("The key is not an Ed25519 key.", nameof(publicKey));
            }
            if (signature == null || signature.Length != Ed25519PrivateKeyParameters.SignatureSize)
            {
                return false;
            }
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(publicKey.Bytes, 0));
            verifier.BlockUpdate(data, 0, data.Length);
            return verifier.VerifySignature(signature);
        }

        internal override byte[] CreatePrivateKey()
        {
            return new Ed25519PrivateKeyParameters(new SecureRandom()).GetEncoded();
        }

        internal override byte[] GetPublicKey(byte[] privateKey)
        {
            return new Ed25519PrivateKeyParameters(privateKey, 0).GeneratePublicKey().GetEncoded();
        }
    }
}
