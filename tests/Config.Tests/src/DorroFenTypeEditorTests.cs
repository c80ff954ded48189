using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Node.Common;
using BOSConfig;
using BOSConfig.Editors.General.Config.Forms;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>DorroFen's type editors its nodes name (a user's language and region, the Sun's location), run from the settings grid's cell against a started server.</summary>
    public class DorroFenTypeEditorTests
    {
        [Fact]
        public void LanguageRegionAndLocation_PickedInTheirEditors_ReachTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // Another user than the one logged in: a change to a user ends that user's sessions.
                NodeHost user = server.Root.GetNode(@"General\Users").AddSubnode("Alice", new DorroFen.User());
                NodeHost sun = server.Root.GetNode(@"General\Sun");
                ConfigPanel panel = ui.ConnectAsAdmin(server);

                // The language and the region are picked in the drop-down list of their cell's editor: the search
                // box's arrow keys move through the list, Enter takes the item.
                OpenEditor(ui, panel, user.Path, "LanguageEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the languages");
                Type(ui, "Germ", Keys.Down, Keys.Enter);
                ui.WaitUntil(() => (string)user.GetSetting("LanguageEnglishName") == "German", "the language on the server");

                OpenEditor(ui, panel, user.Path, "RegionEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the regions of the language");
                ui.Invoke(() => Assert.Equal("DE", ((RegionInfo)DropDownList().SelectedItem).Name));
                Type(ui, "", Keys.Down, Keys.Down, Keys.Enter);
                ui.WaitUntil(() => (string)user.GetSetting("RegionEnglishName") == "Luxembourg", "the region on the server");

                // The location is set in the Sun's location form.
                OpenEditor(ui, panel, sun.Path, "Latitude");
                ui.WaitUntil(() => OpenForm<LocationForm>() != null, "the location form");
                ui.Invoke(() =>
                {
                    Field<NumericUpDown>(OpenForm<LocationForm>(), "mLatitude").Value = 46.05m;
                    Field<NumericUpDown>(OpenForm<LocationForm>(), "mLongitude").Value = 14.5m;
                    OpenForm<LocationForm>().AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => (double)sun.GetSetting("Longitude") == 14.5, "the location on the server");
                Assert.Equal(46.05, (double)sun.GetSetting("Latitude"));

                // The GSM modem's COM port list closed without a pick keeps the port set, whatever ports the machine lists.
                NodeHost messaging = server.Root.GetNode(@"General\Messaging");
                string port = (string)messaging.GetSetting("COMPort");
                ui.Invoke(() => panel.Configuration.GetNode(messaging.Path).SetSetting("EnableGSM", true));
                Assert.Equal(port, ui.Invoke(() => SettingsGridUi.EditWith(panel, messaging.Path, "COMPort", new UnpickedDropDown())));
            }
        }

        private static ListBox DropDownList()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<ListBox>().FirstOrDefault(l => l.Items.Count > 0);
        }

        /// <summary>The grid's drop-down service as a user works it who closes the drop-down without a pick.</summary>
        private sealed class UnpickedDropDown : IServiceProvider, IWindowsFormsEditorService
        {
            public object GetService(Type serviceType) => this;
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }

        /// <summary>Types the text into the drop-down's search box, then presses the keys there one by one.</summary>
        private static void Type(ConfiguratorUi ui, string text, params Keys[] keys)
        {
            TextBox search = ui.Invoke(() => DropDownList().Parent.Controls.OfType<TextBox>().Single());
            ui.Invoke(() => search.Text = text);
            foreach (Keys key in keys)
            {
                ui.Invoke(() => typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search, new object[] { new KeyEventArgs(key) }));
                // Only Enter takes the item and closes the drop-down.
                Assert.Equal(key != Keys.Enter, ui.Invoke(() => search.FindForm()?.Visible == true));
            }
        }
    }
}
