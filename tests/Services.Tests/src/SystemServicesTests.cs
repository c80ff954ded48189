/*
 * Tests hardware detection, OS commands and network settings. The constructor swaps OS.Current for
 * a RecordingOS and Dispose puts the real one back, so commands are only recorded and never run.
 * OS.Current is shared static state, so both classes sit in the OS collection, whose tests xUnit
 * does not run in parallel. SystemOSTests instead calls the real system and only reads from it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Services.Network;
using Xunit;

namespace Services.Tests
{
    /// <summary>Hardware, OS and network services; commands go to a recording OS and never run.</summary>
    [Collection("OS")]
    public class SystemServicesTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the real OS before
        /// it is replaced.
        /// </summary>
        private readonly IOS mRealOS = OS.Current;
        private readonly RecordingOS mOS = new RecordingOS();

        public SystemServicesTests()
        {
            OS.Current = mOS;
        }

        public void Dispose()
        {
            OS.Current = mRealOS;
        }

        [Fact]
        public void HardwareComesFromTheModelAndOsRelease()
        {
            // The model string gives the type and version 2, and VERSION_ID 12.4 in the os-release
            // text gives major version 12.
            var info = new HardwareInfo(true, "RenriLia Jigsaw Mini v2", "ID=\"renriliaos\"\nVERSION_ID=\"12.4\"\n", null, null);

            Assert.Equal(HardwareInfo.HardwareTypeEnum.JigsawMini, info.HardwareType);
            Assert.Equal(2, info.HardwareVersion);
            Assert.Equal(HardwareInfo.LinuxDistroEnum.RenriLiaOS, info.LinuxDistro);
            Assert.Equal(12, info.LinuxVersion);
        }

        [Fact]
        public void PlainHardwareIsLinuxOrWindows()
        {
            Assert.Equal(HardwareInfo.HardwareTypeEnum.Linux, new HardwareInfo(true, "QEMU Standard PC", "ID=debian\nVERSION_ID=\"12\"", null, null).HardwareType);
            Assert.Equal(HardwareInfo.HardwareTypeEnum.Win, new HardwareInfo(false, null, null, null, null).HardwareType);
            // A hardware name in the fourth argument sets the type even with no model or
            // os-release text.
            Assert.Equal(HardwareInfo.HardwareTypeEnum.Bosgate_485, new HardwareInfo(true, null, null, "Bosgate_485", "3").HardwareType);
        }

        [Fact]
        public void PowerAndTimeCommandsGoThroughTheSeam()
        {
            // The static OS.StartProcessSync reaches the swapped-in OS, and so does OS.Current
            // directly.
            OS.StartProcessSync("timedatectl", "set-timezone Europe/Ljubljana", "");
            OS.Current.RebootServer();

            Assert.Equal(new[] { "timedatectl set-timezone Europe/Ljubljana", "reboot" }, mOS.Commands);
        }

        [Fact]
        public void WifiCommandsAreQuotedAndNamesChecked()
        {
            var helper = new NetworkHelper();
            helper.Connect("wlan0", "My \"Home\"", "pa ss");

            // Each value is quoted and embedded quotes are escaped with a backslash, so the space
            // in the password stays inside one argument.
            Assert.Equal("nmcli device wifi connect \"My \\\"Home\\\"\" password \"pa ss\" ifname wlan0", mOS.Commands.Single());
            // An interface name containing a semicolon and a space is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => helper.Disconnect("wlan0; reboot"));
        }

        [Fact]
        public void ScanListsEachNetworkOnce()
        {
            // The escaped colon is unescaped, the blank line and "--" are dropped, and the
            // duplicate Home is listed once.
            mOS.Outputs["nmcli -t -f SSID device wifi list"] = "Home\nOffice\\:2\n\nHome\n--\n";

            Assert.Equal(new[] { "Home", "Office:2" }, new NetworkHelper().Scan("wlan0"));
        }

        [Fact]
        public async Task StaticIPv4SettingsBecomeOneNmcliChange()
        {
            mOS.Outputs["nmcli -t -g GENERAL.CONNECTION device show eth0"] = "Wired connection 1\n";
            var settings = new NetworkAdapterSettings { Name = "eth0", ServerIP = "192.168.1.20", Subnet = "255.255.255.0", Gateway = "192.168.1.1", PrimaryDNS = "192.168.1.1" };

            await new NetworkSettingsManager(new NetworkHelper()).SetNetworkSettingsAsync(settings, 4);

            Assert.Contains("nmcli connection modify \"Wired connection 1\" ipv4.method manual ipv4.addresses 192.168.1.20/24 ipv4.gateway \"192.168.1.1\" ipv4.dns \"192.168.1.1\"", mOS.Commands);
            Assert.Equal("nmcli connection up \"Wired connection 1\"", mOS.Commands.Last());
        }

        [Fact]
        public void BadAddressesAreRefusedBeforeAnyCommand()
        {
            var settings = new NetworkAdapterSettings { Name = "eth0", ServerIP = "192.168.1.20 ipv4.dns 1.1.1.1", Subnet = "255.255.255.0" };

            var manager = new NetworkSettingsManager(new NetworkHelper());
            // The lambda does not await, so the exception is thrown by the call itself and not by
            // the returned task, before any command is recorded.
            Assert.IsType<ArgumentException>(Record.Exception(() => { manager.SetNetworkSettingsAsync(settings, 4); }));
            Assert.Empty(mOS.Commands);
        }
    }

    /// <summary>Readings of the real system; nothing is changed.</summary>
    [Collection("OS")]
    public class SystemOSTests
    {
        [Fact]
        public void ReadingsArePercentages()
        {
            var os = new SystemOS();
            // The first CPU reading is discarded; only the second one is range-checked.
            os.GetCpuUsage();
            Assert.InRange(os.GetCpuUsage(), 0, 100);
            Assert.InRange(os.GetMemoryUsage(), 0, 100);
            Assert.InRange(os.GetStorageUsage(), 0, 100);
            // -1 is accepted as no reading; any other temperature must be above -50.
            Assert.True(os.GetCpuTemperature() == -1 || os.GetCpuTemperature() > -50);
        }

        [Fact]
        public void ProcessOutputIsReturned()
        {
            Assert.Equal("hello", new SystemOS().StartProcess("echo", "hello", "").Trim());
            // Runs a shell that exits with 3 to check that the exit code comes back.
            Assert.Equal(3, new SystemOS().StartProcessSync("sh", "-c \"exit 3\"", ""));
        }

        [Fact]
        public void PrimaryAddressIsIPv4()
        {
            Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, NetworkAddressHelper.GetPrimaryLocalIP().AddressFamily);
        }
    }
}
