/*
 * Shows a label with the program title, the bOS build, the host type and the entry assembly's
 * version, plus a link that opens the website. There is nothing to save, so SaveData is empty.
 */
using System.Drawing;
using System.Windows.Forms;
using BOSCommon.Helpers.Instance;
using UICommon.Common;

namespace UICommon.Panels
{
    /// <summary>The about page of the connection screen: program, version and website.</summary>
    public class AboutPanel : UserControl, IConnectionPanelForm
    {
        public AboutPanel(IConnectionPanelHost host)
        {
            Dock = DockStyle.Fill;
            var text = new Label
            {
                Dock = DockStyle.Top,
                Height = 80,
                Font = new Font(SystemFonts.DefaultFont.FontFamily, 11f),
                Text = GlobalVariables.AssemblyTitle + System.Environment.NewLine + "bOS " + GlobalVariables.GetBosBuildVersionString() + " (" + host.Type + " " + System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version + ")"
            };
            // Both controls dock to Top and the label is added last, so WinForms docks it first
            // and it sits above the link.
            var link = new LinkLabel { Dock = DockStyle.Top, Text = GlobalVariables.WebsiteName };
            link.LinkClicked += (s, e) => System.Diagnostics.Process.Start(GlobalVariables.WebsiteUrl);
            Controls.Add(link);
            Controls.Add(text);
        }

        public string Title => "About";

        public void SaveData()
        {
        }
    }
}
