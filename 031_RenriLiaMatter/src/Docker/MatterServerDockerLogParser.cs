/*
 * Turns the Matter server container's raw output lines into debug log messages on the MatterServer
 * node. Each line is stripped of ANSI color codes; a line beginning with a timestamp and level
 * starts a new entry after flushing the previous one, while other lines are appended to the open
 * entry or, if none is open, logged on their own. An entry is written only when the next headed
 * line arrives, so the most recent entry stays buffered until then. The instance holds that
 * pending entry, so one instance serves one output stream.
 */
using System.Text.RegularExpressions;
using BOSCommon.Log.Data;

namespace RenriLia.Matter.Docker
{
    public class MatterServerDockerLogParser
    {
        private MatterServer _matterServer;

        public MatterServerDockerLogParser(MatterServer matterServer)
        {
            _matterServer = matterServer;
        }
        /// <summary>
        /// Entry being collected; stays non-null after the first headed line until the next one
        /// flushes it.
        /// </summary>
        private LogEntry? _current;

        public void WriteLog(string line)
        {
            // Blank lines are dropped even inside a stack trace, so they never appear in a
            // continuation.
            if (string.IsNullOrWhiteSpace(line))
                return;

            // Strip common ANSI escape color sequences
            line = AnsiEscapeRegex.Replace(line, string.Empty);

            var match = LineRegex.Match(line);
            if (match.Success)
            {
                // Flushing first keeps entries in arrival order before the new headed line
                // replaces the pending one.
                Flush();
                _current = new LogEntry
                {
                    Timestamp = match.Groups["ts"].Value,
                    LogLevel = match.Groups["level"].Value,
                    Source = match.Groups["source"].Value,
                    Message = match.Groups["msg"].Value
                };
                return;
            }

            // Continuation (stack trace lines, etc.)
            if (_current != null)
            {
                _current.Message += "\n" + line;
                return;
            }

            // Reached only before any headed line has been seen, so such output is logged as is
            // under the Matter type.
            _matterServer.LogDebugMessage(DebugLogSourceType.Matter, line);
        }

        private void Flush()
        {
            if (_current == null)
                return;

            DebugLogSourceType messageType = DetermineMessageType(_current.LogLevel);
            // The timestamp and level are dropped from the text; for example source Controller
            // with message started is logged as "[Controller]: started".
            string message = string.Format("[{0}]: {1}", _current.Source, _current.Message);
            _matterServer.LogDebugMessage(messageType, message);

            _current = null;
        }

        private static DebugLogSourceType DetermineMessageType(string logLevel)
        {
            // WARN is logged as Error as well; DEBUG, INFO and NOTICE map to the Matter type.
            if (logLevel.Contains("ERROR", StringComparison.OrdinalIgnoreCase)
                || logLevel.Contains("FATAL", StringComparison.OrdinalIgnoreCase)
                || logLevel.Contains("WARN", StringComparison.OrdinalIgnoreCase))
            {
                return DebugLogSourceType.Error;
            }

            return DebugLogSourceType.Matter;
        }

        private sealed class LogEntry
        {
            public required string Timestamp { get; set; }
            public required string LogLevel { get; set; }
            public required string Source { get; set; }
            public required string Message { get; set; }
        }

        /// <summary>
        /// A headed line needs a date, a space and a time with milliseconds, then one of six
        /// upper-case level words, then a source without spaces, and the rest becomes the message.
        /// </summary>
        private static readonly Regex LineRegex = new Regex(
            @"^(?<ts>\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3})\s+(?<level>DEBUG|INFO|NOTICE|WARN|ERROR|FATAL)\s+(?<source>\S+)\s+(?<msg>.*)$",
            RegexOptions.Compiled);

        /// <summary>
        /// Matches ESC followed by a bracket, any digits or semicolons, and a final letter, which
        /// covers color and style codes.
        /// </summary>
        private static readonly Regex AnsiEscapeRegex = new Regex(@"\x1B\[[0-9;]*[a-zA-Z]", RegexOptions.Compiled);
    }
}
