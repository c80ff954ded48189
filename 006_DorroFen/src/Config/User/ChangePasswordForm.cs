using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.AspNetCore.Identity;

namespace DorroFen.Config.User
{
    /// <summary>
    /// Sets a new password for a user (the user strip's Password button): the password typed twice
    /// is hashed and set as the user node's Password setting, which goes to the server first.
    /// </summary>
    public class ChangePasswordForm : Form
    {
        private readonly TextBox mPassword = new TextBox { UseSystemPasswordChar = true, Name = "textBoxPassword", Location = new Point(120, 12), Width = 200 };
        private readonly TextBox mConfirm = new TextBox { UseSystemPasswordChar = true, Name = "textBoxConfirm", Location = new Point(120, 40), Width = 200 };
        private readonly Button mOk = new Button { Text = "OK", Name = "buttonOK", Location = new Point(164, 72), Width = 75 };
        private readonly Button mCancel = new Button { Text = "Cancel", Name = "buttonCancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 72), Width = 75 };
        private DorroFen.User mUser;

        public ChangePasswordForm()
        {
            Text = "Change password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(334, 108);
            Controls.Add(new Label { Text = "New password", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "Confirm", Location = new Point(12, 43), AutoSize = true });
            Controls.AddRange(new Control[] { mPassword, mConfirm, mOk, mCancel });
            AcceptButton = mOk;
            CancelButton = mCancel;
            mOk.Click += buttonOK_Click;
        }

        /// <summary>The user whose password is changed (the configurator's copy of the node).</summary>
        public void LoadUser(DorroFen.User user)
        {
            mUser = user;
            Text = "Change password: " + user.Username;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(mPassword.Text) || mPassword.Text != mConfirm.Text)
            {
                MessageBox.Show(this, "The passwords are empty or do not match.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                // Hashed as User.SetPasswordFromUnhashed does; the server keeps the hash.
                string hashed = new PasswordHasher<DorroFen.User>().HashPassword(mUser, mPassword.Text);
                mUser.Host.SetSetting(nameof(DorroFen.User.Password), hashed);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error changing the password. " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
