// Stands in for SecureRemotePassword's SrpClient: the members 024 calls to make a verifier
// (x = H(s | H(I ":" P)), v = g^x mod N).
using System.Text;
using Org.BouncyCastle.Math;

namespace SecureRemotePassword
{
    /// <summary>
    /// The client side of SRP-6a, as far as the server needs it to derive a verifier from a password.
    /// </summary>
    public class SrpClient
    {
        private readonly SrpParameters mParameters;

        public SrpClient(SrpParameters parameters)
        {
            mParameters = parameters;
        }

        /// <summary>x = H(salt | H(userName ":" password)), as hex.</summary>
        public string DerivePrivateKey(string salt, string userName, string password)
        {
            var identity = mParameters.Hash(Encoding.UTF8.GetBytes(userName + ":" + password));
            var x = mParameters.Hash(SrpInteger.FromHex(salt).ToByteArray(), identity);
            return SrpInteger.FromBytes(x).ToHex();
        }

        /// <summary>v = g^x mod N, as hex padded to the length of N.</summary>
        public string DeriveVerifier(string privateKey)
        {
            BigInteger x = SrpInteger.FromHex(privateKey).Value;
            var v = mParameters.Generator.Value.ModPow(x, mParameters.Prime.Value);
            return new SrpInteger(v, mParameters.PaddedLength).ToHex();
        }
    }
}
