using System;
using System.Linq;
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
            Server.Restart();
        }

        public ServerFixture Server { get; }

        /// <summary>Adds a node of an assembly-qualified type under Devices, as the configurator's add does.</summary>
        private NodeHost Add(string name, string type)
        {
            return Server.Devices.AddSubnode(name, (NodeBase)Activator.CreateInstance(Type.GetType(type, true)));
        }

        /// <summary>Waits until the devices log holds the message for the node.</summary>
        public Task LoggedAsync(string node, string message)
        {
            return Wait.UntilAsync(() => Server.Main.Server.GetDeviceLogMessages(new LogFilter { Limit = 1000 })
                .Any(x => x.Device == @"Devices\" + node && x.Message == message), 10000, node + " to log " + message);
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
