/*
 * A fixed-size modal dialog that closes with OK only when the password is non-empty and the
 * supplied check accepts it. Any rejection shows an inline label and keeps the dialog open. Prompt
 * creates, shows and disposes the dialog, returning the text or null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.EIB
{
    public class KnxPasswordPromptForm : Form
    {
        /// <summary>
        /// When null, any non-empty password is accepted.
        /// </summary>
        private Func<string, bool> _validate;
        private IContainer components;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelError;
        private Button buttonOK;
        private Button buttonCancel;

        public KnxPasswordPromptForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Modal password prompt. <paramref name="validate"/> validates the entered password
        /// against the project file; while it returns false an inline "Wrong password, try
        /// again." is shown and the dialog stays for re-entry. Returns the accepted password,
        /// or null if the user cancels so the caller can abort the import.
        /// </summary>
        public static string Prompt(Func<string, bool> validate)
        {
            using (KnxPasswordPromptForm prompt = new KnxPasswordPromptForm { _validate = validate })
            {
                // The text is read before the using block disposes the form; any result other than
                // OK, including Esc or closing the window, yields null.
                return prompt.ShowDialog() == DialogResult.OK ? prompt.textBoxPassword.Text : null;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The empty check runs first, so the validator never receives an empty string.
                if (String.IsNullOrEmpty(textBoxPassword.Text))
                {
                    ShowInlineError("Password is required.");
                    return;
                }

                if (_validate != null && !_validate(textBoxPassword.Text))
                {
                    ShowInlineError("Wrong password, try again.");
                    return;
                }

                labelError.Visible = false;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // An exception from the validator is reported in a message box and the dialog
                // stays open for another attempt.
                ShowError(ex, "Validate password");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The button's DialogResult is already Cancel, and CancelButton maps Esc to this
                // button.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            catch (Exception ex)
            {
                ShowError(ex, "Cancel");
            }
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Typing hides a stale error so it does not linger over new input.
                if (labelError.Visible)
                {
                    labelError.Visible = false;
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "Password input");
            }
        }

        private void ShowInlineError(string message)
        {
            labelError.Text = message;
            labelError.Visible = true;
        }

        /// <summary>
        /// The context prefixes the message, e.g. "Validate password failed:" followed by the
        /// exception text.
        /// </summary>
        private static void ShowError(Exception ex, string context = "Operation")
        {
            MessageBox.Show(context + " failed:\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter run the OK handler; because buttonOK has no DialogResult of its
        /// own, a failed check leaves the form open.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelPassword
            //
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 17);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            //
            // textBoxPassword
            //
            this.textBoxPassword.Location = new System.Drawing.Point(74, 14);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(326, 20);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            //
            // labelError
            //
            this.labelError.AutoSize = false;
            this.labelError.ForeColor = System.Drawing.Color.Black;
            this.labelError.Location = new System.Drawing.Point(12, 40);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(388, 18);
            this.labelError.TabIndex = 2;
            this.labelError.Text = "Wrong password, try again.";
            this.labelError.Visible = false;
            //
            // buttonOK
            //
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOK.Location = new System.Drawing.Point(245, 64);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(325, 64);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // KnxPasswordPromptForm
            //
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 99);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KnxPasswordPromptForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "KNX Project Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
