// Stands in for AronParker.Hkdf's Hkdf (the package has no net48 build): HKDF of RFC 5869 with
// BouncyCastle's HMAC. Only the members 024 calls.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace AronParker.Hkdf
{
    /// <summary>
    /// HMAC-based extract-and-expand key derivation.
    /// </summary>
    public class Hkdf
    {
        private readonly HashAlgorithmName mHashAlgorithmName;

        /// <param name="hashAlgorithmName">SHA1, SHA256, SHA384 or SHA512.</param>
        public Hkdf(HashAlgorithmName hashAlgorithmName)
        {
            mHashAlgorithmName = hashAlgorithmName;
            CreateDigest();
        }

        /// <summary>
        /// PRK = HMAC(salt, ikm); a null or empty salt is a string of zeros as long as the hash.
        /// </summary>
        public byte[] Extract(byte[] ikm, byte[] salt = null)
        {
            var digest = CreateDigest();
            if (salt == null || salt.Length == 0)
            {
                salt = new byte[digest.GetDigestSize()];
            }
            return Hmac(digest, salt, ikm ?? Array.Empty<byte>());
        }

        /// <summary>
        /// OKM = the first length bytes of T(1) | T(2) | ..., T(i) = HMAC(prk, T(i-1) | info | i).
        /// </summary>
        public byte[] Expand(byte[] prk, int length, byte[] info = null)
        {
            var hashLength = CreateDigest().GetDigestSize();
            if (length < 0 || length > 255 * hashLength)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            info ??= Array.Empty<byte>();
            var result = new byte[length];
            var previous = Array.Empty<byte>();
            var offset = 0;
            for (byte counter = 1; offset < length; counter++)
            {
                var input = new byte[previous.Length + info.Length + 1];
                Buffer.BlockCopy(previous, 0, input, 0, previous.Length);
                Buffer.BlockCopy(info, 0, input, previous.Length, info.Length);
                input[input.Length - 1] = counter;
                previous = Hmac(CreateDigest(), prk, input);
                var count = Math.Min(previous.Length, length - offset);
                Buffer.BlockCopy(previous, 0, result, offset, count);
                offset += count;
            }
            return result;
        }

        private static byte[] Hmac(IDigest digest, byte[] key, byte[] data)
        {
            var hmac = new HMac(digest);
            hmac.Init(new KeyParameter(key));
            hmac.BlockUpdate(data, 0, data.Length);
            var output = new byte[hmac.GetMacSize()];
            hmac.DoFinal(output, 0);
            return output;
        }

        private IDigest CreateDigest()
        {
            switch (mHashAlgorithmName.Name)
            {
                case "SHA1": return new Sha1Digest();
                case "SHA256": return new Sha256Digest();
                case "SHA384": return new Sha384Digest();
                case "SHA512": return new Sha512Digest();
                default: throw new CryptographicException("Unsupported hash algorithm: " + mHashAlgorithmName.Name);
            }
        }
    }
}
