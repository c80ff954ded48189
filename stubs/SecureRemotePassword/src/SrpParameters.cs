// Stands in for SecureRemotePassword's SrpParameters (the package has no net48 build). Only the
// members 024 calls: the RFC 5054 3072-bit group with a chosen hash.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Agreement.Srp;

namespace SecureRemotePassword
{
    /// <summary>
    /// The group (N, g) and the hash of an SRP-6a exchange.
    /// </summary>
    public class SrpParameters
    {
        private readonly Func<HashAlgorithm> mCreateHash;

        private SrpParameters(SrpInteger prime, SrpInteger generator, Func<HashAlgorithm> createHash)
        {
            Prime = prime;
            Generator = generator;
            mCreateHash = createHash;
        }

        /// <summary>The safe prime N.</summary>
        public SrpInteger Prime { get; }

        /// <summary>The generator g.</summary>
        public SrpInteger Generator { get; }

        /// <summary>Bytes of N: every ephemeral key and secret is padded to it.</summary>
        public int PaddedLength => Prime.ByteLength;

        /// <summary>The 3072-bit group of RFC 5054 (g = 5) hashed with T (e.g. SHA512).</summary>
        public static SrpParameters Create3072<T>() where T : HashAlgorithm
        {
            var group = Srp6StandardGroups.rfc5054_3072;
            Func<HashAlgorithm> createHash = () => HashAlgorithm.Create(typeof(T).Name)
                ?? throw new CryptographicException("Unknown hash algorithm " + typeof(T).Name);
            return new SrpParameters(new SrpInteger(group.N), new SrpInteger(group.G), createHash);
        }

        /// <summary>Hash of the parts, each as bytes (strings as UTF-8), joined.</summary>
        internal byte[] Hash(params byte[][] parts)
        {
            using (var hash = mCreateHash())
            {
                foreach (var part in parts)
                {
                    hash.TransformBlock(part, 0, part.Length, null, 0);
                }
                hash.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                return hash.Hash;
            }
        }
    }
}
