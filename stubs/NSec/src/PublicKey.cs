// Stands in for NSec.Cryptography's PublicKey. Only the members 024 calls.
using System;

namespace NSec.Cryptography
{
    /// <summary>
    /// A public key of a signature algorithm.
    /// </summary>
    public sealed class PublicKey
    {
        internal PublicKey(SignatureAlgorithm algorithm, byte[] bytes)
        {
            Algorithm = algorithm;
            Bytes = bytes;
        }

        /// <summary>The algorithm the key is for.</summary>
        public SignatureAlgorithm Algorithm { get; }

        internal byte[] Bytes { get; }

        /// <summary>Imports a raw public key; throws FormatException when it has the wrong length.</summary>
        public static PublicKey Import(SignatureAlgorithm algorithm, byte[] blob, KeyBlobFormat format)
        {
            if (!TryImport(algorithm, blob, format, out var result))
            {
                throw new FormatException("The public key blob is not valid.");
            }
            return result;
        }

        /// <summary>Imports a raw public key; false when it has the wrong format or length.</summary>
        public static bool TryImport(SignatureAlgorithm algorithm, byte[] blob, KeyBlobFormat format, out PublicKey result)
        {
            result = null;
            if (format != KeyBlobFormat.RawPublicKey || blob == null || blob.Length != algorithm.PublicKeySize)
            {
                return false;
            }
            result = new PublicKey(algorithm, (byte[])blob.Clone());
            return true;
        }

        /// <summary>Exports the raw public key.</summary>
        public byte[] Export(KeyBlobFormat format)
        {
            if (format != KeyBlobFormat.RawPublicKey)
            {
                throw new NotSupportedException("Only raw public keys can be exported.");
            }
            return (byte[])Bytes.Clone();
        }
    }
}
