/*
 * Runs four tests against one TestServer that xUnit's class fixture shares, so each test adds its
 * nodes under names no other test uses. Most tests connect a new ConfiguratorUi as admin, open a
 * reference setting's editor from the grid, pick in its dialog through ui.Invoke, and then poll
 * the server until the setting changes. The image test instead runs ImagePathTypeEditor directly
 * through EditImage, which starts the editor with BeginInvoke because its modal dialog blocks the
 * window's thread. All flattens a tree so that a pick can be found at any depth.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSConfig;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Media;
using BOSConfig.Editors.General.Config.Forms;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using BOSConfig.Editors.TypeEditors;
using TelvaZo.Nodes;
using Xunit;
using static Config.Tests.ProgramEditorTests;
using static Config.Tests.SettingEditorTests;

namespace Config.Tests
{
    /// <summary>
    /// Reference settings picked in their editors from the settings grid (008's value references in
    /// PropertySelectorTypeEditor, a theme panel's Clone in ObjectReferenceTypeEditor and its Background Image in
    /// ImagePathTypeEditor), against one started server.
    /// </summary>
    public class ReferenceEditorTests : IClassFixture<TestServer>
    {
        /// <summary>
        /// One server for every test in the class, in whatever order xUnit runs them, so nodes
        /// added by one test stay for the others.
        /// </summary>
        private readonly TestServer mServer;

        public ReferenceEditorTests(TestServer server)
        {
            mServer = server;
        }

        [Fact]
        public void InputValue_PickedInItsEditor_IsFollowedByAnAnalogThresholdAndADataLogger()
        {
            NodeHost tasks = mServer.Root.GetNode("Tasks");
            NodeHost temperature = tasks.AddSubnode("Temperature", new RenriLia.Tasks.Variable.Double());
            NodeHost text = tasks.AddSubnode("Text", new RenriLia.Tasks.Variable.String());
            NodeHost threshold = tasks.AddSubnode("Threshold", new RenriLia.Tasks.AnalogThreshold());
            NodeHost log = tasks.AddSubnode("TemperatureLog", new RenriLia.Tasks.AnalogLog());
            log.SetSetting("LimitDataBaseWrites", false);
            // Every temperature the loop below sets is 30.5 or more, so all of them lie above 25,
            // and the threshold's Value is expected to turn true once it reads the input.
            threshold.SetValue("ThresholdValue", 25.0);
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                // The threshold's setting names the editor, the logger's takes its type's (ValueReference's).
                foreach (NodeHost node in new[] { threshold, log })
                {
                    // The same setting name on both nodes reaches two different editors, which
                    // both open the same ValueReferenceSelectorForm.
                    OpenEditor(ui, panel, node.Path, "InputValue");
                    ui.WaitUntil(() => OpenForm<ValueReferenceSelectorForm>() != null, "the value picker of " + node.Name);
                    ui.Invoke(() =>
                    {
                        // Only nodes with values of the setting's types are offered: not the text.
                        NodeTreeView tree = Field<NodeTreeView>(Descendants(OpenForm<ValueReferenceSelectorForm>()).OfType<PropertySelector>().First(), "mNodeTreeView");
                        // All walks every level of the tree, so the text node is absent at any
                        // depth, not only at the top.
                        Assert.DoesNotContain(text.Path, All(tree.Nodes).Select(n => ((NodeHost)n.Tag).Path));
                        PickValue(OpenForm<ValueReferenceSelectorForm>(), temperature.Path, "Value");
                        OpenForm<ValueReferenceSelectorForm>().AcceptButton.PerformClick();
                    });
                    // The null-conditional covers the time before the pick, when the setting can
                    // still be null.
                    ui.WaitUntil(() => node.GetSetting("InputValue")?.ToString() == temperature.Path + ".Value", "the input of " + node.Name + " on the server");
                }

                // Both restart with their new input in the background: the temperature changes until they follow it.
                double value = 30;
                // Each poll raises the temperature by 0.5 (30.5, 31, 31.5 and so on), so every
                // write is a new value that both nodes can react to after their restart.
                ui.WaitUntil(() =>
                {
                    temperature.SetValue("Value", value += 0.5);
                    // A logged value above 30 can only come from this loop, because the
                    // temperature is never set above 30 before it.
                    return Equals(threshold.GetValue("Value"), true)
                        && ((List<RenriLia.Tasks.Common.DataLogger.AnalogLogItem>)log.CallFunction("GetLogData", new BOSCommon.Log.Filters.LogFilter())).Any(r => r.Value > 30);
                }, "the threshold and the logger to follow the temperature");
            }
        }

        [Fact]
        public void ThemePanelClone_PickedInItsEditor_ReachesTheServer()
        {
            NodeHost theme = mServer.Root.GetNode("Themes").AddSubnode("Home", new MainNode());
            NodeHost master = theme.AddSubnode("Master", new PanelNode());
            NodeHost page = theme.AddSubnode("Kitchen", new PanelNode());
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                // MasterPanel is the setting the class summary calls Clone, and it opens
                // ObjectReferenceForm.
                OpenEditor(ui, panel, page.Path, "MasterPanel");
                ui.WaitUntil(() => OpenForm<ObjectReferenceForm>() != null, "the panel picker");
                ui.Invoke(() =>
                {
                    // The tree offers the panels (the setting's types) and the nodes above them only.
                    TreeView tree = Field<TreeView>(OpenForm<ObjectReferenceForm>(), "mTree");
                    // Tasks sits on no path to a panel, so its absence shows that the tree is
                    // filtered.
                    Assert.DoesNotContain("Tasks", All(tree.Nodes).Select(n => ((NodeHost)n.Tag).Path));
                    tree.SelectedNode = All(tree.Nodes).Single(n => ((NodeHost)n.Tag).Path == master.Path);
                    OpenForm<ObjectReferenceForm>().AcceptButton.PerformClick();
                });
                // For a panel, ObjectName holds the full node path of the picked panel.
                ui.WaitUntil(() => ((ReferenceBase)page.GetSetting("MasterPanel")).ObjectName == master.Path, "the clone on the server");
            }
        }

        [Fact]
        public void ThemePanelBackgroundImage_PickedInItsEditor_ReachesTheServer_AndShowsInTheGrid()
        {
            NodeHost theme = mServer.Root.GetNode("Themes").AddSubnode("Garden", new MainNode());
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);

                OpenEditor(ui, panel, theme.Path, "BackgroundImage");
                ui.WaitUntil(() => OpenForm<ImagesEditor>() != null, "the image picker");
                ui.Invoke(() =>
                {
                    TreeView tree = Field<TreeView>(OpenForm<ImagesEditor>(), "mTree");
                    // Images are tree nodes below ImageReference.ImagesPath, so the picked path is
                    // that root plus the file name.
                    tree.SelectedNode = All(tree.Nodes).Single(n => ((NodeHost)n.Tag).Path == ImageReference.ImagesPath + @"\Clock.svg");
                    OpenForm<ImagesEditor>().AcceptButton.PerformClick();
                });
                // Unlike a panel reference, the image reference keeps the name relative to the
                // images root, "Clock.svg", not the tree path.
                ui.WaitUntil(() => ((ReferenceBase)theme.GetSetting("BackgroundImage")).ObjectName == "Clock.svg", "the background image on the server");
                // The grid cell shows the reference through its ToString, which gives the same
                // relative name.
                Assert.Equal("Clock.svg", ui.Invoke(() => SettingsGridUi.Items(panel.SettingsGrid).Single(i => i.PropertyDescriptor.Name == "BackgroundImage").Value.ToString()));
            }
        }

        [Fact]
        public void ImageEditor_Cancelled_GivesBackTheValueAsGiven_AndAPickComesBackOfTheKindGiven()
        {
            NodeHost theme = mServer.Root.GetNode("Themes").AddSubnode("Porch", new MainNode());
            using (var ui = new ConfiguratorUi())
            {
                ConfigPanel panel = ui.ConnectAsAdmin(mServer);
                // One editor, as the grid's row keeps it, on the row of the theme's Background Image.
                var editor = new ImagePathTypeEditor();
                // The grid item for the row is used as the context, so the editor sees the
                // setting's own descriptor.
                var context = ui.Invoke(() => (ITypeDescriptorContext)SettingsGridUi.Select(panel, theme.Path, "BackgroundImage"));

                // Cancelled, a null or a string comes back as it was given.
                Assert.Null(EditImage(ui, editor, context, null, null));
                // A cancel gives back the value as it was given, so the old name survives.
                Assert.Equal("Clock.svg", EditImage(ui, editor, context, "Clock.svg", null));
                // A pick comes back as a string for a string, and after it as a reference, painted, for a reference.
                Assert.Equal("Clock.svg", EditImage(ui, editor, context, @"Common\Room.svg", "Clock.svg"));
                // If a reference goes in, a new ImageReference comes out holding the picked name.
                Assert.Equal("Clock.svg", Assert.IsType<ImageReference>(EditImage(ui, editor, context, new ImageReference(@"Common\Room.svg"), "Clock.svg")).ObjectName);
                Assert.True(editor.GetPaintValueSupported(context));
            }
        }

        /// <summary>Runs the image editor on the value (on the window's thread) and picks the image in its dialog, or cancels it (image null).</summary>
        private static object EditImage(ConfiguratorUi ui, UITypeEditor editor, ITypeDescriptorContext context, object value, string image)
        {
            // EditValue shows a modal dialog and does not return until it closes, so it is started
            // asynchronously while the test thread drives the dialog.
            IAsyncResult edited = ui.Form.BeginInvoke((Func<object>)(() => editor.EditValue(context, null, value)));
            ui.WaitUntil(() => OpenForm<ImagesEditor>() != null, "the image picker");
            ui.Invoke(() =>
            {
                ImagesEditor picker = OpenForm<ImagesEditor>();
                // A null image means cancel, so nothing is selected in the tree.
                if (image != null)
                {
                    TreeView tree = Field<TreeView>(picker, "mTree");
                    tree.SelectedNode = All(tree.Nodes).Single(n => ((NodeHost)n.Tag).Path == ImageReference.ImagesPath + @"\" + image);
                }

                ((Button)(image == null ? picker.CancelButton : picker.AcceptButton)).PerformClick();
            });
            ui.WaitUntil(() => edited.IsCompleted, "the image picker to close");
            // EndInvoke is called only after completion, so it never blocks, and it hands back
            // EditValue's result.
            return ui.Form.EndInvoke(edited);
        }

        /// <summary>
        /// Yields nodes depth-first, each parent before its children, by recursing lazily through
        /// Nodes.
        /// </summary>
        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }
    }
}
