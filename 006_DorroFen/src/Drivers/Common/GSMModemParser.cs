/*
 * Tells the serial layer when received modem data forms a complete reply: IsCommandComplete
 * accepts the first length bytes of the buffer once they end with either the mEndsWith or the
 * mInput sequence.
 */
using BOSCommon.Drivers.Common;

namespace DorroFen.Drivers.Common
{
    public class GSMModemParser : ParserBase
    {
        private readonly byte[] mEndsWith = [13, 10];
        private readonly byte[] mInput = [62, 32];

        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            if (EndsWith(buffer, mEndsWith, length))
            {
                return true;
            }

            if (EndsWith(buffer, mInput, length))
            {
                return true;
            }

            return false;
        }
    }
}
