using BOSCommon.Helpers.Instance;
using UICommon.Common;

namespace BOSConfig.Panels
{
    /// <summary>The configurator's settings page of the connection screen: where it keeps its settings and profiles.</summary>
    public class AppSettingsPanel : UserControl, IConnectionPanelForm
    {
        private readonly MainForm mMain;

        public AppSettingsPanel(MainForm main)
        {
            mMain = main;
            Padding = new Padding(12);
            Controls.Add(new Label { Dock = DockStyle.Top, AutoSize = true, Text = "Settings and server profiles are kept in " + GlobalVariables.ApplicationDataPath + "." });
        }

        public string Title => "Settings";

        public void SaveData()
        {
            mMain.SaveSettings();
        }
    }
}
