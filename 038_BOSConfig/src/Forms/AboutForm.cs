/*
 * Fills the About dialog with text from the global variables and the localized "Version" string,
 * and sets the logo. The form closes on Escape, and the link label opens the configured website in
 * a browser.
 */
using System;
using System.Resources;
using System.Reflection;

using System.Windows.Forms;
using BOSCommon.Helpers;
using BOSCommon.Config.Helpers;

namespace BOSConfig.Forms
{
    public partial class AboutForm : Form
    {

        public AboutForm()
        {
            InitializeComponent();


            // Must follow InitializeComponent, because it writes into labels that the designer
            // creates.
            Translate();

            pictureBox1.BackgroundImage = BitmapGet.GetCommonIcon("Logo", -1);
            // Lets the form's KeyDown handler see keys before the focused child control does, so
            // Escape closes the dialog whichever control has focus.
            this.KeyPreview = true;
        }

        /// <summary>
        /// Update interface language
        /// </summary>
        public void Translate()
        {
            labelDriverInfo.Text = Instance.GlobalVariables.AssemblyTitle;
            this.linkLabel1.Text = Instance.GlobalVariables.WebsiteName;
            // mResourceManager is declared in the designer partial and reads from the
            // BOSTranslations assembly. The result reads "Version" in the current UI language,
            // followed by the build string.
            this.labelVersionText.Text = mResourceManager.GetString("Version") + " " + Instance.GlobalVariables.GetBosBuildVersionString();
        }


        public void ShowPanel()
        {

        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UrlOpener.OpenUrlInBrowser(Instance.GlobalVariables.WebsiteUrl);
        }

        private void AboutForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error occured while closing OpenForm: " + ex.Message);
            }
        }
    }
}
