/*
 * Opens the Building Network setting and compares NetworkManagerForm with what the server's
 * NetworkHelper reports. The interface combo must list the same names in the same order. The IP
 * box must show the ServerIP of the selected interface. Nothing is changed, and the form is closed
 * at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Services.Network;
using BOSConfig;
using BOSConfig.Editors.General.Settings;
using Xunit;

namespace Config.Tests
{
    /// <summary>The network screen of Building's Network setting lists the server machine's interfaces (it only reads them here).</summary>
    public class NetworkManagerTests
    {
        [Fact]
        public void NetworkScreen_ListsTheServersInterfaces_AndTheChosenOnesAddress()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                SystemScreens.OpenBuildingSetting(ui, panel, "Network");
                NetworkManagerForm form = SystemScreens.WaitForForm<NetworkManagerForm>(ui);

                ComboBox interfaces = SystemScreens.Field<ComboBox>(form, "comboBoxInterfaces");
                List<string> names = server.Main.Server.NetworkHelper.GetInterfaces().Select(n => n.Name).ToList();
                // An empty list would make the equality check below pass without testing anything.
                Assert.NotEmpty(names);
                Assert.Equal(names, ui.Invoke(() => interfaces.Items.Cast<NetworkInterface>().Select(n => n.Name).ToList()));
                // Whichever interface the form selects first is the one whose address is compared.
                string name = ui.Invoke(() => ((NetworkInterface)interfaces.SelectedItem).Name);
                Assert.Equal(server.Main.Server.NetworkHelper.GetSettings(name).ServerIP, ui.Invoke(() => SystemScreens.Field<TextBox>(form, "ipv4textBoxIpAddress").Text));
                ui.Invoke(() => form.Close());
            }
        }
    }
}
