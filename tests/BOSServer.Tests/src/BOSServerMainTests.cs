/*
 * Drives the server through BOSServerMain from an empty data folder. The first test checks that a
 * first start builds the default node tree and registers the server as the global instance, and
 * that Close writes Configuration.db and clears that instance. The second changes two settings,
 * closes the server, starts again on the same folder and checks that the settings come back from
 * storage. Each test owns a TestDataFolder for its whole body and calls Close in a finally block,
 * so a failing assertion still shuts the server down before the folder is disposed.
 */
using System.IO;
using System.Linq;
using BOSCommon.Helpers.Instance;
using BOSCommon.Node.Common;
using BOSServer.Helpers;
using DorroFen;
using Xunit;

namespace BOSServer.Tests
{
    /// <summary>
    /// The server through BOSServerMain, as BOSService runs it: first start, Close and Load again.
    /// </summary>
    public class BOSServerMainTests
    {
        [Fact]
        public void FirstStart_CreatesBuildingTree()
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                // No configuration file may exist yet, which is what makes Start take the
                // first-start path that CreatedNew reports below.
                Assert.False(File.Exists(ServerPaths.ConfigurationFile));
                BOSServerMain main = data.Start();
                try
                {
                    Server server = main.Server;
                    NodeHost root = server.Root;

                    Assert.True(server.CreatedNew);
                    Assert.True(server.Started);
                    Assert.False(server.ConfigurationLoading);
                    // The started server is reachable through the static BOSServerInstance and
                    // from the root host, and after Close that static is expected to be null
                    // again.
                    Assert.Same(server, BOSServerInstance.Server);
                    Assert.Same(server, root.Server);

                    Assert.Equal("Building", root.Name);
                    Assert.IsType<Building>(root.NodeObject);
                    Assert.True(((Building)root.NodeObject).Started);
                    Assert.IsType<General>(root.GetNode("General").NodeObject);
                    Assert.IsType<Devices>(root.GetNode("Devices").NodeObject);
                    Assert.IsType<Themes>(root.GetNode("Themes").NodeObject);
                    Assert.IsType<Areas>(root.GetNode("Areas").NodeObject);
                    Assert.IsType<Users>(root.UsersHost.NodeObject);
                    Assert.IsType<Messaging>(root.MessagesHost.NodeObject);
                    Assert.IsType<Time>(root.GetNode(@"General\Time").NodeObject);
                    Assert.IsType<Sun>(root.GetNode(@"General\Sun").NodeObject);
                    Assert.IsType<Media>(root.GetNode(@"General\Files").NodeObject);
                    Assert.IsType<Templates>(root.GetNode(@"General\Templates").NodeObject);
                    Assert.IsType<Translations>(root.GetNode(@"General\Translations").NodeObject);
                    // The Translations node must be the very object the global Translator reads
                    // from, not an equal copy.
                    Assert.Same(root.GetNode(@"General\Translations").NodeObject, BOSCommon.Helpers.Translations.Translator.Source);

                    // Single fails unless exactly one User sits under the users host, so a first
                    // start must create the administrator and nobody else.
                    User admin = root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                    Assert.Equal(DefaultTree.AdminUserName, admin.Username);

                    // Every node ran its lifecycle, even where another node's OnInit failed.
                    Assert.All(root, host => Assert.True(host.Started, host.Path + " not started"));
                }
                finally
                {
                    main.Close();
                }

                // Checked after Close but still inside the using block, so the file is looked for
                // before the data folder is disposed.
                Assert.True(File.Exists(Path.Combine(data.Folder, "Building", "Configuration.db")));
                Assert.Null(BOSServerInstance.Server);
            }
        }

        [Fact]
        public void ChangedSetting_SurvivesCloseAndLoad()
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                BOSServerMain main = data.Start();
                NodeHost admin = main.Server.Root.UsersHost.GetNode("Admin", true);
                admin.SetSetting("FirstName", "Ada");
                main.Server.Root.GetNode(@"General\Messaging").SetSetting("EnableInternalMail", true);
                main.Close();

                // Starting again on the same folder must load the stored tree rather than build a
                // new one, which CreatedNew being false confirms.
                main = data.Start();
                try
                {
                    NodeHost root = main.Server.Root;
                    Assert.False(main.Server.CreatedNew);
                    Assert.IsType<Building>(root.NodeObject);

                    User user = root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                    Assert.Equal("Ada", user.FirstName);
                    Assert.Equal(DefaultTree.AdminUserName, user.Username);
                    // The setting was written through the General\Messaging path but is read
                    // through MessagesHost, so both must reach the same node.
                    Assert.True(((Messaging)root.MessagesHost.NodeObject).EnableInternalMail);
                    Assert.All(root, host => Assert.True(host.Started, host.Path + " not started"));
                }
                finally
                {
                    main.Close();
                }
            }
        }
    }
}
