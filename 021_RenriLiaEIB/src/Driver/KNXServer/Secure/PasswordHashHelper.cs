using System;
using System.Security.Cryptography;
using System.Text;

namespace RenriLia.EIB.Driver.KNXServer.Secure
{
    /// <summary>
    /// The KNX IP Secure password hashes: PBKDF2-HMAC-SHA256 of the password, 65536 rounds, 16 bytes,
    /// salted "user-password.1.secure.ip.knx.org" (commissioning/user password) or
    /// "device-authentication-code.1.secure.ip.knx.org" (device authentication code).
    /// </summary>
    public static class PasswordHashHelper
    {
        public static byte[] GetUserPasswordHash(string password) => Hash(password, "user-password.1.secure.ip.knx.org");

        public static byte[] GetDeviceAuthenticationCodeHash(string code) => Hash(code, "device-authentication-code.1.secure.ip.knx.org");

        public static HashPassword GeneratePasswordHash(string password)
            => new HashPassword { Password = password, PasswordHashBase64 = BytesToString(GetUserPasswordHash(password)) };

        public static HashPassword GenerateDeviceAuthenticationCodeHash(string code)
            => new HashPassword { Password = code, PasswordHashBase64 = BytesToString(GetDeviceAuthenticationCodeHash(code)) };

        /// <summary>True when the hash was made from this password.</summary>
        public static bool CheckPasswordHash(string password, HashPassword hash)
            => hash != null && !string.IsNullOrEmpty(hash.Password) && string.Equals(password, hash.Password);

        public static string BytesToString(byte[] bytes) => bytes == null ? null : Convert.ToBase64String(bytes);

        /// <summary>The hash bytes; null for no hash (an empty or missing string).</summary>
        public static byte[] StringToBytes(string base64) => string.IsNullOrEmpty(base64) ? null : Convert.FromBase64String(base64);

        private static byte[] Hash(string secret, string salt)
        {
            using var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(secret ?? ""), Encoding.ASCII.GetBytes(salt), 65536, HashAlgorithmName.SHA256);
            return pbkdf2.GetBytes(16);
        }
    }
}
