/*
 * Collects a comment before an export or backup file is saved and, for exports, whether values are
 * included. The caller constructs the form, calls Init with the kind and an optional notice, shows
 * it, and reads Comment and IncludeValues after an OK result. The save button stores the text and
 * closes with OK, while Escape closes without setting Comment.
 */
namespace BOSConfig.Forms {
    public partial class PreSaveFileForm : Form {
        public PreSaveFileForm() {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            KeyPreview = true;
            
            ActiveControl = textBoxComment;
        }

        public void Init(FormType formType, string? notice = null) {
            // Only the two enum values are mapped; any other value throws at runtime.
            Text = formType switch {
                FormType.Export => "Save Export File",
                FormType.Backup => "Save Backup File",
            };

            // Hide check box for backup
            if (formType == FormType.Backup) {
                checkBoxIncludeValues.Visible = false;
            }

            if (notice != null) {
                ShowNotice(notice);
            }
        }

        private void ShowNotice(string notice) {
            // Example at design layout: the text box ends at 150 and the button starts at 156, so
            // margin is 6; a notice 30 high gives extraHeight 36, moving the button to 192 and
            // growing the client height from 185 to 221.
            int margin = buttonSaveFile.Top - textBoxComment.Bottom;
            labelNotice.Text = notice;
            labelNotice.SetBounds(
                textBoxComment.Left,
                textBoxComment.Bottom + margin,
                textBoxComment.Width,
                labelNotice.GetPreferredSize(new Size(textBoxComment.Width, 0)).Height
            );
            labelNotice.Visible = true;
            int extraHeight = labelNotice.Height + margin;
            buttonSaveFile.Top += extraHeight;
            checkBoxIncludeValues.Top += extraHeight;

            ClientSize = new Size(ClientSize.Width, ClientSize.Height + extraHeight);
        }

        /// <summary>
        /// Stays null unless the save button was pressed.
        /// </summary>
        public string? Comment { get; private set; }
        /// <summary>
        /// Read live from the check box, which starts checked and stays checked when hidden for
        /// backups.
        /// </summary>
        public bool IncludeValues => checkBoxIncludeValues.Checked;

        private void button1_Click(object sender, EventArgs e) {
            OkExitForm();
        }

        private void OkExitForm() {
            Comment = textBoxComment.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PreSaveFileForm_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                // Closes without setting DialogResult, so a modal caller sees Cancel.
                Close();
            }
        }

        public enum FormType {
            Export,
            Backup,
        }
    }
}
