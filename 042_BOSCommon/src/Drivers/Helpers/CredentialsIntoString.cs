using System;

namespace BOSCommon.Drivers.Helpers
{
    /// <summary>
    /// Puts a device's credentials into a URL template: '%u' becomes the user name, '%p' the
    /// password and '%ip' the address, each URL-escaped.
    /// </summary>
    public static class CredentialsIntoString
    {
        public static string BuildString(string template, string username, string password, string ip = null)
        {
            if (string.IsNullOrEmpty(template))
            {
                return template;
            }
            // '%ip' goes first: its '%i' prefix is no marker of its own, but '%p' must not eat it.
            return template
                .Replace("%ip", ip ?? string.Empty)
                .Replace("%u", Uri.EscapeDataString(username ?? string.Empty))
                .Replace("%p", Uri.EscapeDataString(password ?? string.Empty));
        }
    }
}
