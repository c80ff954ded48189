using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Devices.SMA;
using Config.Tests;
using Devices.Scenarios;
using Newtonsoft.Json.Linq;
using RenriLia.SMA;
using RenriLia.SMA.Common;
using RenriLia.SMA.Driver;
using RenriLia.SMA.Subdevices;
using SMA.StandIn;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// An SMA WebBox node under Devices against the stand-in (the IP setting names its loopback port): the
    /// configurator's import makes a Sunny Boy node from the box's device list, and the running nodes read
    /// the plant's power and yields and the Sunny Boy's power and total energy.
    /// </summary>
    public class SMATests
    {
        private const string Key = "WR21TL06:2000101000";

        [Fact]
        public async Task SMA_imports_a_Sunny_Boy_and_reads_its_power_and_yield()
        {
            using var box = new WebBox(0, "sunny");
            box.AddDevice(Key, Key);
            box.SetChannel(Key, "E-Total", "5670");
            box.SetChannel(Key, "E-Total", "5678.9");
            box.SetChannel(Key, "Pac", "1234");
            box.SetChannel(Key, "Status", "Mpp");
            box.Start();
            using var server = new TestServer();
            var sma = server.Root.GetNode("Devices").AddSubnode("SMA", new SMAWebBox());
            sma.SetSetting("IP", "127.0.0.1:" + box.Port);
            sma.SetSetting("Password", "wrong");
            sma.SetSetting("RefreshTime", 1500);
            server.Restart();

            // The plant overview asks for no password; the day's yield is counted from its first reading.
            var webBox = server.Root.GetNode(@"Devices\SMA");
            await Wait.UntilAsync(() => (double)webBox.GetValue("TotalYield") == 5678.9, 15000, "the plant overview");
            Assert.Equal(1234.0, webBox.GetValue("Power"));
            Assert.Equal(8.9, webBox.GetValue("DailyYield"));

            // The import, the editor the grid opens for the Devices setting, adds a node for each device of the box.
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() =>
                {
                    NodeHost host = panel.Configuration.GetNode(@"Devices\SMA");
                    NodeSettingData devices = host.NodeObject.NodeSettings.First(d => d.Name == "Devices");
                    var editor = Assert.IsType<SMAWebBoxImport>(devices.GetEditor());
                    editor.EditValue(Config.Tests.SettingsGridUi.Select(panel, host.Path, "Devices") as System.ComponentModel.ITypeDescriptorContext, null, devices.Value);
                });
            }

            var sunnyBoy = server.Root.GetNode(@"Devices\SMA\WR21TL06 2000101000");
            Assert.Equal(Key, ((SMASunnyBoy)sunnyBoy.NodeObject).DeviceKey);

            // The box refuses GetParameter with the wrong password's hash; the driver takes that reply as no data.
            string wrong = WebBox.Md5("wrong");
            await Wait.UntilAsync(() => box.Requests.Count(r => (string)r["passwd"] == wrong) >= 2, 10000, "two polls with the wrong password");
            Assert.Equal(0.0, sunnyBoy.GetValue("Power"));

            server.Root.GetNode(@"Devices\SMA").SetSetting("Password", "sunny");
            server.Restart();
            sunnyBoy = server.Root.GetNode(@"Devices\SMA\WR21TL06 2000101000");
            await Wait.UntilAsync(() => (double)sunnyBoy.GetValue("Power") == 1234, 10000, "the Sunny Boy's power");
            Assert.Equal(5678.9, sunnyBoy.GetValue("EnergyTotal"));
            Assert.Equal("Mpp", sunnyBoy.GetValue("OperatingMode"));
        }
    }

    /// <summary>The rules of the WebBox's RPC that the SMA driver rests on.</summary>
    public class SMAProtocolTests
    {
        [Fact]
        public void Password_is_sent_as_the_lowercase_hex_MD5_of_its_UTF8_bytes()
        {
            // RFC 1321's test suite.
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Helpers.GetMD5Hash(""));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Helpers.GetMD5Hash("abc"));
            Assert.Equal("f96b697d7cb7938d525a2f31aaf161d0", Helpers.GetMD5Hash("message digest"));
        }

        [Fact]
        public void Reply_gives_its_result_an_error_reply_gives_nothing_and_channel_texts_read_with_a_dot()
        {
            var driver = new SMAWebBoxDriver(new SMAWebBox(), "127.0.0.1");
            Assert.IsType<JObject>(driver.ParseResponse("{\"version\":\"1.0\",\"proc\":\"GetDevices\",\"id\":\"1\",\"result\":{\"devices\":[]}}"));
            Assert.Equal("ok", driver.ParseResponse("{\"version\":\"1.0\",\"id\":\"1\",\"result\":\"ok\"}"));
            Assert.Null(driver.ParseResponse("{\"version\":\"1.0\",\"proc\":\"GetParameter\",\"id\":\"1\",\"error\":\"wrong password\"}"));
            Assert.Null(driver.ParseResponse("not json"));

            // The box sends values as text with a decimal point, whatever the server's culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var reply = driver.ParseResponse("{\"result\":{\"devices\":[{\"key\":\"WR21TL06:2000101000\",\"channels\":[" +
                    "{\"meta\":\"Pac\",\"value\":\"1234.5\"},{\"meta\":\"E-Total\",\"value\":\"5678.9\"},{\"meta\":\"Status\",\"value\":\"Mpp\"}]}]}}");
                SMASunnyBoyProperties sunnyBoy = driver.JsonRpc.ParseSunnyBoyOverview(reply);
                Assert.Equal(1234.5, sunnyBoy.Power);
                Assert.Equal(5678.9, sunnyBoy.EnergyTotal);
                Assert.Equal("Mpp", sunnyBoy.Status);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
