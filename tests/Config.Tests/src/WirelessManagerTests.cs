/*
 * Opens the Wireless setting's form against a TestServer and checks the form's interface list
 * against the server's own NetworkHelper. The test holds whether or not the machine has Wi-Fi.
 */
using System.Windows.Forms;
using BOSConfig;
using BOSConfig.Editors.General.Settings;
using Xunit;

namespace Config.Tests
{
    /// <summary>The wireless screen of Building's Wireless setting shows the server's Wi-Fi as its Wlan functions tell it.</summary>
    public class WirelessManagerTests
    {
        [Fact]
        public void WirelessScreen_ShowsTheServersWirelessInterfaces()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                SystemScreens.OpenBuildingSetting(ui, panel, "Wireless");
                WirelessManagerForm form = SystemScreens.WaitForForm<WirelessManagerForm>(ui);

                // The expected count comes from the same server the form talks to, so the test
                // follows whatever hardware the machine has.
                int wireless = server.Main.Server.NetworkHelper.GetWifiInterfaces().Count;
                Assert.Equal(wireless, ui.Invoke(() => SystemScreens.Field<ComboBox>(form, "comboBoxInterfaces").Items.Count));
                // Only the case with no interface has fixed texts to check. When interfaces are
                // present, only the count is compared.
                if (wireless == 0)
                {
                    // This machine has none.
                    Assert.Equal("The server has no wireless interface.", ui.Invoke(() => SystemScreens.Field<Label>(form, "labelState").Text));
                    Assert.False(ui.Invoke(() => SystemScreens.Field<Button>(form, "buttonSwitch").Enabled));
                }

                ui.Invoke(() => form.Close());
            }
        }
    }
}
