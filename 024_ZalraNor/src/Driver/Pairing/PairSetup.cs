/*
 * Runs the accessory side of a three-round password-authenticated pairing. HandleM1 creates a
 * fresh setup code, salt and SRP verifier and returns the server public value. HandleM3 checks the
 * client proof against that state and returns the server proof. HandleM5 uses the shared SRP key
 * to decrypt and verify the controller's signed identity, records it, then returns the accessory's
 * own signed identity, encrypted. The SRP fields carry state between calls, so the handlers must
 * run in M1, M3, M5 order on one instance, and every failure returns a TLV error frame with
 * CloseConnection set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalraNor.Driver.Common;
using ZalraNor.Driver.Enums;
using System.Linq;
using System.Security.Cryptography;
using AronParker.Hkdf;
using NSec.Cryptography;
using BOSCommon.Log.Data;
using ZalraNor.Common;

namespace ZalraNor.Driver.Pairing
{
    internal class PairSetup
    {
        /// <summary>
        /// Starts false and is set true on every failure path; nothing in this class resets it.
        /// </summary>
        public bool CloseConnection;
        private readonly Endpoints mEndpoints;
        private string mSalt;
        private const string SrpUserName = "Pair-Setup";
        private string mPassword;
        private string mVerifier;
        /// <summary>
        /// Created in HandleM1 and read by HandleM3, so calling M3 first throws inside its try and
        /// produces an error reply.
        /// </summary>
        private SecureRemotePassword.SrpServer mSrpServer;
        private SecureRemotePassword.SrpEphemeral mServerEphemeral;
        private SecureRemotePassword.SrpSession mSrpSession;

        public PairSetup(Endpoints endpoints)
        {
            mEndpoints = endpoints;
            CloseConnection = false;
        }

        public byte[] HandleM1()
        {
            // An accessory that is already paired refuses a new setup with state 2, HTTP 403 and
            // Unavailable.
            if (mEndpoints.Paired)
            {
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.Forbidden403, ErrorCode.Unavailable);
            }

            // Only HandleM3 increments this counter, so this check blocks further attempts once
            // more than 100 proofs have failed.
            if (mEndpoints.FailedAuthAttempts > 100)
            {
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.Forbidden403, ErrorCode.MaxTries);
            }

            // The client object only derives the private key and verifier from the setup code,
            // because the accessory knows the password itself; both objects use the 3072-bit group
            // with SHA-512.
            var srpClient = new SecureRemotePassword.SrpClient(SecureRemotePassword.SrpParameters.Create3072<SHA512>());
            mSrpServer = new SecureRemotePassword.SrpServer(SecureRemotePassword.SrpParameters.Create3072<SHA512>());
            // Sixteen random bytes are kept as a hex string, and HandleM3 passes this same string
            // back to the SRP library.
            mSalt = SecureRemotePassword.SrpInteger.RandomInteger(16).ToHex();
            mPassword = SetupCode.GenerateSetupCode();
            string privateKey = srpClient.DerivePrivateKey(mSalt, SrpUserName, mPassword);
            mVerifier = srpClient.DeriveVerifier(privateKey);

            mEndpoints.Password = mPassword;
            mServerEphemeral = mSrpServer.GenerateEphemeral(mVerifier);

            List<byte> body = new List<byte>();
            body.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x02 }));
            body.AddRange(Tlv.Encode(TlvType.Salt, mSalt.ToByteArray().ToList()));
            body.AddRange(Tlv.Encode(TlvType.PublicKey, mServerEphemeral.Public.ToByteArray().ToList()));
            return HapHttpFrame.CreateFrame(body, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
        }

        public byte[] HandleM3(Dictionary<TlvType, List<byte>> tlvs)
        {
            try
            {
                // TLV bytes become uppercase hex with the dashes stripped, so {0xAB, 0x01} becomes
                // "AB01", the string form the SRP calls take.
                string clientPublicKeyHex = BitConverter.ToString(tlvs[TlvType.PublicKey].ToArray()).Replace("-", "");
                string proof = BitConverter.ToString(tlvs[TlvType.Proof].ToArray()).Replace("-", "");

                // Throws when the client proof does not match; that failure, or a missing
                // PublicKey or Proof entry, lands in the catch below.
                mSrpSession = mSrpServer.DeriveSession(mServerEphemeral.Secret, clientPublicKeyHex, mSalt, SrpUserName, mVerifier, proof);

                List<byte> body = new List<byte>();
                body.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x04 }));
                body.AddRange(Tlv.Encode(TlvType.Proof, mSrpSession.Proof.ToByteArray().ToList()));
                return HapHttpFrame.CreateFrame(body, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
            }
            catch (Exception ex)
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Error, ex.ToString());
                // Only failed proof checks count toward the limit tested in HandleM1.
                mEndpoints.FailedAuthAttempts++;
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(4, mEndpoints);
            }
        }

        public byte[] HandleM5(Dictionary<TlvType, List<byte>> tlvs)
        {
            // Rejects M5 when M3 never produced a session, or when the encrypted field cannot hold
            // even the 16-byte Poly1305 tag.
            if (mSrpSession == null || tlvs == null || !tlvs.TryGetValue(TlvType.EncryptedData, out List<byte> encryptedTlv) || encryptedTlv == null || encryptedTlv.Count < 16)
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Error, "Pair-Setup M5 received without an established session or with invalid encrypted data.");
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(6, mEndpoints);
            }

            byte[] salt = Encoding.ASCII.GetBytes("Pair-Setup-Encrypt-Salt");
            byte[] info = Encoding.ASCII.GetBytes("Pair-Setup-Encrypt-Info");
            // HKDF-SHA512 over the SRP session key gives a 32-byte ChaCha20-Poly1305 key, used
            // both to decrypt M5 and to encrypt M6.
            var hkdf = new Hkdf(HashAlgorithmName.SHA512);
            byte[] prk = hkdf.Extract(mSrpSession.Key.ToByteArray(), salt);
            byte[] sessionKey = hkdf.Expand(prk, 32, info);

            // Four zero bytes placed before the 8 ASCII bytes give the 12-byte nonce that
            // ChaCha20-Poly1305 requires.
            var nonce = Encoding.ASCII.GetBytes("PS-Msg05").ToList();
            nonce.Insert(0, 0x00);
            nonce.Insert(0, 0x00);
            nonce.Insert(0, 0x00);
            nonce.Insert(0, 0x00);

            NaCl.Core.ChaCha20Poly1305 chacha = new NaCl.Core.ChaCha20Poly1305(sessionKey);
            byte[] plaintext = new byte[tlvs[TlvType.EncryptedData].Count - 16];
            try
            {
                // The last 16 bytes are the tag. An 80-byte field splits into 64 bytes of
                // ciphertext and a 16-byte tag, matching the 64-byte plaintext buffer allocated
                // above.
                byte[] mac = tlvs[TlvType.EncryptedData].Skip(tlvs[TlvType.EncryptedData].Count - 16).ToArray();
                byte[] encryptedData = tlvs[TlvType.EncryptedData].Take(tlvs[TlvType.EncryptedData].Count - 16).ToArray();
                // Throws on a tag mismatch, and the catch returns at once, so the plaintext is
                // decoded only after it has been authenticated.
                chacha.Decrypt(nonce.ToArray(), encryptedData, mac, plaintext, null);
            }
            catch (Exception e)
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Error, e.ToString());
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(6, mEndpoints);
            }

            Dictionary<TlvType, List<byte>> subTlvs = Tlv.Decode(plaintext.ToList());
            if (subTlvs == null || !subTlvs.ContainsKey(TlvType.Identifier) || !subTlvs.ContainsKey(TlvType.PublicKey) || !subTlvs.ContainsKey(TlvType.Signature))
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Error, "Pair-Setup M5 sub-TLVs are incomplete.");
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(6, mEndpoints);
            }

            byte[] controllerSignSalt = Encoding.ASCII.GetBytes("Pair-Setup-Controller-Sign-Salt");
            byte[] controllerSignInfo = Encoding.ASCII.GetBytes("Pair-Setup-Controller-Sign-Info");

            byte[] controllerSignPrk = hkdf.Extract(mSrpSession.Key.ToByteArray(), controllerSignSalt);
            byte[] hash = hkdf.Expand(controllerSignPrk, 32, controllerSignInfo);
            // The signed message is the 32-byte HKDF output, then the controller identifier, then
            // its public key; the signature must cover exactly these bytes in this order.
            var served = hash.Concat(subTlvs[TlvType.Identifier]).Concat(subTlvs[TlvType.PublicKey]);
            // Fails when the bytes are not a valid raw Ed25519 public key, or when the signature
            // does not verify against that key.
            if (!PublicKey.TryImport(SignatureAlgorithm.Ed25519, subTlvs[TlvType.PublicKey].ToArray(), KeyBlobFormat.RawPublicKey, out PublicKey deviceLTPK)
                || !SignatureAlgorithm.Ed25519.Verify(deviceLTPK, served.ToArray(), subTlvs[TlvType.Signature].ToArray()))
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Error, $"Signature of the constructed iOSDeviceInfo does not match.");
                CloseConnection = true;
                return PairingHelpers.AuthenticationError(6, mEndpoints);
            }

            // Identifier and key are stored as uppercase hex, using the same conversion as in
            // HandleM3.
            string devicePublicKeyHex = BitConverter.ToString(subTlvs[TlvType.PublicKey].ToArray()).Replace("-", "");
            string devicePairingId = BitConverter.ToString(subTlvs[TlvType.Identifier].ToArray()).Replace("-", "");
            mEndpoints.AddUser(devicePairingId, devicePublicKeyHex, true, 1);
            mEndpoints.SetPaired(true);

            // A new Ed25519 key pair is created on each M5 that passes verification; plaintext
            // export is allowed so the private key bytes can be passed to SetAccessoryLTSK.
            var accessoryLTSK = Key.Create(SignatureAlgorithm.Ed25519, new KeyCreationParameters() { ExportPolicy = KeyExportPolicies.AllowPlaintextExport });

            try
            {
                byte[] accessoryLTPK = accessoryLTSK.Export(KeyBlobFormat.RawPublicKey);
                mEndpoints.SetAccessoryLTSK(accessoryLTSK.Export(KeyBlobFormat.RawPrivateKey));

                byte[] accessorySignSalt = Encoding.ASCII.GetBytes("Pair-Setup-Accessory-Sign-Salt");
                byte[] accessorySignInfo = Encoding.ASCII.GetBytes("Pair-Setup-Accessory-Sign-Info");

                byte[] accessorySignPrk = hkdf.Extract(mSrpSession.Key.ToByteArray(), accessorySignSalt);
                byte[] hkdfEnc = hkdf.Expand(accessorySignPrk, 32, accessorySignInfo);
                // The pairing ID is encoded as ASCII, and these same bytes are both signed and
                // sent as the Identifier.
                byte[] _accessoryPairingID = Encoding.ASCII.GetBytes(mEndpoints.AccessoryPairingID);

                // The layout mirrors the controller's message: HKDF output, then pairing ID, then
                // public key.
                var accessoryInfo = hkdfEnc.Concat(_accessoryPairingID).Concat(accessoryLTPK);
                byte[] clientProof = SignatureAlgorithm.Ed25519.Sign(accessoryLTSK, accessoryInfo.ToArray());

                List<byte> subTlvList = new List<byte>();
                subTlvList.AddRange(Tlv.Encode(TlvType.Identifier, _accessoryPairingID.ToList()));
                subTlvList.AddRange(Tlv.Encode(TlvType.PublicKey, accessoryLTPK.ToList()));
                subTlvList.AddRange(Tlv.Encode(TlvType.Signature, clientProof.ToList()));

                var m6Nonce = Encoding.ASCII.GetBytes("PS-Msg06").ToList();
                m6Nonce.Insert(0, 0x00);
                m6Nonce.Insert(0, 0x00);
                m6Nonce.Insert(0, 0x00);
                m6Nonce.Insert(0, 0x00);

                // ChaCha20 output has the same length as its input; the 16-byte tag goes into a
                // separate buffer and is appended after the ciphertext, the same layout that M5
                // was split by.
                byte[] encrypted = new byte[subTlvList.Count];
                byte[] mac = new byte[16];
                // The key is the same as for M5 but the nonce differs, so no key and nonce pair is
                // used twice.
                chacha.Encrypt(m6Nonce.ToArray(), subTlvList.ToArray(), encrypted, mac, null);

                List<byte> body = new List<byte>();
                body.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x06 }));
                body.AddRange(Tlv.Encode(TlvType.EncryptedData, encrypted.Concat(mac).ToList()));
                return HapHttpFrame.CreateFrame(body, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
            }
            finally
            {
                // Runs whether the reply is built or an exception escapes, disposing the key
                // object after its private bytes were exported.
                accessoryLTSK.Dispose();
            }
        }
    }
}
