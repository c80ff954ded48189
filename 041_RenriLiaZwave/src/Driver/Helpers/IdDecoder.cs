/*
 * Decodes a node bitmask carried in a serial frame into a list of node ids, where bit 0 of the
 * byte at startIndex stands for node 1.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.Zwave.Driver.Helpers
{
    public static class IdDecoder
    {
        public static List<byte> GetNodeIds(byte[] message, int startIndex)
        {
            List<byte> ids = new List<byte>();
            byte nodeId = 1;

            // A frame shorter than 29 bytes yields an empty list; otherwise bytes startIndex to 28
            // are read at eight ids per byte, so a first byte of 0x05 gives nodes 1 and 3.
            if (message.Length < 29)
            {
                return ids;
            }

            //only start index to 29 byte -> 232 bits + 1 extra : node 1 is id 0 not id 1
            for (int x = startIndex; x < 29; x++)
            {
                for (byte n = 0; n < 8; n++)
                {
                    if ((message[x] & (byte)Math.Pow(2, n)) == (byte)Math.Pow(2, n))
                    {
                        ids.Add(nodeId);
                    }
                    nodeId++;
                }
            }

            return ids;
        }
    }
}
