/*
 * A single test of a DataLogger chart on a theme page. On the server it adds an AnalogLog and a
 * page whose controls hold the chart, then opens the theme designer. It feeds the designer the
 * messages a page would send to select and double click the chart, which opens PlotParametersForm.
 * Through that form's Add and AddDataLoggerReference it picks the log and accepts. It then checks
 * that the chart on the server refers to the log's own host, with analog plot data whose legend is
 * the log's name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Tasks.Config.DataLoggerEditors;
using BOSConfig.Editors.Theme.Config;
using RenriLia.Tasks.Controls;
using RenriLia.Tasks.Controls.PlotData;
using TelvaZo.Nodes;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>The loggers of 008's chart control (DataLogger) on a theme page, edited in the theme designer through PlotParametersForm, against a started server.</summary>
    public class ThemeChartEditorTests
    {
        [Fact]
        public void ThemeChart_AnalogLoggerAddedThroughPlotParametersForm_ReachesTheServer()
        {
            using (var server = new TestServer())
            using (var ui = new ConfiguratorUi())
            {
                NodeHost log = server.Root.GetNode("Tasks").AddSubnode("TemperatureLog", new RenriLia.Tasks.AnalogLog());
                NodeHost page = server.Root.GetNode("Themes").AddSubnode("Home", new MainNode()).AddSubnode("Living Room", new PanelNode());
                var serverPanel = (PanelNode)page.NodeObject;
                serverPanel.Controls.Add(new DataLogger());
                // UpdateIds runs after the chart is added and before the designer opens the page.
                serverPanel.UpdateIds();
                ThemeEditorWeb designer = ThemeDesignerTests.OpenDesigner(ui, ui.ConnectAsAdmin(server), page);

                // The page reports a click and a double click on the chart: the chart opens its loggers' form.
                ui.Invoke(() => designer.OnMessageReceived(new InvokeData { Function = "SelectedControl", Data = "0.0" }));
                ui.Invoke(() => designer.OnMessageReceived(new InvokeData { Function = "DoubleClick" }));
                ui.WaitUntil(() => OpenForm<PlotParametersForm>() != null, "the PlotParametersForm");

                // Add: the analog log picked in AddDataLoggerReference's tree (the tree offers the loggers that show in a chart).
                IAsyncResult added = Click(ui, OpenForm<PlotParametersForm>, "toolStripButtonAdd_Click");
                ui.WaitUntil(() => OpenForm<AddDataLoggerReference>() != null, "the AddDataLoggerReference form");
                ui.Invoke(() =>
                {
                    AddDataLoggerReference form = OpenForm<AddDataLoggerReference>();
                    Assert.Equal(255, Field<ToolStrip>(form, "toolStrip1").BackColor.A); // not a black bar under Mono's system renderer
                    // SelectPath selects the log by its path in the form's tree, and AcceptButton
                    // then closes the form.
                    Field<NodeTreeView>(form, "mNodeTreeView").SelectPath(log.Path);
                    form.AcceptButton.PerformClick();
                });
                ui.WaitUntil(() => added.IsCompleted, "the AddDataLoggerReference form to close and Add to return");
                ui.Invoke(() =>
                {
                    PlotParametersForm form = OpenForm<PlotParametersForm>();
                    // Each reference's ToString gives the referenced path.
                    Assert.Equal(new[] { log.Path }, form.References.Select(r => r.ToString()));
                    Field<ListBox>(form, "listBoxReferences").SelectedIndex = 0;
                    // Selecting the new reference fills the property grid with its parameters.
                    Assert.NotNull(Field<PropertyGrid>(form, "propertyGrid").SelectedObject);
                    form.AcceptButton.PerformClick();
                });

                // The wait reads the chart from the server's page until it holds one logger.
                ui.WaitUntil(() => ((DataLogger)((PanelNode)page.NodeObject).Controls[0]).CMObjects.Count == 1, "the chart's logger on the server");
                var chart = (DataLogger)((PanelNode)page.NodeObject).Controls[0];
                Assert.Equal(log.Path, chart.CMObjects[0].ObjectName);
                // Assert.Same requires the reference to point at the very host in the server's
                // tree.
                Assert.Same(server.Root.GetNode(log.Path), chart.CMObjects[0].ReferencedHost);
                // The log's name, TemperatureLog, becomes the legend text of the chart's analog
                // plot data.
                Assert.Equal("TemperatureLog", Assert.IsType<AnalogPlotDataUI>(chart.CMObjects[0].ExtendedParameters).LegendText);
                Assert.True(chart.IsAnalog);
            }
        }
    }
}
