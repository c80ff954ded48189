/*
 * Lets BosHttpRequest parse a request when some of its bytes were already read from the
 * connection. FromStream(Stream, byte[]) wraps the stream so the parser first sees those bytes and
 * then the rest, and passes the stream straight through when there are none. ReceivedThenStream is
 * a forward-only, read-only Stream: it serves mReceived from mOffset until it is used up, then
 * delegates every read to the inner stream.
 */
using System;
using System.IO;

namespace BOSCommon.Services.Http
{
    public partial class BosHttpRequest
    {
        /// <summary>
        /// Reads the request as <see cref="FromStream(Stream)"/>, where <paramref name="received"/>
        /// holds the bytes already taken from the stream before it (null when none).
        /// </summary>
        public void FromStream(Stream stream, byte[] received)
        {
            FromStream(received == null || received.Length == 0 ? stream : new ReceivedThenStream(received, stream));
        }

        /// <summary>Reads the bytes already received, then the stream.</summary>
        private sealed class ReceivedThenStream : Stream
        {
            private readonly byte[] mReceived;
            private readonly Stream mStream;
            private int mOffset;

            public ReceivedThenStream(byte[] received, Stream stream)
            {
                mReceived = received;
                mStream = stream;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Once the received bytes are used up, every read goes straight to the inner
                // stream.
                if (mOffset >= mReceived.Length)
                {
                    return mStream.Read(buffer, offset, count);
                }

                // A read never mixes sources: while buffered bytes remain, only they are returned,
                // so 10 buffered bytes and count 4096 return 10, and the next call reads the
                // stream.
                var length = Math.Min(count, mReceived.Length - mOffset);
                System.Buffer.BlockCopy(mReceived, mOffset, buffer, offset, length);
                mOffset += length;
                return length;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            /// <summary>
            /// Length and position are unknown for a forward-only stream, so they throw just like
            /// seeking does.
            /// </summary>
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
