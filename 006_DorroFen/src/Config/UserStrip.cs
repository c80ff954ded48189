using System;
using System.Windows.Forms;

using BOSCommon.Config;
using BOSCommon.Node.Common;

namespace DorroFen.Config {
    public partial class UserStrip : UserControl, IConfigStrip {
        private NodeHost mHost;
        private DorroFen.User mUserData;

        public UserStrip() {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject) {
            mHost     = selectedObject;
            // Direct cast: a node whose object is not an DorroFen.User throws InvalidCastException
            // here, not later at click time.
            mUserData = (DorroFen.User)selectedObject.NodeObject;
        }

        private void toolStripButtonPassword_Click(object sender, EventArgs e) {
            User.ChangePasswordForm form = new User.ChangePasswordForm();
            form.LoadUser(mUserData);

            form.ShowDialog();
        }
    }
}
