/*
 * Feeds boundary and damaged input to the bridge's own TLV, HTTP frame, request parser and
 * ChaCha20-Poly1305 session helpers. The results are checked through the test side's HapResponse
 * reader and the NaCl.Core cipher. Each test is independent and builds its input by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ZalraNor;
using ZalraNor.Driver.Common;
using ZalraNor.Driver.Enums;
using Xunit;

namespace HomeKit.Tests
{
    /// <summary>
    /// The bridge's codecs on bad input: TLV8 (pairing), the HTTP request and response frames, and
    /// the session cipher.
    /// </summary>
    public class TlvAndFrameCodecTests
    {
        [Fact]
        public void Tlv_LongValueIsFragmentedAndJoinedAgain()
        {
            var value = Enumerable.Range(0, 300).Select(x => (byte)x).ToList();
            var encoded = Tlv.Encode(TlvType.PublicKey, value);
            // Three hundred bytes need two items, of 255 and 45 bytes, each with a 2-byte header.
            Assert.Equal(300 + 4, encoded.Count);
            Assert.Equal(new byte[] { 3, 255 }, encoded.Take(2));
            // The second header starts after 2 + 255 bytes.
            Assert.Equal(new byte[] { 3, 45 }, encoded.Skip(257).Take(2));
            Assert.Equal(value, Tlv.Decode(encoded)[TlvType.PublicKey]);
            // An empty value yields no item at all.
            Assert.Empty(Tlv.Encode(TlvType.Proof, new System.Collections.Generic.List<byte>()));
        }

        [Fact]
        public void Tlv_TruncatedTailIsDropped()
        {
            // State 3, then a public key item that announces 10 bytes but carries 2.
            var data = new byte[] { 6, 1, 3, 3, 10, 0xAA, 0xBB }.ToList();
            // The 10 announced bytes run past the 7-byte input, so only the state item is kept.
            var decoded = Tlv.Decode(data);
            Assert.Equal(new byte[] { 3 }, decoded[TlvType.State]);
            Assert.False(decoded.ContainsKey(TlvType.PublicKey));
            // A single byte is too short for a header and decodes to nothing.
            Assert.Empty(Tlv.Decode(new byte[] { 6 }.ToList()));
        }

        [Fact]
        public void Tlv_RepeatedTypeThatIsNotAdjacentThrows()
        {
            // State, error, then state again: the repeated type isn't adjacent, so it isn't
            // joined.
            var data = new byte[] { 6, 1, 1, 7, 1, 2, 6, 1, 3 }.ToList();
            Assert.Throws<ArgumentException>(() => Tlv.Decode(data));
        }

        [Fact]
        public void HttpFrame_ChunkedBodyAndNoContent()
        {
            var node = new Endpoints();
            // 0x105 is 261 bytes. They are read back through HapResponse.Read, with
            // MemoryStream.ReadByte returning -1 at the end as that reader expects.
            var body = Enumerable.Repeat((byte)'x', 0x105).ToList();
            var frame = HapHttpFrame.CreateFrame(body, HapContentType.HapJson, HttpStatusCode.MultiStatus207, HttpProtocolVersion.Http11, node);
            var response = HapResponse.Read(new MemoryStream(frame).ReadByte);
            Assert.Equal(207, response.Status);
            Assert.Equal(body, response.Body);

            // The same body sent with 204 must produce neither a body nor a Content-Type header.
            var noContent = HapHttpFrame.CreateFrame(body, HapContentType.HapJson, HttpStatusCode.NoContent204, HttpProtocolVersion.Http11, node);
            var empty = HapResponse.Read(new MemoryStream(noContent).ReadByte);
            Assert.Equal(204, empty.Status);
            Assert.Empty(empty.Body);
            Assert.False(empty.Headers.ContainsKey("Content-Type"));
        }

        [Fact]
        public void HttpFrame_BodyOver64KiB_KeepsItsWholeChunkSize()
        {
            // An accessory list of many accessories.
            var body = Enumerable.Repeat((byte)'x', 0x10005).ToList();
            var frame = HapHttpFrame.CreateFrame(body, HapContentType.HapJson, HttpStatusCode.OK200, HttpProtocolVersion.Http11, new Endpoints());
            Assert.Equal(body, HapResponse.Read(new MemoryStream(frame).ReadByte).Body);
        }

        [Fact]
        public void HttpRequest_EmptyOrUnterminatedHeaderIsNotParsed()
        {
            var empty = new HttpRequestHAP();
            empty.FromBytes(new byte[0]);
            Assert.Null(empty.Name);

            // No blank line within the header buffer: nothing is taken as a request.
            var endless = new HttpRequestHAP();
            // A 20000-byte header line with no blank line after it.
            endless.FromBytes(Encoding.ASCII.GetBytes("GET /accessories HTTP/1.1\r\nX: " + new string('a', 20000)));
            Assert.Null(endless.Name);
            Assert.Null(endless.Data2);

            var put = new HttpRequestHAP();
            put.FromBytes(Encoding.ASCII.GetBytes("PUT /characteristics HTTP/1.1\r\nContent-Length: 2\r\n\r\n{}"));
            Assert.Equal("PUT", put.Type);
            // The name is the path without its leading slash.
            Assert.Equal("characteristics", put.Name);
            Assert.Equal("{}", Encoding.ASCII.GetString(put.Data2));
        }

        [Fact]
        public void HttpRequest_ClosedStreamOrBadRequestLineThrows()
        {
            var cut = new HttpRequestHAP();
            // The stream ends in the middle of a header.
            Assert.Throws<IOException>(() => cut.FromStream(new MemoryStream(Encoding.ASCII.GetBytes("POST /pair-setup HTTP/1.1\r\nContent-Le"))));

            var shortBody = new HttpRequestHAP();
            // Content-Length promises 5 bytes, but only 2 follow.
            Assert.Throws<IOException>(() => shortBody.FromStream(new MemoryStream(Encoding.ASCII.GetBytes("POST /pair-setup HTTP/1.1\r\nContent-Length: 5\r\n\r\n12"))));

            var badLine = new HttpRequestHAP();
            Assert.Throws<IOException>(() => badLine.FromStream(new MemoryStream(Encoding.ASCII.GetBytes("NONSENSE\r\n\r\n"))));

            var ok = new HttpRequestHAP();
            // The body is a 3-byte TLV: type 6, length 1, value 1.
            ok.FromStream(new MemoryStream(Encoding.ASCII.GetBytes("POST /pair-verify HTTP/1.1\r\nContent-Length: 3\r\n\r\n\u0006\u0001\u0001")));
            Assert.Equal("pair-verify", ok.Name);
            Assert.Equal(new byte[] { 6, 1, 1 }, ok.ReadContent());
        }

        [Fact]
        public void SessionCipher_RefusesTamperedFrame()
        {
            var key = Enumerable.Range(1, 32).Select(x => (byte)x).ToArray();
            var nonce = HapCrypto.Nonce(7UL);
            var plaintext = Encoding.ASCII.GetBytes("GET /accessories HTTP/1.1\r\n\r\n");
            // BitConverter writes the length in the machine's byte order, so on a little-endian
            // machine the low byte comes first.
            var aad = BitConverter.GetBytes((ushort)plaintext.Length);
            // The sealed data is the ciphertext followed by the tag, so splitting at the
            // plaintext's length separates the two.
            var sealedData = HapCrypto.Seal(key, nonce, plaintext, aad);

            var cipher = new NaCl.Core.ChaCha20Poly1305(key);
            var opened = new byte[plaintext.Length];
            cipher.Decrypt(nonce, sealedData.Take(plaintext.Length).ToArray(), sealedData.Skip(plaintext.Length).ToArray(), opened, aad);
            Assert.Equal(plaintext, opened);

            var tag = sealedData.Skip(plaintext.Length).ToArray();
            tag[0] ^= 1;
            Assert.Throws<CryptographicException>(() => cipher.Decrypt(nonce, sealedData.Take(plaintext.Length).ToArray(), tag, opened, aad));
            // The same data under the nonce for counter 8 also fails authentication.
            Assert.Throws<CryptographicException>(() => cipher.Decrypt(HapCrypto.Nonce(8UL), sealedData.Take(plaintext.Length).ToArray(), sealedData.Skip(plaintext.Length).ToArray(), opened, aad));
            // The cipher's constructor refuses a 16-byte key.
            Assert.Throws<CryptographicException>(() => new NaCl.Core.ChaCha20Poly1305(new byte[16]));
        }
    }
}
