/*
 * A single test of the Translations node's panel. It registers a text for an area on the server,
 * selects the node, and creates a German table through CreateLanguageTableForm. It types the
 * German translation into the row of the grid's DataTable and then moves focus to the tree view,
 * so the panel's Leave saves. Last, it waits for the translation to show in the server's
 * TranslationDataList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSCommon.Translations;
using BOSConfig;
using DorroFen.Config;
using DorroFen.Config.Translations;
using Xunit;

namespace Config.Tests
{
    /// <summary>The Translations node's panel: a language picked and a translation typed reach the server's node.</summary>
    public class TranslationsPanelTests
    {
        [Fact]
        public void LanguagePicked_AndTranslationTyped_ReachTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                // A text a node registered.
                NodeHost translations = server.Root.GetNode(@"General\Translations");
                // The text is registered before the configurator connects, so the panel's grid
                // already has a row for it.
                translations.CallFunction("RegisterTranslationString", @"Areas\Kitchen", "Kitchen light");
                ConfigPanel panel = ui.ConnectAsAdmin(server);
                ui.Invoke(() => panel.TreeView.SelectPath(translations.Path));
                ui.WaitUntil(() => panel.NodePanel is TranslationsPanel, "the translations panel");

                // BeginInvoke, because Create opens a modal form that Invoke would wait on.
                ui.Form.BeginInvoke((Action)(() => SystemScreens.Field<ToolStripItem>(panel.NodePanel, "toolStripButtonCreate").PerformClick()));
                CreateLanguageTableForm languages = SystemScreens.WaitForForm<CreateLanguageTableForm>(ui);
                ui.Invoke(() =>
                {
                    CheckedListBox list = SystemScreens.Field<CheckedListBox>(languages, "mLanguages");
                    // If no listed culture has the two-letter name de, FindIndex gives -1 and
                    // SetItemChecked throws.
                    list.SetItemChecked(list.Items.Cast<System.Globalization.CultureInfo>().ToList().FindIndex(c => c.TwoLetterISOLanguageName == "de"), true);
                    languages.AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => !languages.Visible, "the languages picked");
                // AddedLanguages on the server holds only de.
                Assert.Equal(new[] { "de" }, (List<string>)translations.GetSetting("AddedLanguages"));

                // In the Panel tab the German cell of the text typed in, then the panel left (its Leave saves).
                ui.Invoke(() =>
                {
                    // The Panel tab is selected and the grid focused first, so that moving focus
                    // to the tree view afterwards raises the panel's Leave.
                    SystemScreens.Field<TabControl>(panel, "mTabs").SelectedTab = SystemScreens.Field<TabPage>(panel, "mPanelPage");
                    DataGridView grid = SystemScreens.Field<DataGridView>(panel.NodePanel, "dataGridView1");
                    grid.Focus();
                    DataRow row = ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Single(r => (string)r["text"] == "Kitchen light");
                    // The value is written to the DataRow directly rather than through a cell
                    // edit.
                    row["de"] = "Küchenlicht";
                    panel.TreeView.Focus();
                });

                // Single requires exactly one translation entry on the server, holding the German
                // text.
                ui.WaitUntil(() => ((List<TranslationData>)translations.GetSetting("TranslationDataList")).Single().GetTranslation("de") == "Küchenlicht", "the translation on the server");
            }
        }
    }
}
