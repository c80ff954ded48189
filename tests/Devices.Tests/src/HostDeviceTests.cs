using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Log.Filters;
using BOSCommon.Node.Common;
using Devices.Scenarios;
using RenriLia.TEMPer.Driver;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// Parts whose device is this machine itself (the Windows power API, a serial port's modem lines,
    /// the serial TEMPer): their nodes are added under Devices, set and started in the running server,
    /// and show what their code does here.
    /// </summary>
    public sealed class HostDevicesFixture : IDisposable
    {
        /// <summary>A serial port this machine does not have.</summary>
        public const string MissingPort = "/dev/ttyBOSMissing";

        public HostDevicesFixture()
        {
            Server = new ServerFixture();
            Add("UPS", "RenriLia.UPS.UPS, RenriLia.UPS").SetSetting("Enabled", true);
            NodeHost temper = Add("TEMPer", "RenriLia.TEMPer.TEMPer, RenriLia.TEMPer");
            temper.SetSetting("COMPort", MissingPort);
            temper.SetSetting("Enabled", true);
            NodeHost upsGeneric = Add("UPS generic", "RenriLia.UPSGeneric.UPSGeneric, RenriLia.UPSGeneric");
            upsGeneric.SetSetting("COMPort", MissingPort);
            upsGeneric.SetSetting("FilterPowerFailures", true);
            upsGeneric.SetSetting("PowerFailureInterval", 1);
            upsGeneric.SetSetting("Enabled", true);
            Server.Restart();
        }

        public ServerFixture Server { get; }

        /// <summary>Adds a node of an assembly-qualified type under Devices, as the configurator's add does.</summary>
        private NodeHost Add(string name, string type)
        {
            return Server.Devices.AddSubnode(name, (NodeBase)Activator.CreateInstance(Type.GetType(type, true)));
        }

        /// <summary>How often the devices log holds the message for the node.</summary>
        public int Logged(string node, string message)
        {
            return Server.Main.Server.GetDeviceLogMessages(new LogFilter { Limit = 1000 })
                .Count(x => x.Device == @"Devices\" + node && x.Message == message);
        }

        /// <summary>Waits until the devices log holds the message for the node (count times).</summary>
        public Task LoggedAsync(string node, string message, int count = 1)
        {
            return Wait.UntilAsync(() => Logged(node, message) >= count, 10000, node + " to log " + message);
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class HostDeviceTests : IClassFixture<HostDevicesFixture>
    {
        private readonly HostDevicesFixture mFixture;

        public HostDeviceTests(HostDevicesFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public Task UPS_reports_that_Linux_has_no_Windows_power_status()
        {
            return mFixture.LoggedAsync("UPS", "UPS device is not supported in Linux OS.");
        }

        [Fact]
        public async Task TEMPer_on_a_missing_port_does_not_connect()
        {
            await mFixture.LoggedAsync("TEMPer", "[ErrorConnecting]");
            Assert.False((bool)mFixture.Server.Devices.GetNode("TEMPer", true).GetValue("Connected"));
        }

        /// <summary>
        /// Stopped and started again while loaded, the TEMPer still reads: a read that fails (its port
        /// gone) shows it not connected and the next read is still scheduled.
        /// </summary>
        [Fact]
        public async Task TEMPer_started_again_and_after_a_failed_read_keeps_reading()
        {
            NodeHost host = mFixture.Server.Devices.GetNode("TEMPer", true);
            await host.RestartAsync();
            var temper = (RenriLia.TEMPer.TEMPer)host.NodeObject;
            var device = (TEMPerInterface)FormatterServices.GetUninitializedObject(typeof(TEMPerInterface));
            typeof(TEMPerInterface).GetField("mComPort", Private).SetValue(device, HostDevicesFixture.MissingPort);
            typeof(RenriLia.TEMPer.TEMPer).GetField("mTemperDevice", Private).SetValue(temper, device);
            temper.Connected = true;
            typeof(RenriLia.TEMPer.TEMPer).GetMethod("OnReadTimerElapsed", Private).Invoke(temper, new object[] { null, null });
            Assert.False(temper.Connected);
            var timer = (System.Timers.Timer)typeof(RenriLia.TEMPer.TEMPer).GetField("mReadTimer", Private).GetValue(temper);
            Assert.True(timer.Enabled);
            timer.Stop();
        }

        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public Task UPSGeneric_on_a_missing_port_says_so()
        {
            return mFixture.LoggedAsync("UPS generic", "Port '" + HostDevicesFixture.MissingPort + "' does not exist.");
        }

        /// <summary>
        /// The CTS levels UPSDriver hands the node on a pin change (a pseudo-terminal has no modem
        /// lines); with CTSLow a low CTS is a power failure. Filtered (1 s), a shorter outage stays
        /// silent and a longer one is reported once the interval has passed; unfiltered at once.
        /// </summary>
        [Fact]
        public async Task UPSGeneric_reports_only_power_failures_longer_than_the_filter_interval()
        {
            NodeHost ups = mFixture.Server.Devices.GetNode("UPS generic", true);
            void Cts(bool level) => ups.NodeObject.GetType().GetMethod("OnCtsChanged").Invoke(ups.NodeObject, new object[] { level });

            Cts(false);
            Assert.True((bool)ups.GetValue("PowerFail"));
            Cts(true);
            await Task.Delay(1500);
            Assert.Equal(0, mFixture.Logged("UPS generic", "[ACPowerLoss]") + mFixture.Logged("UPS generic", "[ACPowerRestored]"));

            Cts(false);
            Assert.Equal(0, mFixture.Logged("UPS generic", "[ACPowerLoss]"));
            await mFixture.LoggedAsync("UPS generic", "[ACPowerLoss]");
            Cts(true);
            await mFixture.LoggedAsync("UPS generic", "[ACPowerRestored]");

            ups.SetSetting("FilterPowerFailures", false, false);
            Cts(false);
            Assert.Equal(2, mFixture.Logged("UPS generic", "[ACPowerLoss]"));
        }
    }

    /// <summary>The rule the TEMPer driver reads its sensor by.</summary>
    public class TEMPerConversionTests
    {
        [Fact]
        public void TEMPer_reads_the_sensors_signed_12_bit_register_in_sixteenths_of_a_degree()
        {
            Assert.Equal(25.25, TEMPerInterface.ToCelsius(0x19, 0x40));
            Assert.Equal(0.0625, TEMPerInterface.ToCelsius(0x00, 0x10));
            Assert.Equal(-1.0, TEMPerInterface.ToCelsius(0xFF, 0x00));
            Assert.Equal(-25.0625, TEMPerInterface.ToCelsius(0xE6, 0xF0));
        }
    }
}
