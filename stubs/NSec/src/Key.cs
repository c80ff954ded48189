// Stands in for NSec.Cryptography's Key (a private key held by the library). Only the members 024 calls.
using System;

namespace NSec.Cryptography
{
    /// <summary>
    /// A private key with its public key; exporting the private key needs
    /// <see cref="KeyExportPolicies.AllowPlaintextExport"/>.
    /// </summary>
    public sealed class Key : IDisposable
    {
        private byte[] mPrivateKey;
        private readonly KeyExportPolicies mExportPolicy;

        private Key(SignatureAlgorithm algorithm, byte[] privateKey, KeyExportPolicies exportPolicy)
        {
            Algorithm = algorithm;
            mPrivateKey = privateKey;
            mExportPolicy = exportPolicy;
            PublicKey = new PublicKey(algorithm, algorithm.GetPublicKey(privateKey));
        }

        /// <summary>The algorithm the key is for.</summary>
        public SignatureAlgorithm Algorithm { get; }

        /// <summary>The matching public key.</summary>
        public PublicKey PublicKey { get; }

        internal byte[] PrivateKeyBytes => mPrivateKey ?? throw new ObjectDisposedException(nameof(Key));

        /// <summary>Creates a new random key.</summary>
        public static Key Create(SignatureAlgorithm algorithm, KeyCreationParameters creationParameters = default)
        {
            return new Key(algorithm, algorithm.CreatePrivateKey(), creationParameters.ExportPolicy);
        }

        /// <summary>Imports a raw private key (the 32-byte seed for Ed25519).</summary>
        public static Key Import(SignatureAlgorithm algorithm, byte[] blob, KeyBlobFormat format, KeyCreationParameters creationParameters = default)
        {
            if (format != KeyBlobFormat.RawPrivateKey)
            {
                throw new NotSupportedException("Only raw private keys can be imported.");
            }
            if (blob == null || blob.Length != algorithm.PrivateKeySize)
            {
                throw new FormatException("The key blob has the wrong length.");
            }
            return new Key(algorithm, (byte[])blob.Clone(), creationParameters.ExportPolicy);
        }

        /// <summary>Exports the raw public key, or the raw private key when the policy allows it.</summary>
        public byte[] Export(KeyBlobFormat format)
        {
            switch (format)
            {
                case KeyBlobFormat.RawPublicKey:
                    return PublicKey.Export(format);
                case KeyBlobFormat.RawPrivateKey:
                    if ((mExportPolicy & KeyExportPolicies.AllowPlaintextExport) == 0)
                    {
                        throw new InvalidOperationException("The key can be exported only if its export policy allows it.");
                    }
                    return (byte[])PrivateKeyBytes.Clone();
                default:
                    throw new NotSupportedException("Unsupported key blob format.");
            }
        }

        /// <summary>Wipes the private key.</summary>
        public void Dispose()
        {
            if (mPrivateKey != null)
            {
                Array.Clear(mPrivateKey, 0, mPrivateKey.Length);
                mPrivateKey = null;
            }
        }
    }
}
