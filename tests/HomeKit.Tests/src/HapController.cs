/*
 * Acts as the controller side of HAP pairing against an accessory on a loopback port, so tests can
 * drive the accessory end to end. PairSetup runs the SRP exchange on a connection it closes
 * afterwards, and it stores the accessory's identifier and long-term Ed25519 key. PairVerify must
 * come after PairSetup, because it checks the accessory's signature against those stored values,
 * and it keeps its connection open with derived read and write keys. Send, WriteFrame, ReadEvent
 * and SessionClosed all work on that session, with outgoing frames numbered by the write counter
 * and incoming frames decrypted into mPlain under the read counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace HomeKit.Tests
{
    /// <summary>
    /// A HomeKit controller written from the HAP specification: pair-setup (M1-M6), pair-verify
    /// (M1-M4) and then HTTP over the encrypted session (frames of 2-byte length, ciphertext and
    /// tag; nonce = 64-bit frame counter).
    /// </summary>
    public sealed class HapController : IDisposable
    {
        private const string PairingTlv = "application/pairing+tlv8";
        private readonly int mPort;
        /// <summary>
        /// A fresh Ed25519 pair per instance, and the same key signs in both setup and verify, so
        /// both must run on one controller.
        /// </summary>
        private readonly (byte[] PrivateKey, byte[] PublicKey) mLongTermKey = HapCrypto.NewEd25519();
        private TcpClient mSession;
        private NetworkStream mSessionStream;
        private byte[] mReadKey;
        private byte[] mWriteKey;
        /// <summary>
        /// Frame counters used as nonces: each starts at 0 and advances by one per frame, so both
        /// sides must process every frame in order.
        /// </summary>
        private ulong mReadCounter;
        private ulong mWriteCounter;
        /// <summary>
        /// Decrypted bytes not yet consumed, because a frame can hold part of a response or more
        /// than one.
        /// </summary>
        private readonly Queue<byte> mPlain = new Queue<byte>();

        public HapController(int port)
        {
            mPort = port;
        }

        /// <summary>The controller's pairing identifier.</summary>
        public string PairingId { get; } = Guid.NewGuid().ToString().ToUpperInvariant();

        /// <summary>The accessory's pairing identifier and long-term public key (from M6).</summary>
        public string AccessoryPairingId { get; private set; }

        public byte[] AccessoryLongTermPublicKey { get; private set; }

        /// <summary>
        /// Runs pair-setup on a new connection; setupCode is asked for once M2 arrived (the bridge
        /// makes a new code on every M1). Returns the accessory's TLV error (null = paired) and the
        /// state it was sent in.
        /// </summary>
        public (byte? Error, byte State) PairSetup(Func<string> setupCode)
        {
            using (var client = Connect())
            {
                var stream = client.GetStream();
                // M1 carries state 1. The accessory's error and state are returned rather than
                // thrown so tests can assert refusals.
                var m2 = Post(stream, "/pair-setup", Tlv8.Encode((Tlv8.State, new byte[] { 1 }), (Tlv8.Method, new byte[] { 0 })));
                if (m2.ContainsKey(Tlv8.Error))
                {
                    return (m2[Tlv8.Error][0], m2[Tlv8.State][0]);
                }

                var srp = new SrpController();
                // The SRP proof combines the salt and public key from M2 with the setup code.
                var proof = srp.ComputeProof(m2[Tlv8.Salt], m2[Tlv8.PublicKey], setupCode());
                var m4 = Post(stream, "/pair-setup", Tlv8.Encode((Tlv8.State, new byte[] { 3 }), (Tlv8.PublicKey, srp.PublicKey), (Tlv8.Proof, proof)));
                if (m4.ContainsKey(Tlv8.Error))
                {
                    return (m4[Tlv8.Error][0], m4[Tlv8.State][0]);
                }
                // M4 carries the accessory's proof, which is checked before the controller reveals
                // its identity.
                if (!srp.VerifyAccessoryProof(m4[Tlv8.Proof]))
                {
                    throw new InvalidDataException("The accessory's SRP proof (M2) is wrong.");
                }

                // Both keys come from the SRP session key through HKDF-SHA512 with distinct
                // labels. The first encrypts M5 and M6, and the second goes into the signed data.
                var sessionKey = HapCrypto.Hkdf(srp.SessionKey, "Pair-Setup-Encrypt-Salt", "Pair-Setup-Encrypt-Info");
                var controllerX = HapCrypto.Hkdf(srp.SessionKey, "Pair-Setup-Controller-Sign-Salt", "Pair-Setup-Controller-Sign-Info");
                var id = Encoding.UTF8.GetBytes(PairingId);
                // The signed data is controllerX, then the UTF-8 pairing id, then the long-term
                // public key, in that order.
                var signature = HapCrypto.Sign(mLongTermKey.PrivateKey, controllerX.Concat(id).Concat(mLongTermKey.PublicKey).ToArray());
                var subTlv = Tlv8.Encode((Tlv8.Identifier, id), (Tlv8.PublicKey, mLongTermKey.PublicKey), (Tlv8.Signature, signature));
                // M5 and M6 use different nonce labels, so the two messages never share a nonce
                // under the same key.
                var m5 = HapCrypto.Seal(sessionKey, HapCrypto.Nonce("PS-Msg05"), subTlv);
                var m6 = Post(stream, "/pair-setup", Tlv8.Encode((Tlv8.State, new byte[] { 5 }), (Tlv8.EncryptedData, m5)));
                if (m6.ContainsKey(Tlv8.Error))
                {
                    return (m6[Tlv8.Error][0], m6[Tlv8.State][0]);
                }

                // Open throws on a bad tag, so a tampered M6 fails here before the signature
                // check.
                var accessory = Tlv8.Decode(HapCrypto.Open(sessionKey, HapCrypto.Nonce("PS-Msg06"), m6[Tlv8.EncryptedData]));
                var accessoryX = HapCrypto.Hkdf(srp.SessionKey, "Pair-Setup-Accessory-Sign-Salt", "Pair-Setup-Accessory-Sign-Info");
                var accessoryInfo = accessoryX.Concat(accessory[Tlv8.Identifier]).Concat(accessory[Tlv8.PublicKey]).ToArray();
                // The accessory signs accessoryX, its identifier and its public key, and the
                // signature is checked with the key M6 itself supplies.
                if (!HapCrypto.Verify(accessory[Tlv8.PublicKey], accessoryInfo, accessory[Tlv8.Signature]))
                {
                    throw new InvalidDataException("The accessory's M6 signature is wrong.");
                }
                // These two values are what PairVerify checks the accessory against later.
                AccessoryPairingId = Encoding.UTF8.GetString(accessory[Tlv8.Identifier]);
                AccessoryLongTermPublicKey = accessory[Tlv8.PublicKey];
                return (null, m6[Tlv8.State][0]);
            }
        }

        /// <summary>
        /// Runs pair-verify on a new connection that then stays open as the encrypted session.
        /// </summary>
        public void PairVerify()
        {
            // Unlike in PairSetup, this connection is kept and becomes the encrypted session.
            mSession = Connect();
            mSessionStream = mSession.GetStream();
            var curve = HapCrypto.NewX25519();
            var m2 = Post(mSessionStream, "/pair-verify", Tlv8.Encode((Tlv8.State, new byte[] { 1 }), (Tlv8.PublicKey, curve.PublicKey)));
            if (m2.ContainsKey(Tlv8.Error))
            {
                throw new InvalidDataException("Pair-verify M2 error " + m2[Tlv8.Error][0]);
            }
            var accessoryCurve = m2[Tlv8.PublicKey];
            // The shared secret feeds both the verify key here and the session keys derived at the
            // end.
            var shared = HapCrypto.X25519(curve.PrivateKey, accessoryCurve);
            var sessionKey = HapCrypto.Hkdf(shared, "Pair-Verify-Encrypt-Salt", "Pair-Verify-Encrypt-Info");
            var accessory = Tlv8.Decode(HapCrypto.Open(sessionKey, HapCrypto.Nonce("PV-Msg02"), m2[Tlv8.EncryptedData]));
            // The accessory must present the identity from PairSetup and sign its curve key, its
            // identifier and the controller's curve key, in that order.
            if (Encoding.UTF8.GetString(accessory[Tlv8.Identifier]) != AccessoryPairingId
                || !HapCrypto.Verify(AccessoryLongTermPublicKey, accessoryCurve.Concat(accessory[Tlv8.Identifier]).Concat(curve.PublicKey).ToArray(), accessory[Tlv8.Signature]))
            {
                throw new InvalidDataException("The accessory's pair-verify signature is wrong.");
            }

            var id = Encoding.UTF8.GetBytes(PairingId);
            // The controller's signature covers the mirror order: its own curve key, its id, then
            // the accessory's curve key.
            var signature = HapCrypto.Sign(mLongTermKey.PrivateKey, curve.PublicKey.Concat(id).Concat(accessoryCurve).ToArray());
            var m3 = HapCrypto.Seal(sessionKey, HapCrypto.Nonce("PV-Msg03"), Tlv8.Encode((Tlv8.Identifier, id), (Tlv8.Signature, signature)));
            var m4 = Post(mSessionStream, "/pair-verify", Tlv8.Encode((Tlv8.State, new byte[] { 3 }), (Tlv8.EncryptedData, m3)));
            // Any error, or any state other than 4, is treated as a refusal.
            if (m4.ContainsKey(Tlv8.Error) || m4[Tlv8.State][0] != 4)
            {
                throw new InvalidDataException("Pair-verify refused.");
            }

            // Derived only after M4 succeeds, and named from the controller's side: it reads with
            // one key and writes with the other.
            mReadKey = HapCrypto.Hkdf(shared, "Control-Salt", "Control-Read-Encryption-Key");
            mWriteKey = HapCrypto.Hkdf(shared, "Control-Salt", "Control-Write-Encryption-Key");
        }

        /// <summary>Sends one request over the encrypted session and reads its response.</summary>
        public HapResponse Send(string method, string path, string json = null)
        {
            // Each request goes out as one frame, and the response is parsed from decrypted bytes
            // as they arrive.
            var request = HapResponse.Request(method, path, "application/hap+json", json == null ? null : Encoding.UTF8.GetBytes(json));
            WriteFrame(request);
            return HapResponse.Read(ReadPlainByte);
        }

        /// <summary>Writes raw bytes as one encrypted frame (tamper tests change them after sealing).</summary>
        public void WriteFrame(byte[] plaintext, Func<byte[], byte[]> tamper = null)
        {
            // The 2-byte length is both the frame header and the additional data, so the tag also
            // covers it. BitConverter writes it in the machine's byte order.
            var aad = BitConverter.GetBytes((ushort)plaintext.Length);
            // The post-increment uses the current value, so the first frame of a session has nonce
            // counter 0.
            var frame = aad.Concat(HapCrypto.Seal(mWriteKey, HapCrypto.Nonce(mWriteCounter++), plaintext, aad)).ToArray();
            // tamper sees the full frame, including header and tag, after the counter has already
            // advanced.
            frame = tamper == null ? frame : tamper(frame);
            mSessionStream.Write(frame, 0, frame.Length);
        }

        /// <summary>Reads the next message the accessory sends on its own (an EVENT/1.0 notification).</summary>
        public HapResponse ReadEvent(TimeSpan timeout)
        {
            // The timeout applies to socket reads and is reset to 0, meaning no timeout, in the
            // finally block.
            mSession.ReceiveTimeout = (int)timeout.TotalMilliseconds;
            try
            {
                return HapResponse.Read(ReadPlainByte);
            }
            finally
            {
                mSession.ReceiveTimeout = 0;
            }
        }

        /// <summary>True when the accessory closed the session within the timeout.</summary>
        public bool SessionClosed(TimeSpan timeout)
        {
            mSession.ReceiveTimeout = (int)timeout.TotalMilliseconds;
            try
            {
                // A read returning zero bytes means the accessory closed the connection, and an
                // IOException also counts as closed.
                return mSessionStream.Read(new byte[1], 0, 1) == 0;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public void Dispose()
        {
            mSession?.Close();
        }

        /// <summary>
        /// Refills mPlain one frame at a time: a 2-byte length, then length + 16 bytes of
        /// ciphertext and tag, opened with the header as additional data. For example, a header of
        /// 5 reads 21 more bytes. A return of -1 means the stream ended mid-frame, the same end
        /// value Stream.ReadByte uses, so HapResponse.Read accepts either source.
        /// </summary>
        private int ReadPlainByte()
        {
            while (mPlain.Count == 0)
            {
                var header = ReadExactly(mSessionStream, 2);
                if (header == null)
                {
                    return -1;
                }
                var length = BitConverter.ToUInt16(header, 0);
                var sealedData = ReadExactly(mSessionStream, length + 16);
                if (sealedData == null)
                {
                    return -1;
                }
                foreach (var b in HapCrypto.Open(mReadKey, HapCrypto.Nonce(mReadCounter++), sealedData, header))
                {
                    mPlain.Enqueue(b);
                }
            }
            return mPlain.Dequeue();
        }

        private TcpClient Connect()
        {
            var client = new TcpClient();
            client.Connect("127.0.0.1", mPort);
            // A 10 s read timeout makes a silent accessory fail the test instead of hanging it.
            client.ReceiveTimeout = 10000;
            return client;
        }

        private static Dictionary<byte, byte[]> Post(NetworkStream stream, string path, byte[] tlv)
        {
            var request = HapResponse.Request("POST", path, PairingTlv, tlv);
            stream.Write(request, 0, request.Length);
            // Pairing messages travel unencrypted, so the response is read straight from the
            // socket.
            var response = HapResponse.Read(stream.ReadByte);
            // Every pairing reply must be TLV8, and any other content type is an error.
            if (response.Headers["Content-Type"] != PairingTlv)
            {
                throw new InvalidDataException("Unexpected content type " + response.Headers["Content-Type"]);
            }
            return Tlv8.Decode(response.Body);
        }

        /// <summary>
        /// Loops because Read may return fewer bytes than asked. Returns null if the stream ends
        /// before count bytes arrive.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }
    }
}
