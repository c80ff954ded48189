/*
 * Adds an EnOcean gateway with a dimmer to a fresh TestServer and opens the dimmer's Switches
 * editor from the configurator's settings grid. The test edits the first switch in
 * SwitchesEditorForm and accepts it, then waits until the server's setting holds the change. The
 * dimmer type is loaded by name and created through Reflector.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Devices.EnOcean;
using RenriLia.EnOcean.Common;
using Xunit;

namespace Config.Tests
{
    /// <summary>The EnOcean dimmer's Switches setting edited through its type editor from the node's settings grid.</summary>
    public class EnOceanEditorTests
    {
        [Fact]
        public void EnOceanSwitchesEditor_OpensForTheGridsSetting_AndItsChangeReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // With throwOnError true, Type.GetType throws if the assembly or type can't be
                // loaded, so the test fails here rather than with a null.
                var dimmerType = Type.GetType("RenriLia.EnOcean.Devices.Dimmer, RenriLia.EnOcean", true);
                NodeHost dimmer = server.Root.GetNode("Devices").AddSubnode("EnOcean", new RenriLia.EnOcean.EnOceanBBIPGateway())
                    .AddSubnode("Dimmer", (NodeBase)Reflector.CreateInstance(dimmerType));
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // The editor the setting names ("EnOcean.TypeEditors.SwitchesTypeEditor"), from its row in the grid.
                SettingEditorTests.OpenEditor(ui, panel, dimmer.Path, "Switches");
                ui.WaitUntil(() => OpenForm() != null, "the switches editor");

                ui.Invoke(() =>
                {
                    SwitchesEditorForm form = OpenForm();
                    // The form holds 31 switch entries, and only the first is changed.
                    Assert.Equal(31, form.Switches.Length);
                    form.Switches[0].SwitchID = "FEF00001";
                    form.Switches[0].SwitchButton = SwitchButtonEnum.B;
                    // The change reaches the server asynchronously after the accept, so the check
                    // below polls.
                    form.AcceptButton.PerformClick();
                });

                // The setting is read from the server, not from the configurator's copy.
                ui.WaitUntil(() => ((EnOceanSwitch[])dimmer.GetSetting("Switches"))[0].SwitchID == "FEF00001", "the switch on the server");
                Assert.Equal(SwitchButtonEnum.B, ((EnOceanSwitch[])dimmer.GetSetting("Switches"))[0].SwitchButton);
            }
        }

        private static SwitchesEditorForm OpenForm()
        {
            // Returns null while no editor is open, which is what the wait above polls for.
            return Application.OpenForms.OfType<SwitchesEditorForm>().FirstOrDefault();
        }
    }
}
