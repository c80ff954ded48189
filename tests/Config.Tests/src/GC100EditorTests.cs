using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.Devices.GC100;
using BOSConfig.Editors.Devices.GC100.Forms;
using GC100.StandIn;
using RenriLia.GC100.Commands;
using RenriLia.GC100.Common;
using RenriLia.GC100.Devices;
using Xunit;

namespace Config.Tests
{
    /// <summary>032's editors in the configurator: the strips and the AC panel its nodes name, the learn form against the stand-in's learner, the import form.</summary>
    public class GC100EditorTests
    {
        [Fact]
        public void GC100Editors_OpenForTheirNodes_AndLearnedAndImportedCodesReachTheServer()
        {
            // Declared first, so the device is disposed last, after the configurator and the
            // server.
            using (var device = new GC100Device(IPAddress.Parse("127.0.0.33")))
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost gc = server.Root.GetNode("Devices").AddSubnode("GC", new RenriLia.GC100.GC100());
                // The device is started before the learner settings point at its address and port
                // 4999, so the learn form has something to connect to.
                device.Start();
                gc.SetSetting("LearnerSettings", new IRLDriverSettings { Connection = IRDriverConnectionType.SerialOnDevice, IPAddress = "127.0.0.33", Port = 4999 });
                gc.AddSubnode("TV", new IRDevice()).AddSubnode("Power", new IRDeviceCommand());
                gc.AddSubnode("AC", new ACDevice()).SetSetting("RemoteData", new List<ACIRCommand> { new ACIRCommand(22, ACMode.COOLING, "38000,1,1,96,24") });
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\TV"));
                ui.WaitUntil(() => panel.NodeStrip is DeviceStrip, "the IR device's strip");
                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\TV\Power"));
                ui.WaitUntil(() => panel.NodeStrip is CommandStrip, "the command's strip");
                ui.Invoke(() => panel.TreeView.SelectPath(@"Devices\GC\AC"));
                ui.WaitUntil(() => panel.NodePanel is ACDevicePanel, "the AC device's panel");
                // The list item prints mode, temperature and code in that order, for the
                // ACIRCommand(22, COOLING, code) set above.
                Assert.Equal("COOLING, 22, 38000,1,1,96,24", ui.Invoke(() => panel.NodePanel.Controls.Find("listBoxCommands", true).OfType<ListBox>().Single().Items[0].ToString()));

                // The learn form connects the learner kept on the GC100 node through the server; a code the
                // learner reports shows in the form and is saved as a command of the device.
                NodeHost tv = panel.Configuration.GetNode(@"Devices\GC\TV", true);
                // Assigned inside Invoke, so the later steps work on the same form.
                LearnForm learn = null;
                ui.Invoke(() =>
                {
                    learn = new LearnForm(tv);
                    learn.Show();
                    Find<Button>(learn, "buttonConnect").PerformClick();
                });
                // LearnerConnected is read from the server's GC100 object, so this checks the
                // connection the server holds, not the form's state.
                ui.WaitUntil(() => ((RenriLia.GC100.GC100)gc.NodeObject).LearnerConnected, "the learner to connect");
                device.Learn("GC-IRL,38000,342,171,21,21,21,64BC");
                // The form shows the device's raw line in the converted text expected here; the
                // exact string must match.
                ui.WaitUntil(() => Find<TextBox>(learn, "textBoxDescrete").Text == "38000,1,1,342,171,21,21,21,64,21,21,21,64", "the learned code in the form");
                ui.Invoke(() =>
                {
                    Find<TextBox>(learn, "textBoxName").Text = "Power2";
                    // buttonLearn saves the code under the name in textBoxName; the form is then
                    // closed to release the learner.
                    Find<Button>(learn, "buttonLearn").PerformClick();
                    learn.Close();
                });
                ui.WaitUntil(() => server.Root.GetNode(@"Devices\GC\TV\Power2", true) != null, "the learned command on the server");
                // Closing the form must also disconnect the learner on the server.
                ui.WaitUntil(() => !((RenriLia.GC100.GC100)gc.NodeObject).LearnerConnected, "the learner to disconnect with the form");

                // A code imported under a new name becomes a command of the device on the server.
                ui.Invoke(() =>
                {
                    // Controls are taken by index: index 2 receives the name and index 0 the code,
                    // so reordering the form's controls breaks this test.
                    using (var form = new ImportForm(tv))
                    {
                        form.Show();
                        ((TextBox)form.Controls[2]).Text = "Mute";
                        ((TextBox)form.Controls[0]).Text = "38000,1,1,96,24";
                        form.AcceptButton.PerformClick();
                    }
                });
                ui.WaitUntil(() => server.Root.GetNode(@"Devices\GC\TV\Mute", true) != null, "the imported command on the server");
                // The stored Code setting equals the text entered.
                Assert.Equal("38000,1,1,96,24", server.Root.GetNode(@"Devices\GC\TV\Mute", true).GetSetting("Code"));
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find searches all descendants; Single fails the test if no control or
            // several controls of that type carry the name.
            return parent.Controls.Find(name, true).OfType<T>().Single();
        }
    }
}
