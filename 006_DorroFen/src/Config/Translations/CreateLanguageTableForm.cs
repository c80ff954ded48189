using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DorroFen.Config.Translations
{
    /// <summary>
    /// Picks the languages the translations are kept in (TranslationsPanel's "Languages"): every
    /// language by its two-letter name, those of the table's columns checked; SelectedItems holds the
    /// checked CultureInfos after OK.
    /// </summary>
    public class CreateLanguageTableForm : Form
    {
        private readonly CheckedListBox mLanguages = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = nameof(CultureInfo.EnglishName), Name = "checkedListBoxLanguages" };

        public CreateLanguageTableForm()
        {
            Text = "Languages";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 420);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "buttonOK" };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(mLanguages);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public CheckedListBox.CheckedItemCollection SelectedItems => mLanguages.CheckedItems;

        /// <summary>Lists the languages and checks those the table has a column of.</summary>
        public void Init(DataTable table)
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures).Where(c => c.TwoLetterISOLanguageName.Length == 2)
                .GroupBy(c => c.TwoLetterISOLanguageName).Select(g => g.First()).OrderBy(c => c.EnglishName))
            {
                mLanguages.Items.Add(culture, table?.Columns.Contains(culture.TwoLetterISOLanguageName) == true);
            }
        }
    }
}
