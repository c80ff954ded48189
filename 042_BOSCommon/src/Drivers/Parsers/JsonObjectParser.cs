using BOSCommon.Drivers.Common;

namespace BOSCommon.Drivers.Parsers
{
    /// <summary>
    /// Cuts the stream into JSON objects: a command is complete when the braces opened by its first
    /// '{' are all closed (braces inside strings do not count). Bytes before the first '{' are
    /// dropped.
    /// </summary>
    public class JsonObjectParser : ParserBase
    {
        public override byte[] StartBytes => new[] { (byte)'{' };

        public override bool CheckStartBytes => true;

        private int mScanned;
        private int mDepth;
        private bool mInString;
        private bool mEscaped;

        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            // Only the bytes added since the last call are scanned.
            if (length < mScanned)
            {
                ResetState();
            }

            for (; mScanned < length; mScanned++)
            {
                var c = (char)buffer[mScanned];
                if (mInString)
                {
                    if (mEscaped)
                        mEscaped = false;
                    else if (c == '\\')
                        mEscaped = true;
                    else if (c == '"')
                        mInString = false;
                    continue;
                }

                if (c == '"')
                    mInString = true;
                else if (c == '{')
                    mDepth++;
                else if (c == '}')
                    mDepth--;
            }

            return length > 0 && mDepth == 0;
        }

        public override void ResetBuffer()
        {
            base.ResetBuffer();
            ResetState();
        }

        private void ResetState()
        {
            mScanned = 0;
            mDepth = 0;
            mInString = false;
            mEscaped = false;
        }
    }
}
