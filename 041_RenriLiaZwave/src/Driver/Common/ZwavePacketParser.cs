/*
 * Splits the serial byte stream into Z-Wave frames and hands each one to the driver's
 * OnReceiveAsync. Frame state lives in fields that persist between ParseAsync calls, so a frame
 * split across two reads is finished on the next read. Outside a frame, an ACK, NACK or CAN byte
 * is delivered alone as a one-byte array, and any other byte except SOF is dropped. Inside a frame
 * every byte is stored. ResetBuffer clears the state after each delivery or overrun.
 */
using BOSCommon.Drivers.Common;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Driver.Common
{
    public class ZwavePacketParser : ParserBase
    {
        public const byte SOF = 0x01;
        public const byte ACK = 0x06;
        public const byte NACK = 0x15;
        public const byte CAN = 0x18;

        #region Variables

        private readonly byte[] mBuffer;
        private bool mStartFound;
        private int mDataLength;
        private int mBufferIndex;

        #endregion Variables

        #region Methods

        public ZwavePacketParser()
            : base()
        {
            mBuffer = new byte[65536];
            mBufferIndex = 0;
            mDataLength = 0;
        }

        public override async Task ParseAsync(DriverBaseParser driver, byte[] buffer, int len)
        {
            int readIndex = 0;

            while (readIndex < len)
            {
                // Each byte is written at mBufferIndex before it is classified; while no frame has
                // started the index stays at 0, so dropped bytes are simply overwritten.
                mBuffer[mBufferIndex] = buffer[readIndex];
                byte currentByte = buffer[readIndex];

                // SOF
                if (currentByte == SOF && !mStartFound)
                {
                    mStartFound = true;
                }
                // ACK, CAN, NAK
                else if (currentByte == ACK || currentByte == CAN || currentByte == NACK)
                {
                    if (!mStartFound)
                    {
                        await driver.OnReceiveAsync(new byte[] { currentByte });
                        ResetBuffer();
                        readIndex++;
                        continue;
                    }
                }

                else if (!mStartFound)
                {
                    readIndex++;
                    continue;
                }

                if (mStartFound)
                {
                    int actualLen = mBufferIndex + 1;

                    if (mBufferIndex == 1)
                    {
                        mDataLength = currentByte;
                    }

                    // Index 1 holds the length, and the frame is complete once the buffer holds
                    // length + 2 bytes (SOF and the length byte itself); e.g. length 3 gives a
                    // 5-byte frame, delivered when its fifth byte arrives.
                    if ((mDataLength != 0) && ((actualLen == mDataLength + 2)))
                    {
                        byte[] packetBuffer = new byte[mDataLength + 2];
                        System.Array.Copy(mBuffer, packetBuffer, mDataLength + 2);
                        // Attempt to decode message
                        await driver.OnReceiveAsync(packetBuffer);

                        ResetBuffer();
                        readIndex++;
                        continue;
                    }
                }

                mBufferIndex++;

                // Running past 65536 stored bytes without completing a frame discards the partial
                // frame and asks the driver to reconnect.
                if (mBufferIndex > mBuffer.Length - 1)
                {
                    ResetBuffer();
                    driver.Reconnect("ZwavePacketParser: Buffer overrun.", 3000);
                }

                readIndex++;
            } // end while
        }

        public override void ResetBuffer()
        {
            mBufferIndex = 0;
            mStartFound = false;
            mDataLength = 0;
        }

        #endregion Methods
    }
}
