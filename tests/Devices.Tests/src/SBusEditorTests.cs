using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using Config.Tests;
using Devices.Scenarios;
using RenriLia.SBus.Device;
using Xunit;

namespace Devices.Tests
{
    /// <summary>An SBus dimmer's outputs (030's DimmerSettings) edited in the editor its settings row opens.</summary>
    public class SBusEditorTests
    {
        [Fact]
        public void A_dimmers_outputs_edited_in_its_editor_reach_the_server()
        {
            using var gateway = SBusScenario.StartGateway();
            using var server = new TestServer();
            SBusScenario.AddNodes(server.Root.GetNode("Devices"), gateway);
            // Dimmer is internal to the part.
            var dimmerType = typeof(RenriLia.SBus.SBus).Assembly.GetType("RenriLia.SBus.Device.Dimmer");
            NodeHost dimmer = server.Root.GetNode(@"Devices\SBus").AddSubnode("Dimmer", (NodeBase)Activator.CreateInstance(dimmerType, true));
            using var ui = new ConfiguratorUi();
            ConfigPanel panel = ui.ConnectAsAdmin(server);

            // The Outputs row's button opens the editor on a copy of the setting; the count set in its grid is the node's after OK.
            SettingsGridUi.OpenEditor(ui, panel, dimmer.Path, "DeviceSettings");
            ui.WaitUntil(() => Editor() != null, "the outputs editor");
            ui.Invoke(() =>
            {
                PropertyGrid grid = Editor().Controls.OfType<PropertyGrid>().Single();
                TypeDescriptor.GetProperties(grid.SelectedObject)["Outputs"].SetValue(grid.SelectedObject, 4);
                Editor().AcceptButton.PerformClick();
            });
            ui.WaitUntil(() => ((DimmerSettings)dimmer.GetSetting("DeviceSettings")).Outputs == 4, "the dimmer's outputs on the server");
        }

        private static Form Editor()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "SBusConfiguration");
        }
    }
}
