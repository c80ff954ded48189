using System;
using System.Text;
using Org.BouncyCastle.Crypto.Agreement.Srp;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;

namespace HomeKit.Tests
{
    /// <summary>
    /// The controller's side of HAP's SRP-6a: RFC 5054 (3072-bit group, SHA-512, user "Pair-Setup")
    /// by BouncyCastle's Srp6Client for A and S; then K = H(PAD(S)),
    /// M1 = H(H(N) xor H(g) | H(I) | s | PAD(A) | PAD(B) | K) and M2 = H(PAD(A) | M1 | K).
    /// </summary>
    public class SrpController
    {
        private const string UserName = "Pair-Setup";
        private const int PaddedLength = 384;
        private static readonly Srp6GroupParameters Group = Srp6StandardGroups.rfc5054_3072;

        private readonly Srp6Client mClient = new Srp6Client();
        private byte[] mProof;

        /// <summary>A, padded to 384 bytes (once <see cref="ComputeProof"/> ran).</summary>
        public byte[] PublicKey { get; private set; }

        /// <summary>The shared key K (once <see cref="ComputeProof"/> ran).</summary>
        public byte[] SessionKey { get; private set; }

        /// <summary>M1 for the accessory's salt and public key B and the setup code.</summary>
        public byte[] ComputeProof(byte[] salt, byte[] accessoryPublicKey, string setupCode)
        {
            mClient.Init(Group, new Sha512Digest(), HapCrypto.Random);
            PublicKey = Pad(mClient.GenerateClientCredentials(salt, Encoding.UTF8.GetBytes(UserName), Encoding.UTF8.GetBytes(setupCode)));
            var S = mClient.CalculateSecret(new BigInteger(1, accessoryPublicKey));
            SessionKey = HapCrypto.Sha512(Pad(S));

            var hN = HapCrypto.Sha512(Group.N.ToByteArrayUnsigned());
            var hG = HapCrypto.Sha512(Group.G.ToByteArrayUnsigned());
            for (var i = 0; i < hN.Length; i++)
            {
                hN[i] ^= hG[i];
            }
            mProof = HapCrypto.Sha512(hN, HapCrypto.Sha512(Encoding.UTF8.GetBytes(UserName)), salt, PublicKey, Pad(new BigInteger(1, accessoryPublicKey)), SessionKey);
            return mProof;
        }

        /// <summary>True when M2 is the accessory's proof of the same K.</summary>
        public bool VerifyAccessoryProof(byte[] accessoryProof)
        {
            var expected = HapCrypto.Sha512(PublicKey, mProof, SessionKey);
            return Convert.ToBase64String(expected) == Convert.ToBase64String(accessoryProof);
        }

        private static byte[] Pad(BigInteger value)
        {
            var raw = value.ToByteArrayUnsigned();
            var result = new byte[PaddedLength];
            Buffer.BlockCopy(raw, 0, result, PaddedLength - raw.Length, raw.Length);
            return result;
        }
    }
}
