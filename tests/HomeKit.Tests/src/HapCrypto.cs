/*
 * Wraps the BouncyCastle calls the controller needs so each use is one line: hashing, key
 * derivation, authenticated encryption, signatures and key agreement. Keys move as raw encoded
 * byte arrays, except the X25519 private key, which stays a parameter object until X25519 uses it.
 * Seal and Open share one ChaCha20-Poly1305 routine that differs only in direction, and the nonces
 * fed to it always have 12 bytes. All new keys draw on one shared SecureRandom.
 */
using System;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace HomeKit.Tests
{
    /// <summary>
    /// The primitives a HomeKit controller needs, straight from BouncyCastle (not the bridge's
    /// stand-ins): SHA-512, HKDF-SHA512, ChaCha20-Poly1305, Ed25519, X25519.
    /// </summary>
    public static class HapCrypto
    {
        public static readonly SecureRandom Random = new SecureRandom();

        /// <summary>
        /// The parts are hashed in order as if they were one concatenated input.
        /// </summary>
        public static byte[] Sha512(params byte[][] parts)
        {
            var digest = new Sha512Digest();
            foreach (var part in parts)
            {
                digest.BlockUpdate(part, 0, part.Length);
            }
            var output = new byte[digest.GetDigestSize()];
            digest.DoFinal(output, 0);
            return output;
        }

        public static byte[] Hkdf(byte[] ikm, string salt, string info)
        {
            var generator = new HkdfBytesGenerator(new Sha512Digest());
            generator.Init(new HkdfParameters(ikm, Encoding.ASCII.GetBytes(salt), Encoding.ASCII.GetBytes(info)));
            // The output is always 32 bytes, the key size ChaCha20-Poly1305 takes.
            var output = new byte[32];
            generator.GenerateBytes(output, 0, output.Length);
            return output;
        }

        /// <summary>The 12-byte nonce: 4 zero bytes and an 8-byte label or little-endian counter.</summary>
        public static byte[] Nonce(string label)
        {
            // The label must be 8 ASCII characters to give 12 bytes; for example, "PS-Msg05" gives
            // 4 + 8 = 12.
            return new byte[4].Concat(Encoding.ASCII.GetBytes(label)).ToArray();
        }

        public static byte[] Nonce(ulong counter)
        {
            // BitConverter gives 8 bytes in machine order, so on little-endian machines counter 1
            // becomes four zeros, 01, then seven zeros.
            return new byte[4].Concat(BitConverter.GetBytes(counter)).ToArray();
        }

        /// <summary>Ciphertext followed by the 16-byte tag.</summary>
        public static byte[] Seal(byte[] key, byte[] nonce, byte[] plaintext, byte[] aad = null)
        {
            return Process(true, key, nonce, plaintext, aad);
        }

        /// <summary>Checks the tag and decrypts; throws InvalidCipherTextException on a bad tag.</summary>
        public static byte[] Open(byte[] key, byte[] nonce, byte[] sealedData, byte[] aad = null)
        {
            return Process(false, key, nonce, sealedData, aad);
        }

        public static (byte[] PrivateKey, byte[] PublicKey) NewEd25519()
        {
            var key = new Ed25519PrivateKeyParameters(Random);
            // Both keys are returned as raw encodings, the form Sign and Verify decode again.
            return (key.GetEncoded(), key.GeneratePublicKey().GetEncoded());
        }

        public static byte[] Sign(byte[] privateKey, byte[] data)
        {
            var signer = new Ed25519Signer();
            // The 0 is the offset into privateKey where the key bytes start.
            signer.Init(true, new Ed25519PrivateKeyParameters(privateKey, 0));
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        public static bool Verify(byte[] publicKey, byte[] data, byte[] signature)
        {
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(publicKey, 0));
            verifier.BlockUpdate(data, 0, data.Length);
            return verifier.VerifySignature(signature);
        }

        public static (X25519PrivateKeyParameters PrivateKey, byte[] PublicKey) NewX25519()
        {
            var key = new X25519PrivateKeyParameters(Random);
            // The private half stays a parameter object, which X25519 takes directly.
            return (key, key.GeneratePublicKey().GetEncoded());
        }

        public static byte[] X25519(X25519PrivateKeyParameters privateKey, byte[] peerPublicKey)
        {
            var agreement = new X25519Agreement();
            agreement.Init(privateKey);
            // AgreementSize gives the buffer length for the shared secret, 32 bytes for X25519.
            var secret = new byte[agreement.AgreementSize];
            agreement.CalculateAgreement(new X25519PublicKeyParameters(peerPublicKey, 0), secret, 0);
            return secret;
        }

        private static byte[] Process(bool encrypt, byte[] key, byte[] nonce, byte[] input, byte[] aad)
        {
            var cipher = new ChaCha20Poly1305();
            // A 128-bit tag, and aad may be null, as in the pairing messages.
            cipher.Init(encrypt, new AeadParameters(new KeyParameter(key), 128, nonce, aad));
            // GetOutputSize adds the 16 tag bytes when sealing and removes them when opening; for
            // example, 10 bytes seal to 26.
            var output = new byte[cipher.GetOutputSize(input.Length)];
            var length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
            // DoFinal writes the tag when sealing and checks it when opening, and it throws on a
            // mismatch before anything is returned.
            cipher.DoFinal(output, length);
            return output;
        }
    }
}
