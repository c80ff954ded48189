/*
 * Reads and rewrites the KNXD_OPTS line of /etc/knxd.conf, the option string handed to knxd.
 * GetJigsawKNXSettings scans the file and copies the quoted value after -n and the token after -e
 * into a JigsawKNXSettings. SetJigsawKNXSettings first checks both values, then rewrites the whole
 * file with a newly built options line and restarts knxd.service. Reading swallows errors and
 * returns whatever was parsed, while writing prints errors and rethrows them.
 */
using System;
using RenriLia.Jigsaw.Common;
using System.Collections.Generic;
using System.IO;
using BOSCommon.Helpers.Hardware;

namespace RenriLia.Jigsaw.Helpers
{
    public static class KNXdHelper
    {
        public static JigsawKNXSettings GetJigsawKNXSettings()
        {
            JigsawKNXSettings settings = new JigsawKNXSettings();

            try
            {
                using (var sr = new StreamReader("/etc/knxd.conf"))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Every matching line is parsed, so a later line containing KNXD_OPTS
                        // overwrites the values taken from an earlier one.
                        if (line.Contains("KNXD_OPTS"))
                        {
                            if (line.Contains("-n '"))
                            {
                                // Example: for KNXD_OPTS="-n 'Jigsaw' -e 1.1.1 -E ..." the name is
                                // the text between the quote after -n and the next quote,
                                // "Jigsaw". The address runs from after "-e " to the next space,
                                // "1.1.1".
                                var nameBeginPos = line.IndexOf("-n '", StringComparison.Ordinal) + "-n '".Length;
                                var nameLength = line.IndexOf("'", nameBeginPos, StringComparison.Ordinal) - nameBeginPos;
                                settings.PhysicalName = line.Substring(nameBeginPos, nameLength);
                            }
                            if (line.Contains("-e "))
                            {
                                var addrBeginPos = line.IndexOf("-e ", StringComparison.Ordinal) + "-e ".Length;
                                var addrLength = line.IndexOf(" ", addrBeginPos, StringComparison.Ordinal) - addrBeginPos;
                                settings.PhysicalAddress = line.Substring(addrBeginPos, addrLength);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file, is only printed. The settings object is
                // still returned with the fields set before the failure, and the others stay null.
                Console.WriteLine(ex);
            }

            return settings;
        }
        
        public static void SetJigsawKNXSettings(JigsawKNXSettings settings)
        {
            try
            {
                // The values are checked before the file is opened, so a rejected value leaves
                // both the file and the service untouched.
                if (!IsValidOptionValue(settings.PhysicalName, false) ||
                    !IsValidOptionValue(settings.PhysicalAddress, true))
                {
                    throw new ArgumentException("Physical name or address contains characters that are not allowed in KNXD_OPTS.");
                }

                // The whole file is buffered first because opening the StreamWriter on the same
                // path truncates it.
                List<string> content = new List<string>();
                using (var sr = new StreamReader("/etc/knxd.conf"))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        content.Add(line);
                    }
                }

                using (var sw = new StreamWriter("/etc/knxd.conf"))
                {
                    foreach (var line in content)
                    {
                        // Only lines starting with KNXD_OPTS= are replaced, each by a line rebuilt
                        // from the name, the address, GetAddressRange and the fixed flags and
                        // tpuarts device. Every other line is copied as read.
                        if (line.StartsWith("KNXD_OPTS="))
                        {
                            string optionsLine = "KNXD_OPTS=\"-n '" + settings.PhysicalName + "' -e " + settings.PhysicalAddress + " -E " + settings.GetAddressRange() + " -D -T -S -b tpuarts:/dev/ttyKNX1\"";
                            sw.WriteLine(optionsLine);
                        }
                        else
                        {
                            sw.WriteLine(line);
                        }
                    }
                }

                // The restart runs only when the file write succeeded; an exception skips it, is
                // printed and is passed on to the caller.
                OS.StartProcessSync("systemctl", "restart knxd.service");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        private static bool IsValidOptionValue(string value, bool rejectWhiteSpace)
        {
            if (value == null)
            {
                // Null is accepted and ends up as empty text when the options line is
                // concatenated.
                return true;
            }

            foreach (var c in value)
            {
                // The name sits inside single quotes within a double-quoted value, and the address
                // stands bare. Quote, backslash, dollar, backtick and control characters are
                // therefore refused for both, and whitespace is refused only for the address,
                // where a space would end the -e argument.
                if (char.IsControl(c) || c == '\'' || c == '"' || c == '\\' || c == '$' || c == '`' ||
                    (rejectWhiteSpace && char.IsWhiteSpace(c)))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
