using System;
using System.Text;
using Org.BouncyCastle.Crypto.Agreement.Srp;
using Org.BouncyCastle.Math;

namespace HomeKit.Tests
{
    /// <summary>
    /// The controller's side of HAP's SRP-6a (RFC 5054 3072-bit group, SHA-512, user "Pair-Setup"):
    /// x = H(s | H(I ":" P)), k = H(N | PAD(g)), u = H(PAD(A) | PAD(B)), S = (B - k g^x)^(a + u x),
    /// K = H(PAD(S)), M1 = H(H(N) xor H(g) | H(I) | s | PAD(A) | PAD(B) | K), M2 = H(PAD(A) | M1 | K).
    /// </summary>
    public class SrpController
    {
        private const string UserName = "Pair-Setup";
        private static readonly BigInteger N = Srp6StandardGroups.rfc5054_3072.N;
        private static readonly BigInteger G = Srp6StandardGroups.rfc5054_3072.G;
        private const int PaddedLength = 384;

        private readonly BigInteger mA;

        public SrpController()
        {
            mA = new BigInteger(1, RandomBytes(32));
            PublicKey = Pad(G.ModPow(mA, N));
        }

        /// <summary>A, padded to 384 bytes.</summary>
        public byte[] PublicKey { get; }

        /// <summary>The shared key K, once <see cref="ComputeProof"/> ran.</summary>
        public byte[] SessionKey { get; private set; }

        private byte[] mProof;

        /// <summary>M1 for the accessory's salt and public key B and the setup code.</summary>
        public byte[] ComputeProof(byte[] salt, byte[] accessoryPublicKey, string setupCode)
        {
            var B = new BigInteger(1, accessoryPublicKey);
            var bPadded = Pad(B);
            var x = new BigInteger(1, HapCrypto.Sha512(salt, HapCrypto.Sha512(Encoding.UTF8.GetBytes(UserName + ":" + setupCode))));
            var k = new BigInteger(1, HapCrypto.Sha512(Pad(N), Pad(G)));
            var u = new BigInteger(1, HapCrypto.Sha512(PublicKey, bPadded));
            var S = B.Subtract(k.Multiply(G.ModPow(x, N))).Mod(N).ModPow(mA.Add(u.Multiply(x)), N);
            SessionKey = HapCrypto.Sha512(Pad(S));

            var hN = HapCrypto.Sha512(N.ToByteArrayUnsigned());
            var hG = HapCrypto.Sha512(G.ToByteArrayUnsigned());
            for (var i = 0; i < hN.Length; i++)
            {
                hN[i] ^= hG[i];
            }
            mProof = HapCrypto.Sha512(hN, HapCrypto.Sha512(Encoding.UTF8.GetBytes(UserName)), salt, PublicKey, bPadded, SessionKey);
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

        private static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            HapCrypto.Random.NextBytes(bytes);
            return bytes;
        }
    }
}
