/*
 * Runs the accessory side of pair verify for one connection. HandleM1 takes the controller's
 * Curve25519 public key, derives a shared secret and a session key, and replies with its own
 * signed identity encrypted under that key. HandleM3 decrypts the controller's signed identity,
 * looks up the paired user, checks the signature, then derives the two traffic keys. HandleM1 must
 * run first on the same instance, because HandleM3 reuses its shared secret, session key and
 * public keys. Every failure sets IsError and returns an error frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AronParker.Hkdf;
using ZalraNor.Common;
using ZalraNor.Driver.Common;
using ZalraNor.Driver.Enums;
using NaCl.Core;
using NSec.Cryptography;
using Rebex.Security.Cryptography;
using ChaCha20Poly1305 = NaCl.Core.ChaCha20Poly1305;

namespace ZalraNor.Driver.Pairing;

internal class PairVerify(Endpoints endpoints)
{
    public byte[] AccessoryToControllerKey;
    public byte[] ControllerToAccessoryKey;
    public User? User;
    public bool IsError;
    private readonly Endpoints mEndpoints = endpoints;
    private byte[] mSharedSecret;
    private byte[] mSessionKey;
    private byte[] mCurvePublicKey;
    private byte[] mIosDeviceCurve25519PublicKey;

    public byte[] HandleM1(Dictionary<TlvType, List<byte>> tlvs)
    {
        // Curve25519 public keys are 32 bytes, so anything else is rejected before key agreement.
        if (!tlvs.TryGetValue(TlvType.PublicKey, out List<byte> iosPublicKey) || iosPublicKey.Count != 32)
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Service, "Public key is missing or has an invalid length.");
            IsError = true;
            // The 2 is the same state number that the M2 reply below carries.
            return PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        mIosDeviceCurve25519PublicKey = iosPublicKey.ToArray();
        Curve25519 cur25 = new Curve25519();
        mCurvePublicKey = cur25.GetPublicKey();
        // This instance's public key goes back to the controller in M2, and its shared secret with
        // the controller's key feeds both key derivations.
        mSharedSecret = cur25.GetSharedSecret(mIosDeviceCurve25519PublicKey);
        byte[] accPairingID = Encoding.ASCII.GetBytes(mEndpoints.AccessoryPairingID);
        // The signed data is the accessory public key, then the pairing id, then the controller
        // public key; a signature check only passes if the data is rebuilt in this order.
        byte[] accessoryInfo = mCurvePublicKey.Concat(accPairingID.ToList())
            .Concat(mIosDeviceCurve25519PublicKey).ToArray();
        Ed25519 algorithm = SignatureAlgorithm.Ed25519;
        using Key key = Key.Import(
            algorithm,
            mEndpoints.AccessoryLTSK.ToByteArray(),
            KeyBlobFormat.RawPrivateKey);
        byte[] signature = algorithm.Sign(key, accessoryInfo);
        List<byte> subTlv = new List<byte>();
        subTlv.AddRange(Driver.Common.Tlv.Encode(TlvType.Identifier, accPairingID.ToList()));
        subTlv.AddRange(Driver.Common.Tlv.Encode(TlvType.Signature, signature.ToList()));
        byte[] salt = Encoding.ASCII.GetBytes("Pair-Verify-Encrypt-Salt");
        byte[] info = Encoding.ASCII.GetBytes("Pair-Verify-Encrypt-Info");
        Hkdf hkdf = new Hkdf(HashAlgorithmName.SHA512);
        byte[] prk = hkdf.Extract(mSharedSecret, salt);
        // HKDF-SHA512 over the shared secret, with these salt and info strings, yields the 32-byte
        // ChaCha20-Poly1305 key for the M2 and M3 payloads.
        mSessionKey = hkdf.Expand(prk, 32, info);
        List<byte> nonce = Encoding.ASCII.GetBytes("PV-Msg02").ToList();
        // Four zero bytes placed before the 8-byte label make the 12-byte nonce that the cipher
        // takes.
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);
        ChaCha20Poly1305 cp = new ChaCha20Poly1305(mSessionKey);
        byte[] encSubTlv = new byte[subTlv.Count];
        byte[] tag = new byte[16];
        // The ciphertext has the same length as the plaintext, and the 16-byte tag is appended
        // after it in the EncryptedData item.
        cp.Encrypt(nonce.ToArray(), subTlv.ToArray(), encSubTlv, tag);

        List<byte> m2 = new List<byte>();
        m2.AddRange(Driver.Common.Tlv.Encode(TlvType.State, [2]));
        m2.AddRange(Driver.Common.Tlv.Encode(TlvType.EncryptedData, encSubTlv.Concat(tag).ToList()));
        m2.AddRange(Driver.Common.Tlv.Encode(TlvType.PublicKey, mCurvePublicKey.ToList()));
        return HapHttpFrame.CreateFrame(m2, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
    }

    public byte[] HandleM3(Dictionary<TlvType, List<byte>> tlvs)
    {
        List<byte> nonce = Encoding.ASCII.GetBytes("PV-Msg03").ToList();
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);
        nonce.Insert(0, 0);

        // A missing session key means HandleM1 has not succeeded on this instance; 16 bytes is the
        // minimum because the tag alone takes that much.
        if (mSessionKey == null || !tlvs.TryGetValue(TlvType.EncryptedData, out List<byte> encryptedData) || encryptedData.Count < 16)
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Service, "Encrypted data is missing or too short.");
            IsError = true;
            return PairingHelpers.AuthenticationError(4, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        ChaCha20Poly1305 cp = new ChaCha20Poly1305(mSessionKey);
        byte[] decSubTlv = new byte[encryptedData.Count - 16];
        // The last 16 bytes are the tag, and everything before them is ciphertext.
        byte[] tag = encryptedData.Skip(encryptedData.Count - 16).ToArray();
        try
        {
            // Any exception from decryption ends verify with the same authentication error.
            cp.Decrypt(nonce.ToArray(), encryptedData.Take(encryptedData.Count - 16).ToArray(),
                tag, decSubTlv);
        }
        catch (Exception ex)
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.NorsavanHome, ex.ToString());
            IsError = true;
            return PairingHelpers.AuthenticationError(4, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        var subTlv = Driver.Common.Tlv.Decode(decSubTlv.ToList());
        if (!subTlv.ContainsKey(TlvType.Identifier) || !subTlv.ContainsKey(TlvType.Signature))
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Service, "Identifier or signature is missing.");
            IsError = true;
            return PairingHelpers.AuthenticationError(4, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        // The identifier bytes become uppercase hex without dashes, the form used for the user
        // lookup; for example, the bytes 0x4A 0x3F give "4A3F".
        string iOsPairingIdText = BitConverter.ToString(subTlv[TlvType.Identifier].ToArray()).Replace("-", string.Empty);
        User = mEndpoints.GetUserByPairingId(iOsPairingIdText);

        if (User == null)
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Service, "User is not authenticated.");
            IsError = true;
            return PairingHelpers.AuthenticationError(4, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        // The controller's signed data mirrors the accessory's order: controller public key,
        // identifier, then accessory public key. It is checked against that user's stored
        // long-term key.
        byte[] iosInfoTextBytes = mIosDeviceCurve25519PublicKey.Concat(subTlv[TlvType.Identifier]).Concat(mCurvePublicKey).ToArray();
        PublicKey requestPublicKey = PublicKey.Import(SignatureAlgorithm.Ed25519, User.DeviceLTPK.ToByteArray(), KeyBlobFormat.RawPublicKey);

        if (!SignatureAlgorithm.Ed25519.Verify(requestPublicKey, iosInfoTextBytes, subTlv[TlvType.Signature].ToArray()))
        {
            mEndpoints.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Service, "Signature does not match.");
            IsError = true;
            return PairingHelpers.AuthenticationError(4, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
        }

        byte[] saltControl = Encoding.ASCII.GetBytes("Control-Salt");
        byte[] infoRead = Encoding.ASCII.GetBytes("Control-Read-Encryption-Key");
        byte[] infoWrite = Encoding.ASCII.GetBytes("Control-Write-Encryption-Key");
        Hkdf hkdfControl = new Hkdf(HashAlgorithmName.SHA512);
        // Both traffic keys come from the same shared secret under a new salt and differ only in
        // their info string.
        byte[] keyControl = hkdfControl.Extract(mSharedSecret, saltControl);
        byte[] outputRead = hkdfControl.Expand(keyControl, 32, infoRead);
        byte[] outputWrite = hkdfControl.Expand(keyControl, 32, infoWrite);

        // The read key is stored for accessory-to-controller traffic, and the write key for
        // controller-to-accessory traffic.
        AccessoryToControllerKey = outputRead;
        ControllerToAccessoryKey = outputWrite;

        List<byte> m4 = new List<byte>();
        // M4 carries only the state and no encrypted payload.
        m4.AddRange(Driver.Common.Tlv.Encode(TlvType.State, [4]));
        return HapHttpFrame.CreateFrame(m4, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
    }
}
