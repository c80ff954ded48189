/*
 * Checks the theme side against a running server. The tests cover how a theme and its panels come
 * back through ThemeHelper.GetTheme for a user and for an administrator, the default images a new
 * panel and control get, how a control type finds a template by name, and how RunFunction
 * parameters that are null or unset are filled in after a reload. Each test builds nodes under
 * Themes or General\Templates. Where a reload comes first, each test finds the nodes again by path
 * in the reloaded tree.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BOSCommon.Data;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using TelvaZo.Controls;
using TelvaZo.Helpers;
using TelvaZo.Nodes;
using Xunit;

namespace Tasks.Tests
{
    /// <summary>
    /// A theme with a panel and controls, saved and loaded by the server, comes back from
    /// ThemeHelper.GetTheme for a user; an admin-only panel only for administrators.
    /// </summary>
    public class ThemeTests
    {
        [Fact]
        public void ThemeWithPanelAndControls_ComesBackForUser()
        {
            using (var server = new RunningServer())
            {
                NodeHost themes = server.Root.GetNode("Themes");
                NodeHost theme = themes.AddSubnode("Home", new MainNode());
                var panel = (PanelNode)theme.AddSubnode("Living Room", new PanelNode()).NodeObject;
                panel.Controls.Add(new TextLabel { Text = "Welcome" });
                panel.Controls.Add(new Spacer());
                // An admin-only panel, which the user-level theme must leave out.
                theme.AddSubnode("Service", new PanelNode { Admin = true });

                server.Reload();
                theme = server.Root.GetNode(@"Themes\Home");
                // The path of the first user in the users folder is used as the requesting user.
                string userPath = server.Root.UsersHost.GetChildren().First().Path;

                ThemeNodeHostWeb web = ThemeHelper.GetTheme(theme, new ThemeNodeHostWeb(), CultureInfo.InvariantCulture, userPath, UserType.User);

                Assert.Equal(theme.Path, web.Path);
                Assert.IsType<MainNode>(web.ThemeObject);
                // For a User, the Service panel is hidden, so Living Room is the only node left.
                ThemeNodeHostWeb room = Assert.Single(web.Nodes);
                Assert.Equal(theme.GetNode("Living Room", true).Path, room.Path);
                var loaded = (PanelNode)theme.GetNode("Living Room", true).NodeObject;
                Assert.Equal(2, loaded.Controls.Count);
                Assert.Equal("Welcome", ((TextLabel)loaded.Controls[0]).Text);
                Assert.Equal("0.0", loaded.Controls[0].ID);

                // An administrator also sees the admin-only Service panel, and the web node keeps
                // its Admin flag.
                ThemeNodeHostWeb forAdmin = ThemeHelper.GetTheme(theme, new ThemeNodeHostWeb(), CultureInfo.InvariantCulture, userPath, UserType.Administrator);
                Assert.Equal(2, forAdmin.Nodes.Count);
                Assert.True(forAdmin.Nodes.Single(n => n.Path.EndsWith("Service")).Admin);
            }
        }

        [Fact]
        public void NewPanelAndControl_DefaultImages_ResolveOnAFreshServer()
        {
            using (var server = new RunningServer())
            {
                // No image is set on the panel or the control, so every image asserted below comes
                // from defaults.
                NodeHost theme = server.Root.GetNode("Themes").AddSubnode("Home", new MainNode());
                ((PanelNode)theme.AddSubnode("Hall", new PanelNode()).NodeObject).Controls.Add(new Boolean());

                server.Reload();
                var panel = (PanelNode)server.Root.GetNode(@"Themes\Home\Hall").NodeObject;
                Assert.Equal(@"Common\Room.svg", panel.Image.ToString());
                Assert.Equal(@"Backgrounds\Background.jpg", panel.BackgroundImage.ToString());
                Assert.Equal("Boolean.svg", ((Boolean)panel.Controls.Single()).Image.ToString());
            }
        }

        [Fact]
        public void ControlType_GetControl_FindsTheNamedTemplate()
        {
            using (var server = new RunningServer())
            {
                // This template node exists on a fresh server, before anything is added.
                NodeHost integer = server.Root.GetNode(@"General\Templates\Theme\Integer");
                var type = (DorroFen.Template.ControlType)integer.NodeObject;
                integer.AddSubnode("Small", new DorroFen.Template.ControlTemplate { TemplateName = "Small" });
                NodeHost big = integer.AddSubnode("Big", new DorroFen.Template.ControlTemplate { TemplateName = "Big" });

                Assert.IsType<Integer>(type.GetControl("Big"));
                // A named template's control is the same object as that template node's Control
                // setting.
                Assert.Same(big.GetSetting("Control"), type.GetControl("Big"));
                // "Default" returns the type's own Control, and a name with no template returns
                // null.
                Assert.Same(type.Control, type.GetControl("Default"));
                Assert.Null(type.GetControl("Huge"));
            }
        }

        [Fact]
        public void RunFunction_NullOrUnsetParameters_TakeTheDefault_AndThePanelInitialises()
        {
            using (var server = new RunningServer())
            {
                string user = server.Root.UsersHost.GetChildren().First().Path;
                var panel = (PanelNode)server.Root.GetNode("Themes").AddSubnode("Home", new MainNode()).AddSubnode("Hall", new PanelNode()).NodeObject;
                // There are two cases: a parameter list holding one null, and no list at all.
                foreach (var parameters in new[] { new List<object> { null }, null })
                {
                    var run = new RunFunction();
                    run.ObjectFunction.ObjectName = user;
                    run.ObjectFunction.FunctionName = "SetRegionFromString";
                    run.Parameters = parameters;
                    panel.Controls.Add(run);
                }

                server.Reload();
                panel = (PanelNode)server.Root.GetNode(@"Themes\Home\Hall").NodeObject;
                // After the reload, both cases end up with a single empty-string parameter.
                Assert.All(panel.Controls, c => Assert.Equal(new object[] { "" }, ((RunFunction)c).Parameters));
            }
        }
    }
}
