using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Attributes;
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
                EditInCell(ui, panel, user.Path, "LanguageEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the languages");
                ui.Invoke(() => DropDownList().SelectedItem = DropDownList().Items.Cast<CultureInfo>().Single(c => c.Name == "de"));
                ui.WaitUntil(() => (string)user.GetSetting("LanguageEnglishName") == "German", "the language on the server");

                EditInCell(ui, panel, user.Path, "RegionEnglishName");
                ui.WaitUntil(() => DropDownList() != null, "the regions of the language");
                ui.Invoke(() => DropDownList().SelectedItem = DropDownList().Items.Cast<RegionInfo>().Single(r => r.Name == "AT"));
                ui.WaitUntil(() => (string)user.GetSetting("RegionEnglishName") == "Austria", "the region on the server");

                // The location is set in the Sun's location form.
                EditInCell(ui, panel, sun.Path, "Latitude");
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

        /// <summary>Starts editing the setting's value cell in the settings grid (its GenericCell's editor), presses the editor's button and leaves the cell.</summary>
        private static void EditInCell(ConfiguratorUi ui, ConfigPanel panel, string path, string setting)
        {
            ui.Form.BeginInvoke((Action)(() =>
            {
                panel.ShowSettings(panel.Configuration.GetNode(path));
                DataGridView grid = Field<DataGridView>(panel.SettingPanel, "dgvObjects");
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => (r.Tag as NodeSettingData)?.Name == setting);
                grid.CurrentCell = row.Cells[row.Cells.Count - 1];
                grid.BeginEdit(false);
                grid.EditingControl.Controls.OfType<Button>().Single().PerformClick();
                // As the user then clicks elsewhere: the cell leaves the grid's shared editor.
                grid.CurrentCell = null;
            }));
        }

        private static ListBox DropDownList()
        {
            return Application.OpenForms.Cast<Form>().SelectMany(Descendants).OfType<ListBox>().FirstOrDefault(l => l.Items.Count > 0);
        }
    }
}
