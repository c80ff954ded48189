using System;

namespace RenriLia.EIB.Driver.KNXServer.Secure
{
    /// <summary>
    /// A KNX IP Secure password (commissioning password or device authentication code) with the
    /// hash made from it (Base64), as a node keeps them: the hash is made again only when the
    /// password changes.
    /// </summary>
    [Serializable]
    public class HashPassword
    {
        public string Password { get; set; }

        public string PasswordHashBase64 { get; set; }
    }
}
