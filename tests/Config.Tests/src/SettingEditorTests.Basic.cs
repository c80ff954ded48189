/*
 * One test for the ListStatePanel drawn below a ListState's settings grid. It builds a BasicDevice
 * with a Command named hdmi and a ListState named Input that has DescreteCommands on. It selects
 * the list node and calls the panel's private AddItem by reflection, because that opens a modal
 * ListStateForm. It fills the form with a state name and the command's path, and checks that the
 * server's DiscreteCodes then hold exactly that one state. BasicPanel finds the panel across every
 * open form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.Interfaces;
using BOSConfig.Editors.Devices.Basic;
using BOSConfig.Editors.Devices.Basic.Forms;
using RenriLia.Basic;
using RenriLia.Basic.Commands;
using Xunit;

namespace Config.Tests
{
    // 016's list state panel (ConfigControl "Devices.Basic.ListStatePanel"), drawn below the node's settings grid.
    public partial class SettingEditorTests
    {
        [Fact]
        public void BasicListStatePanel_AddsAStateWithItsCommand_OnTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost device = server.Root.GetNode("Devices").AddSubnode("Projector", new BasicDevice());
                device.AddSubnode("hdmi", new Command());
                NodeHost list = device.AddSubnode("Input", new ListState());
                // Set on the server before connecting, so the panel and its form are built with
                // DescreteCommands already on.
                list.SetSetting("DescreteCommands", true);
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ShowPanels(ui, panel, list.Path);
                ui.WaitUntil(() => BasicPanel() != null, "the states panel");

                // Add opens the state's form (modal); it names the state and picks the device's command.
                ui.Form.BeginInvoke((Action)(() => typeof(BOSConfig.Editors.General.Config.Variables.ModePanel)
                    .GetMethod("AddItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(BasicPanel(), null)));
                ui.WaitUntil(() => Application.OpenForms.OfType<ListStateForm>().Any(), "the state form");
                ui.Invoke(() =>
                {
                    ListStateForm form = Application.OpenForms.OfType<ListStateForm>().First();
                    // The form's first TextBox, first ComboBox and the button labelled OK are
                    // used; the combo item is the command's path string.
                    form.Controls.OfType<TextBox>().First().Text = "HDMI1";
                    form.Controls.OfType<ComboBox>().First().SelectedItem = @"Devices\Projector\hdmi";
                    form.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                });

                // The wait needs exactly one state in the list read from the server before its
                // fields are checked.
                ui.WaitUntil(() => ((List<StateWithDiscreteCode>)list.GetSetting("DiscreteCodes")).Count == 1, "the new state on the server");
                StateWithDiscreteCode state = ((List<StateWithDiscreteCode>)list.GetSetting("DiscreteCodes"))[0];
                Assert.Equal("HDMI1", state.State);
                // The picked command is kept as a reference whose ObjectName is the command's
                // path.
                Assert.Equal(@"Devices\Projector\hdmi", state.DescereteCode.ObjectName);
            }
        }

        /// <summary>
        /// Returns null until the panel is drawn, which is why callers poll it.
        /// </summary>
        private static ListStatePanel BasicPanel()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<ListStatePanel>().FirstOrDefault();
        }
    }
}
