using System;
using System.Collections.Generic;
using System.Diagnostics;
using BOSCommon.Object.Attributes;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace DorroFen.Helpers
{
    [Serializable]
    [Editor("General.TypeEditors.TimeZoneDataTypeEditor")]
    public class TimeZoneData
    {
        public override string ToString()
        {
            // A pending WantedTimeZone takes display precedence over the current zone.
            return WantedTimeZone == null ? CurrentTimeZone : WantedTimeZone.DisplayString;
        }
        public string CurrentTimeZone { get; set; }
        public TimeZone[] SupportedTimeZones { get; set; }
        public TimeZone WantedTimeZone { get; set; }

        public void Init()
        {
            // CurrentTimeZone is read before the change is applied, so it holds the zone that was
            // in effect before this Init.
            CurrentTimeZone = TimeZoneInfo.Local.ToString();
            if (WantedTimeZone != null)
            {
                SetTimeZoneFromTimeZoneInfo(WantedTimeZone.TimeZoneID);
                // Cleared whether or not tzutil succeeded, so the request is tried only once.
                WantedTimeZone = null;
            }

            // The zone list is filled only when the OS major version is above 6. Otherwise
            // SupportedTimeZones keeps its previous value, which may be null.
            if (Environment.OSVersion.Version.Major > 6)
            {
                SetSupportedTimeZoneWinNew();
            }
        }

        private void SetSupportedTimeZoneWinNew()
        {
            ReadOnlyCollection<TimeZoneInfo> tz = TimeZoneInfo.GetSystemTimeZones();
            List<TimeZone> allTimeZones = new List<TimeZone>();
            foreach (var item in tz)
            {
                allTimeZones.Add(new TimeZone(item.DisplayName, item.Id));
            }

            // The comparer is reversed, so the list runs from east to west, with zones at or ahead
            // of UTC before those behind it.
            allTimeZones.Sort((x, y) => y.CompareTo(x));
            SupportedTimeZones = allTimeZones.ToArray();
        }

        /// <summary>
        /// Calls tzutil /s to set the system zone and blocks until it exits. It returns false on a
        /// nonzero exit, on a failed start, or on any exception.
        /// </summary>
        public bool SetTimeZoneFromTimeZoneInfo(string timeZoneId)
        {
            try
            {
                Process p = Process.Start(new ProcessStartInfo()
                {
                    FileName = "tzutil.exe",
                    ArgumentList = { "/s", timeZoneId ?? string.Empty },
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
                if (p == null)
                {
                    return false;
                }

                p.WaitForExit();
                return p.ExitCode == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// One zone entry, with its offset parsed from a display string such as "(UTC+05:30) Chennai".
    /// </summary>
    [Serializable]
    public class TimeZone : IComparable<TimeZone>
    {
        public TimeSpan UTCOffset { get; set; }
        public string TimeZoneID { get; set; }
        public string TimeZoneDescription { get; set; }
        public bool IsBeforeUTC { get; set; }
        public string DisplayString { get; set; }

        public TimeZone()
        {
        }

        public TimeZone(string displayString, string timeZoneID)
        {
            TimeZoneID = timeZoneID;
            DisplayString = displayString;
            try
            {
                // The length argument is IndexOf(')') - 1, which equals the end index only because
                // '(' is at index 0. For "(UTC+05:30) X" this gives "UTC+05:30".
                string offsetStr = displayString.Substring(displayString.IndexOf('(') + 1, displayString.IndexOf(')') - 1);
                string descriptionStr = displayString.Substring(displayString.IndexOf(')') + 1);
                descriptionStr = descriptionStr.TrimStart(' ');
                // A bare "UTC" with no offset means zero offset.
                if (offsetStr.Length == 3)
                {
                    UTCOffset = new TimeSpan(0);
                    IsBeforeUTC = false;
                }
                else
                {
                    IsBeforeUTC = offsetStr.Contains("-");
                    // Skips "UTC" and the sign, so "UTC-03:00" yields 03:00. The sign is kept
                    // separately in IsBeforeUTC.
                    string timeStr = offsetStr.Substring(4);
                    UTCOffset = TimeSpan.Parse(timeStr);
                }

                TimeZoneDescription = descriptionStr;
            }
            catch (Exception)
            {
                UTCOffset = new TimeSpan(0);
                TimeZoneDescription = string.Empty;
            }
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes <paramref name="other" /> in the sort order. Zero This instance occurs in the same position in the sort order as <paramref name="other" />. Greater than zero This instance follows <paramref name="other" /> in the sort order.</returns>
        public int CompareTo(TimeZone other)
        {
            // Zones behind UTC sort after zones at or ahead of UTC. Within each side, the offset
            // is ordered in the opposite direction.
            if (this.IsBeforeUTC && !other.IsBeforeUTC)
            {
                return 1;
            }

            if (!this.IsBeforeUTC && other.IsBeforeUTC)
            {
                return -1;
            }

            if (this.UTCOffset != other.UTCOffset)
            {
                if (this.IsBeforeUTC)
                {
                    return this.UTCOffset.CompareTo(other.UTCOffset);
                }
                else
                {
                    return -(this.UTCOffset.CompareTo(other.UTCOffset));
                }
            }

            // Equal offsets are ordered by description, descending, so the reversed sort in
            // TimeZoneData places them in ascending order.
            return -(this.TimeZoneDescription.CompareTo(other.TimeZoneDescription));
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return DisplayString;
        }
    }
}
