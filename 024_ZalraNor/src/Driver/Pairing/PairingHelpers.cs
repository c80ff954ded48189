/*
 * Builds a pairing error reply: a State TLV holding the caller's state byte and an Error TLV
 * holding the error code cast to one byte, framed as pairing TLV8 over HTTP/1.1.
 */
using System.Collections.Generic;
using ZalraNor.Driver.Common;
using ZalraNor.Driver.Enums;
using BOSCommon.Node.Common;

namespace ZalraNor.Driver.Pairing
{
    public static class PairingHelpers
    {
        /// <summary>
        /// With the defaults, the reply is HTTP 200 carrying an Authentication error.
        /// </summary>
        public static byte[] AuthenticationError(byte state, NodeBase nodeBase,
            HttpStatusCode httpStatusCode = HttpStatusCode.OK200,
            ErrorCode errorCode = ErrorCode.Authentication)
        {
            List<byte> body = new List<byte>();
            body.AddRange(Tlv.Encode(TlvType.State, new List<byte> { state }));
            body.AddRange(Tlv.Encode(TlvType.Error, new List<byte> { (byte)errorCode }));
            return HapHttpFrame.CreateFrame(body, HapContentType.PairingTlv8, httpStatusCode, HttpProtocolVersion.Http11, nodeBase);
        }
    }
}
