/*
 * Returns the last or first dot-separated segment of a string, e.g. "com.fibaro.binarySwitch"
 * gives "binarySwitch" or "com"; a string without dots comes back whole.
 */
using System;
using System.Runtime.CompilerServices;
using RenriLia.Fibaro.Driver;

namespace RenriLia.Fibaro.Helpers
{
    public class TableSplitter
    {
        public static string GetLastSplitByDot(string rawName)
        {
            var split = rawName.Split('.');
            return split[split.Length - 1];
        }

        public static string GetFirstSplitByDot(string rawName)
        {
            var split = rawName.Split('.');
            return split[0];
        }

    }
}
