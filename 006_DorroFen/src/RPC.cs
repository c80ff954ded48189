/*
 * Stores an enabled flag, a username and a password, and checks HTTP Basic Authorization header
 * values against them. CheckLogin returns false whenever the node is disabled.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

using BOSCommon;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "RPC", Icon = "RPC.svg", Info = "General building settings.",FolderNode = true, UnsortedNode = true, SystemNode = true)]
    public class RPC: NodeBase
    {
        public RPC() { }

        public RPC(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// New nodes get the username "RPC" and a password from User.GenerateRandomPassword called
        /// with 8.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Username = "RPC";
            Password = User.GenerateRandomPassword(8);
        }

        [NodeSetting(DisplayName = "Enabled")]
        public bool Enabled { get { return mEnabled; } set { mEnabled = value; OnPropertyChanged("Enabled"); } }
        private bool mEnabled = false;
        [NodeSetting(DisplayName = "Username")]
        public string Username { get { return mUsername; } set { mUsername = value; OnPropertyChanged("Username"); } }
        private string mUsername;
        [NodeSetting(DisplayName = "Password")]
        public string Password { get { return mPassword; } set { mPassword = value; OnPropertyChanged("Password"); } }
        private string mPassword;

        /// <summary>
        /// Returns true only when Enabled is set and the header is "Basic " followed by Base64 of
        /// username:password matching both settings exactly. Comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public bool CheckLogin(string auth)
        {
            if (!Enabled) return false;

            // The scheme prefix must match exactly, so null, "basic " or other schemes give false.
            if (auth != null && auth.StartsWith("Basic "))
            {
                string encoded = auth.Substring("Basic ".Length);
                // The split limit of 2 keeps any further colons in the password, so "admin:a:b"
                // gives username "admin" and password "a:b". Invalid Base64 throws a
                // FormatException instead of returning false.
                string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(encoded)).Split(':', 2);
                // Decoded text without a colon yields one part and is rejected.
                if (parts.Length < 2)
                    return false;
                string username = parts[0];
                string password = parts[1];

                if (Username == username && Password == password)
                    return true;
            }

            return false;
        }
    }
}
