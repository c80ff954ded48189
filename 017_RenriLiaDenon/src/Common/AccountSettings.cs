/*
 * Exposes Heos account state as a settings node. SignIn and SignOut forward to the Denon instance.
 * OnSignedInOut updates CurrentUsername and IsSignedIn afterwards, and each setter raises a
 * property-change notification. ToString summarises the state from CurrentUsername alone.
 */
using BOSCommon.Drawing;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;

namespace RenriLia.Denon.Common
{
    public class AccountSettings : NodeBase
    {
        /// <summary>
        /// Must be assigned before SignIn or SignOut is called, since both dereference it without a
        /// check.
        /// </summary>
        public Denon Denon;

        private string f_CurrentUsername;
        [SettingInfo(DisplayName = "Current Username", Description = "If you are signed in, the username of Heos account will be displayed.", ReadOnly = true)]
        public string CurrentUsername
        {
            get=> f_CurrentUsername;
            set
            {
                f_CurrentUsername = value;
                this.OnPropertyChanged(nameof(CurrentUsername));
            }
        }

        private bool f_IsSignedIn;
        [SettingInfo(Hidden = true)]
        public bool IsSignedIn
        {
            get=> f_IsSignedIn;
            set
            {
                f_IsSignedIn = value;
                this.OnPropertyChanged(nameof(IsSignedIn));
            }
        }

        /// <summary>
        /// Its filter ties this function to IsSignedIn being true and Sign In to false, so the pair
        /// switch as OnSignedInOut updates that flag.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeFunctionAttribute(DisplayName = "Sign Out", FilterPropertyName = nameof(IsSignedIn), FilterPropertyValue = true)]
        public void SignOut()
        {
            Denon.SignOut();
        }
        [BOSCommon.Node.Attributes.NodeFunctionAttribute(DisplayName = "Sign In", FilterPropertyName = nameof(IsSignedIn), FilterPropertyValue = false)]
        public void SignIn(string username, string password)
        {
            Denon.SignIn(username, password);
        }

        /// <summary>
        /// A null or empty username means signed out: "" sets CurrentUsername to "" and IsSignedIn
        /// to false, while "user1" sets IsSignedIn to true.
        /// </summary>
        public void OnSignedInOut(string username)
        {
            CurrentUsername = username;
            IsSignedIn = !string.IsNullOrEmpty(username);
        }

        public override string ToString()
        {
            // Checks the username rather than IsSignedIn; the two agree only while both are set
            // through OnSignedInOut.
            if(!string.IsNullOrEmpty(CurrentUsername))
            {
                return "Signed In: " + CurrentUsername;
            }
            return "Currently not signed in.";
        }
    }
}
