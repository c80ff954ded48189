using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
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

                // The language and the region are picked in the drop-down list of their cell's editor.
                OpenEditor(ui, panel, user.Path, "LanguageEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the languages");
                ui.Invoke(() => DropDownList().SelectedItem = DropDownList().Items.Cast<CultureInfo>().Single(c => c.Name == "de"));
                ui.WaitUntil(() => (string)user.GetSetting("LanguageEnglishName") == "German", "the language on the server");

                OpenEditor(ui, panel, user.Path, "RegionEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the regions of the language");
                ui.Invoke(() => DropDownList().SelectedItem = DropDownList().Items.Cast<RegionInfo>().Single(r => r.Name == "AT"));
                ui.WaitUntil(() => (string)user.GetSetting("RegionEnglishName") == "Austria", "the region on the server");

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
            }
        }

        private static ListBox DropDownList()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<ListBox>().FirstOrDefault(l => l.Items.Count > 0);
        }
    }
}
