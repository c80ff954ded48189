using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Devices.Scenarios;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The TCP remote protocol of a Samsung TV node (on its own root, address 127.0.0.7) against a
    /// plain socket on port 55000: the frames it sends and how it takes the TV's pairing answers.
    /// </summary>
    public sealed class SamsungTVFrameTests : IDisposable
    {
        private static readonly byte[] Allowed = { 0x64, 0x00, 0x01, 0x00 };
        private readonly TcpListener mListener = new TcpListener(IPAddress.Parse("127.0.0.7"), 55000);
        private readonly RenriLia.SamsungTV.SamsungTV mTv = new RenriLia.SamsungTV.SamsungTV { Address = "127.0.0.7" };
        private readonly NodeHost mRoot;

        public SamsungTVFrameTests()
        {
            mListener.Start();
            mRoot = NodeHost.CreateRoot("TV", mTv, null, null);
        }

        [Fact]
        public async Task Auth_and_key_frames_and_the_allowed_answer()
        {
            await mRoot.StartTreeAsync();
            using var tv = await mListener.AcceptTcpClientAsync();
            var stream = tv.GetStream();

            // 00, "iphone.iapp.samsung" with a 2-byte length, the payload length, 00, then 64 00 and
            // the base64 ip, id and name, each with a 2-byte length.
            var auth = new BinaryReader(new MemoryStream(ReadFrame(stream)));
            Assert.Equal(0x64, auth.ReadByte());
            Assert.Equal(0x00, auth.ReadByte());
            Assert.Equal(mTv.Url, Base64Field(auth));
            Assert.Equal(mTv.Url, Base64Field(auth));
            Assert.Equal("bOS", Base64Field(auth));

            // "Wait" (the prompt is on screen) and a frame cut short leave the node unconnected.
            Write(stream, new byte[] { 0x0a, 0x00, 0x02, 0x00, 0x00, 0x00 });
            var cut = Frame(Allowed);
            stream.Write(cut, 0, cut.Length - 1);
            await Task.Delay(500);
            Assert.False(mTv.Connected);

            Write(stream, Allowed);
            await Wait.UntilAsync(() => mTv.Connected && mTv.Power, 5000, "the allowed answer");

            mTv.SendKey(RenriLia.SamsungTV.Common.Keycode.KEY_MUTE);
            var key = new BinaryReader(new MemoryStream(ReadFrame(stream)));
            Assert.Equal(new byte[] { 0, 0, 0 }, key.ReadBytes(3));
            Assert.Equal("KEY_MUTE", Base64Field(key));
        }

        [Fact]
        public async Task Denied_and_timeout_answers_drop_the_connection_and_pair_again()
        {
            await mRoot.StartTreeAsync();
            foreach (var answer in new[] { new byte[] { 0x64, 0x00, 0x00, 0x00 }, new byte[] { 0x65, 0x00 } })
            {
                using var refused = await mListener.AcceptTcpClientAsync();
                ReadFrame(refused.GetStream());
                Write(refused.GetStream(), answer);
                Assert.Equal(0, refused.GetStream().Read(new byte[1], 0, 1));
                Assert.False(mTv.Connected);
            }

            using var tv = await mListener.AcceptTcpClientAsync();
            ReadFrame(tv.GetStream());
            Write(tv.GetStream(), Allowed);
            await Wait.UntilAsync(() => mTv.Connected, 5000, "the third try to pair");
        }

        public void Dispose()
        {
            mTv.DisconnectAsync().Wait();
            mListener.Stop();
        }

        /// <summary>Reads one frame the node sent and returns its payload.</summary>
        private static byte[] ReadFrame(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Assert.Equal(0x00, reader.ReadByte());
            Assert.Equal("iphone.iapp.samsung", Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadUInt16())));
            return reader.ReadBytes(reader.ReadUInt16());
        }

        private static string Base64Field(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadUInt16()))));
        }

        /// <summary>A TV's answer: 00, "iapp.samsung" and the token, each with a 2-byte length.</summary>
        private static byte[] Frame(byte[] token)
        {
            var app = Encoding.ASCII.GetBytes("iapp.samsung");
            return new byte[] { 0x00, (byte)app.Length, 0x00 }.Concat(app).Concat(new byte[] { (byte)token.Length, 0x00 }).Concat(token).ToArray();
        }

        private static void Write(Stream stream, byte[] token)
        {
            var frame = Frame(token);
            stream.Write(frame, 0, frame.Length);
        }
    }
}
