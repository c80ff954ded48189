/*
 * Wraps a command in the panel's frame and matches its acknowledgement. The payload and its CRC
 * are escaped and placed between FE FE and FE 0D. An incoming command byte equal to the sent one
 * triggers OnAckAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using RenriLia.Satel.Driver.Helpers;

namespace RenriLia.Satel.Driver.Common
{
    public class SatelQueueItem : QueueItemAck
    {
        private readonly List<byte> mStartBytes;
        private readonly List<byte> mEndBytes;
        public override double AckTimeout { get => 5000; }

        public SatelQueueItem(string name, byte[] data)
        {
            mStartBytes = [0xFE, 0xFE];
            mEndBytes = [0xFE, 0x0D];
            Name = name;
            Data = PrepareCommand(data.ToList());
        }

        private byte[] PrepareCommand(List<byte> command)
        {
            var data = new List<byte>();
            data.AddRange(mStartBytes);
            // Each 0xFE gets 0xF0 inserted after it, so [0x09, 0xFE] becomes [0x09, 0xFE, 0xF0].
            data.AddRange(AddEscapeChars(command));
            // The CRC is computed over the unescaped command and is then escaped on its own.
            data.AddRange(AddEscapeChars(Helper.GenerateCrc(command)));
            data.AddRange(mEndBytes);
            return data.ToArray();
        }

        private List<byte> AddEscapeChars(List<byte> rawFrame)
        {
            List<byte> newFrame = [];
            foreach (var bbyte in rawFrame)
            {
                newFrame.Add(bbyte);
                if (bbyte == 0xFE)
                {
                    newFrame.Add(0xF0);
                }
            }
            return newFrame;
        }

        public async Task ReceivedAsync(byte command)
        {
            // Data[2] is the first command byte after the two start bytes.
            if (Data.Length > 2 && Data[2] == command)
                await OnAckAsync();
        }
    }
}
