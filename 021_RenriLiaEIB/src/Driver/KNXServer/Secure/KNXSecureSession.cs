using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.KNXServer.Secure
{
    /// <summary>
    /// The client side of a KNX IP Secure session over TCP. It opens the session (SESSION_REQUEST with
    /// the client's X25519 public value); the authentication that follows (the MACs of the session
    /// response and of SESSION_AUTHENTICATE, the AES-CCM secure wrapper) is not written: no secure
    /// gateway is at hand to check it against. So a session is never established: the driver reports
    /// the failed authentication and tries again.
    /// </summary>
    public class KNXSecureSession
    {
        private readonly X25519PrivateKeyParameters mPrivateKey;

        /// <summary>A session; the bytes seed the key pair's randomness.</summary>
        public KNXSecureSession(byte[] seed)
        {
            var random = new SecureRandom();
            random.SetSeed(seed);
            mPrivateKey = new X25519PrivateKeyParameters(random);
        }

        public bool SessionEstablieshed => false;

        /// <summary>SESSION_REQUEST: the TCP control endpoint (all zero) and the client's public value.</summary>
        public byte[] SessionRequest()
        {
            var hpai = new HPAI(HostProtocol.TCP) { IPEndpoint = new System.Net.IPEndPoint(0, 0) }.GetBytes();
            var header = new FrameHeader { ServiceTypeIdentifier = Services.SESSION_REQUEST, TotalLength = (ushort)(6 + hpai.Length + 32) };
            return [.. header.GetBytes(), .. hpai, .. mPrivateKey.GeneratePublicKey().GetEncoded()];
        }

        /// <summary>The SESSION_AUTHENTICATE for the server's response: not written (see the class), so none.</summary>
        public byte[] SessionAuthenticateRequest(byte[] sessionResponse, byte[] passwordHash, byte[] authenticationCodeHash) => null;

        public byte[] WrapFrame(byte[] frame) => throw new NotSupportedException("No KNX IP Secure session is established.");

        public byte[] UnwrapFrame(byte[] frame) => throw new NotSupportedException("No KNX IP Secure session is established.");
    }
}
