using System.Threading.Tasks;
using BOSCommon.Drivers.Common;

namespace BOSCommon.Drivers.Parsers
{
    /// <summary>
    /// Cuts the stream into lines ended by the given bytes; each line is handed on without them.
    /// With no end bytes every received chunk is handed on whole.
    /// </summary>
    public class LineParser : ParserBase
    {
        private readonly byte[] mEndLine;

        public LineParser(byte endLine)
            : this(new[] { endLine })
        {
        }

        public LineParser(byte[] endLine)
        {
            mEndLine = endLine ?? new byte[0];
        }

        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            return EndsWith(buffer, mEndLine, length);
        }

        public override byte[] GetLastValidCommandBytes()
        {
            var bytes = base.GetLastValidCommandBytes();
            var line = new byte[bytes.Length - mEndLine.Length];
            System.Array.Copy(bytes, line, line.Length);
            return line;
        }

        public override Task ParseAsync(DriverBaseParser driver, byte[] buffer, int len)
        {
            if (mEndLine.Length == 0)
            {
                var chunk = new byte[len];
                System.Array.Copy(buffer, chunk, len);
                return driver.OnReceiveAsync(chunk);
            }

            return base.ParseAsync(driver, buffer, len);
        }
    }
}
