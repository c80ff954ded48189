using System;
using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// Cuts a received byte stream into commands: bytes are collected until
    /// <see cref="IsCommandComplete"/> says the buffer holds a whole command, which is then handed
    /// to the driver's OnReceiveAsync.
    /// </summary>
    public class ParserBase
    {
        private byte[] mBuffer = new byte[4096];
        private int mLength;

        /// <summary>Bytes a command starts with; used when <see cref="CheckStartBytes"/> is true.</summary>
        public virtual byte[] StartBytes => Array.Empty<byte>();

        /// <summary>When true, bytes that do not begin with <see cref="StartBytes"/> are dropped.</summary>
        public virtual bool CheckStartBytes => false;

        /// <summary>
        /// True when the first <paramref name="length"/> bytes of <paramref name="buffer"/> form a
        /// whole command.
        /// </summary>
        public virtual bool IsCommandComplete(byte[] buffer, int length)
        {
            return length > 0;
        }

        /// <summary>
        /// The command just found complete; by default the whole collected buffer.
        /// </summary>
        public virtual byte[] GetLastValidCommandBytes()
        {
            var bytes = new byte[mLength];
            Array.Copy(mBuffer, bytes, mLength);
            return bytes;
        }

        /// <summary>
        /// Forgets the collected bytes.
        /// </summary>
        public virtual void ResetBuffer()
        {
            mLength = 0;
        }

        /// <summary>
        /// Feeds received bytes one by one and hands every complete command to the driver.
        /// </summary>
        public virtual async Task ParseAsync(DriverBaseParser driver, byte[] buffer, int len)
        {
            for (var i = 0; i < len; i++)
            {
                if (mLength == mBuffer.Length)
                {
                    Array.Resize(ref mBuffer, mBuffer.Length * 2);
                }

                mBuffer[mLength++] = buffer[i];

                if (CheckStartBytes && !StartsWithStartBytes())
                {
                    DropFirstByte();
                    continue;
                }

                if (IsCommandComplete(mBuffer, mLength))
                {
                    var command = GetLastValidCommandBytes();
                    ResetBuffer();
                    await driver.OnReceiveAsync(command);
                }
            }
        }

        /// <summary>
        /// True when the first <paramref name="length"/> bytes of <paramref name="buffer"/> end
        /// with <paramref name="pattern"/>.
        /// </summary>
        public bool EndsWith(byte[] buffer, byte[] pattern, int length)
        {
            if (pattern == null || pattern.Length == 0 || length < pattern.Length)
            {
                return false;
            }

            for (var i = 0; i < pattern.Length; i++)
            {
                if (buffer[length - pattern.Length + i] != pattern[i])
                {
                    return false;
                }
            }

            return true;
        }

        private bool StartsWithStartBytes()
        {
            var start = StartBytes;
            for (var i = 0; i < start.Length && i < mLength; i++)
            {
                if (mBuffer[i] != start[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void DropFirstByte()
        {
            Array.Copy(mBuffer, 1, mBuffer, 0, mLength - 1);
            mLength--;
        }
    }
}
