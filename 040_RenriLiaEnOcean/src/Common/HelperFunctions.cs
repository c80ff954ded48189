/*
 * Converts between raw 0..255 telegram values and engineering ranges, and decides whether a parsed
 * telegram, held as a Hashtable of named fields, is a press or a release for a watched switch.
 * ScaleValue and DescaleValue are inverses when min and max differ and pass values through
 * unchanged when they are equal. CheckSwitch and CheckZero compare the telegram's "Switch ID"
 * first with the virtual switch, then with each non-null entry of the switches array.
 */
using System;
using System.Collections;

namespace RenriLia.EnOcean.Common
{
    internal static class HelperFunctions
    {
        public static double ScaleValue(int receivedValue, double min, double max)
        {
            double value;

            if (min != max)
            {
                // Example: min 0, max 100 and raw 51 give 100 / 255 * 51 + 0 = 20.
                value = (((max - min) / 255) * receivedValue) + min;
            }
            else
            {
                // Equal bounds mean no scaling.
                value = receivedValue;
            }

            return value;
        }

        public static int DescaleValue(double receivedValue, double min, double max)
        {
            int value;

            if (min != max)
            {
                // Example: 20 with min 0, max 100 gives round(2.55 * 20) = 51; nothing clamps, so
                // inputs outside min..max give results outside 0..255.
                value = (int)Math.Round((255 / (max - min)) * (receivedValue - min));
            }
            else
            {
                value = (int)Math.Round(receivedValue);
            }

            return value;
        }

        public static bool CheckSwitch(Hashtable inputVars, string mVirtualSwitchID, SwitchButtonEnum mVirtualSwitchButton, EnOceanSwitch[] switches)
        {
            // Without both keys the telegram is not a press and the result is false.
            if (inputVars.ContainsKey("Switch ID") && inputVars.ContainsKey("Switch Button"))
            {
                // Only a press counts here; a telegram carrying "Switch ID" and "Switch Button"
                // without "End Transmition" is treated as a press.
                if (!true.Equals(inputVars["End Transmition"]))
                {
                    // ID matches ignore case, and the button must match too; the casts require a
                    // string and a SwitchButtonEnum in the table.
                    if (string.Equals((string)inputVars["Switch ID"], mVirtualSwitchID, StringComparison.InvariantCultureIgnoreCase) && (SwitchButtonEnum)inputVars["Switch Button"] == mVirtualSwitchButton)
                    {
                        return true;
                    }
                    else
                    {
                        // The 1-based counter is read through i - 1; null slots are skipped, and
                        // the first match returns true.
                        for (int i = 1; i <= switches.Length; i++)
                        {
                            if (switches[i - 1] != null)
                            {
                                if (string.Equals((string)inputVars["Switch ID"], switches[i - 1].SwitchID, StringComparison.InvariantCultureIgnoreCase) && (SwitchButtonEnum)inputVars["Switch Button"] == switches[i - 1].SwitchButton)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool CheckZero(Hashtable inputVars, string mVirtualSwitchID, SwitchButtonEnum mVirtualSwitchButton, EnOceanSwitch[] switches)
        {
            // A release needs "Switch ID" and "End Transmition" but ignores the button, so any
            // button of a matching ID counts.
            if (inputVars.ContainsKey("Switch ID") && inputVars.ContainsKey("End Transmition"))
            {
                // "End Transmition" must hold a bool here, or the cast throws.
                if (string.Equals((string)inputVars["Switch ID"], mVirtualSwitchID, StringComparison.InvariantCultureIgnoreCase) && (bool)inputVars["End Transmition"] == true)
                {
                    return true;
                }
                else
                {
                    for (int i = 1; i <= switches.Length; i++)
                    {
                        if (switches[i - 1] != null)
                        {
                            // The same release test is repeated against each configured switch ID.
                            if (string.Equals((string)inputVars["Switch ID"], switches[i - 1].SwitchID, StringComparison.InvariantCultureIgnoreCase) && (bool)inputVars["End Transmition"] == true)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
