using System;

namespace BOSCommon.Helpers.Instance
{
    /// <summary>Compares version strings such as "4.12.2".</summary>
    public static class VersionComparer
    {
        /// <summary>True when version is newer than other; a missing or unreadable version is never newer.</summary>
        public static bool VersionNewer(string version, string other)
        {
            if (!Version.TryParse(version, out Version a))
            {
                return false;
            }

            if (!Version.TryParse(other, out Version b))
            {
                return true;
            }

            return Normalize(a) > Normalize(b);
        }

        private static Version Normalize(Version v)
        {
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }
    }
}
