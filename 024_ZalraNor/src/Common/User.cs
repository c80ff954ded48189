/*
 * A serializable record of a device pairing ID, a DeviceLTPK string, an admin flag and a
 * permission byte, which start as empty strings, false and zero.
 */
using System;

namespace ZalraNor.Common
{
    [Serializable]
    public class User
    {
        public string DevicePairingID { get; set; }
        public string DeviceLTPK { get; set; }
        public bool Admin { get; set; }
        public byte Permissions { get; set; }

        public User()
        {
            DevicePairingID = "";
            DeviceLTPK = "";
            Admin = false;
            Permissions = 0;
        }
    }
}
