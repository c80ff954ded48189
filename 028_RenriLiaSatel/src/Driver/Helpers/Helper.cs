using System.Collections.Generic;

namespace RenriLia.Satel.Driver.Helpers
{
    /// <summary>
    /// Frame rules of the ETHM-1 protocol: FE FE, command and data with FE escaped as FE F0, crc16
    /// (high byte first, escaped too), FE 0D.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The panel's crc16 over the raw command and data: it starts at 0x147A and for each byte
        /// rotates left by one, inverts, then adds its own high byte and the data byte.
        /// </summary>
        public static List<byte> GenerateCrc(List<byte> command)
        {
            ushort crc = 0x147A;
            foreach (var b in command)
            {
                crc = (ushort)((crc << 1) | (crc >> 15));
                crc = (ushort)(crc ^ 0xFFFF);
                crc = (ushort)(crc + (crc >> 8) + b);
            }
            return [(byte)(crc >> 8), (byte)crc];
        }

        /// <summary>
        /// Command and data of a received frame (FE FE ... FE 0D) with the escapes removed, or null
        /// when the frame is cut short or its crc does not match.
        /// </summary>
        public static List<byte> DecodeFrame(IList<byte> frame)
        {
            if (frame.Count < 7 || frame[0] != 0xFE || frame[1] != 0xFE || frame[frame.Count - 2] != 0xFE || frame[frame.Count - 1] != 0x0D)
                return null;
            var body = new List<byte>();
            for (var i = 2; i < frame.Count - 2; i++)
            {
                body.Add(frame[i]);
                if (frame[i] == 0xFE && frame[i + 1] == 0xF0)
                    i++;
            }
            if (body.Count < 3)
                return null;
            var payload = body.GetRange(0, body.Count - 2);
            var crc = GenerateCrc(payload);
            return crc[0] == body[body.Count - 2] && crc[1] == body[body.Count - 1] ? payload : null;
        }
    }
}
