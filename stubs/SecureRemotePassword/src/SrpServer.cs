// Stands in for SecureRemotePassword's SrpServer: the server side of SRP-6a as HAP pair-setup uses
// it (RFC 5054 padding, M1 of RFC 2945, K = H(S) with S padded to the length of N).
using System.Security;
using System.Text;
using Org.BouncyCastle.Math;

namespace SecureRemotePassword
{
    /// <summary>
    /// Makes the server's ephemeral key and checks the client's proof.
    /// </summary>
    public class SrpServer
    {
        private readonly SrpParameters mParameters;

        public SrpServer(SrpParameters parameters)
        {
            mParameters = parameters;
        }

        /// <summary>
        /// b random (32 bytes), B = k*v + g^b mod N with k = H(N | PAD(g)).
        /// </summary>
        public SrpEphemeral GenerateEphemeral(string verifier)
        {
            var b = SrpInteger.RandomInteger(32);
            var B = ComputeB(SrpInteger.FromHex(verifier).Value, b.Value);
            return new SrpEphemeral { Public = B.ToHex(), Secret = b.ToHex() };
        }

        /// <summary>
        /// Computes the session from the client's public key A and checks its proof
        /// M1 = H(H(N) xor H(g) | H(I) | s | A | B | K); throws SecurityException when A is
        /// invalid or the proof does not match. The session's proof is M2 = H(A | M1 | K).
        /// </summary>
        public SrpSession DeriveSession(string serverSecretEphemeral, string clientPublicEphemeral, string salt,
            string username, string verifier, string clientSessionProof)
        {
            var N = mParameters.Prime.Value;
            var padded = mParameters.PaddedLength;
            var b = SrpInteger.FromHex(serverSecretEphemeral).Value;
            var A = SrpInteger.FromHex(clientPublicEphemeral).Value;
            var v = SrpInteger.FromHex(verifier).Value;
            if (A.Mod(N).SignValue == 0)
            {
                throw new SecurityException("The client sent an invalid public ephemeral.");
            }

            var B = ComputeB(v, b);
            var aBytes = new SrpInteger(A, padded).ToByteArray();
            var bBytes = B.ToByteArray();
            var u = new BigInteger(1, mParameters.Hash(aBytes, bBytes));
            var S = A.Multiply(v.ModPow(u, N)).ModPow(b, N);
            var K = mParameters.Hash(new SrpInteger(S, padded).ToByteArray());

            var hN = mParameters.Hash(mParameters.Prime.ToByteArray());
            var hG = mParameters.Hash(mParameters.Generator.ToByteArray());
            for (var i = 0; i < hN.Length; i++)
            {
                hN[i] ^= hG[i];
            }
            var hI = mParameters.Hash(Encoding.UTF8.GetBytes(username));
            var M1 = mParameters.Hash(hN, hI, SrpInteger.FromHex(salt).ToByteArray(), aBytes, bBytes, K);

            var expected = SrpInteger.FromBytes(M1).ToHex();
            if (!FixedTimeEquals(expected, SrpInteger.FromHex(clientSessionProof).ToHex()))
            {
                throw new SecurityException("Invalid client session proof.");
            }

            var M2 = mParameters.Hash(aBytes, M1, K);
            return new SrpSession { Key = SrpInteger.FromBytes(K).ToHex(), Proof = SrpInteger.FromBytes(M2).ToHex() };
        }

        private SrpInteger ComputeB(BigInteger v, BigInteger b)
        {
            var N = mParameters.Prime.Value;
            var g = mParameters.Generator.Value;
            var k = new BigInteger(1, mParameters.Hash(mParameters.Prime.ToByteArray(), mParameters.Generator.Pad(mParameters.PaddedLength).ToByteArray()));
            var B = k.Multiply(v).Add(g.ModPow(b, N)).Mod(N);
            return new SrpInteger(B, mParameters.PaddedLength);
        }

        private static bool FixedTimeEquals(string a, string b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            var difference = 0;
            for (var i = 0; i < a.Length; i++)
            {
                difference |= a[i] ^ b[i];
            }
            return difference == 0;
        }
    }
}
