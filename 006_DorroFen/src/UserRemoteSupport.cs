/*
 * A user account that is enabled only while its building has remote support activated, and that
 * takes Administrator privileges when initialised.
 */
using BOSCommon.Data;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable()]
    [NodeInfo(
     DisplayName = "User Remote Support",
     Info = "User account, which is enabled only when remote support is activated.",
     Icon = "User.svg",
     Parents = "DorroFen.Users, DorroFen",
     ConfigStrip = "General.Config.UserStrip")]
    public class UserRemoteSupport : User
    {
        public UserRemoteSupport() : base()
        {

        }

        public UserRemoteSupport(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            
        }

        [NodeSetting(Hidden = true)]
        public override bool Enabled
        {
            get
            {
                // A missing host or building node, or a node object that is not a Building, leaves
                // the account disabled.
                return (Host?.BuildingNode?.NodeObject as Building)?.RemoteSupportActivated ?? false;
            }
        }

        UserType no;
        [NodeSetting(Hidden = true)]
        public override UserType Privileges
        {
            get
            {
                return no;
            }
            set
            {
                no = value;
                OnPropertyChanged();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Set after base.OnInit, so Administrator is the value left in place; the setter also
            // raises the property change.
            Privileges = UserType.Administrator;            
        }
    }
}
