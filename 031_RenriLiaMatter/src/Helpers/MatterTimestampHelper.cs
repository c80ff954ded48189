/*
 * Converts second or microsecond counts from 2000-01-01 UTC to and from DateTime, turns
 * millisecond counts into TimeSpan, and renders spans as short day/hour/minute text. The nullable
 * converters treat zero as unset and return null, and the nullable ToFormattedString turns that
 * null into an empty string, so unset inputs show as blank.
 */
using System;

namespace RenriLia.Matter.Helpers
{
    public static class MatterTimestampHelper
    {
        private static readonly DateTime MatterEpoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts a Matter epoch timestamp (seconds since 2000-01-01 UTC) to DateTime (UTC)
        /// </summary>
        public static DateTime? FromEpochSeconds(uint? epochSeconds)
        {
            // Zero counts as unset, so the epoch instant itself is never returned.
            if(epochSeconds == null || epochSeconds == 0)
            {
                return null;
            }

            return MatterEpoch.AddSeconds(epochSeconds.Value);
        }

        /// <summary>
        /// Converts a DateTime (UTC) to Matter epoch timestamp (seconds since 2000-01-01)
        /// </summary>
        public static uint ToEpochSeconds(DateTime dateTime)
        {
            // Local times are shifted to UTC first, and the cast truncates fractions, e.g.
            // 2000-01-01 00:01:30.9 UTC gives 90.
            return (uint)(dateTime.ToUniversalTime() - MatterEpoch).TotalSeconds;
        }

        public static DateTime? FromEpochMicroseconds(ulong? epochMicroseconds)
        {
            if(epochMicroseconds == null || epochMicroseconds == 0)
            {
                return null;
            }

            return MatterEpoch.AddMicroseconds(epochMicroseconds.Value);
        }

        public static TimeSpan? FromMilliseconds(ulong ms)
        {
            if (ms == 0)
            {
                return null;
            }

            return TimeSpan.FromMilliseconds(ms);
        }

        public static string ToFormattedString(this TimeSpan? timeSpan)
        {
            if(timeSpan == null)
            {
                return string.Empty;
            }

            return timeSpan.Value.ToFormattedString();
        }

        public static string ToFormattedString(this TimeSpan timeSpan)
        {
            // Seconds are dropped and the largest nonzero unit picks the format, e.g. 1 day 2 h 5
            // min gives "1d 2h 5min" and 45 s gives "0min".
            if (timeSpan.Days > 0)
            {
                return $"{timeSpan.Days}d {timeSpan.Hours}h {timeSpan.Minutes}min";
            }

            if (timeSpan.Hours > 0)
            {
                return $"{timeSpan.Hours}h {timeSpan.Minutes}min";
            }

            if (timeSpan.Minutes > 0)
            {
                return $"{timeSpan.Minutes}min";
            }

            return $"0min";
        }
    }
}
